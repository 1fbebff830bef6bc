using SoldeNia.Core.Desktop.Communicators;
using System.Reflection;

namespace DravaFen.Features.Data
{
    [Obfuscation(Exclude = true)]
    public class NamedSerialCommunicator : SoldeNiaObservableSerial
    {
        private string name;

        public NamedSerialCommunicator()
        {
        }

        /// <summary>
        /// The new modifier hides the base class Name, so the setter passes the name on to the
        /// base member as well, which code holding this object as SoldeNiaObservableSerial reads.
        /// </summary>
        public new string Name {
            get {
                return name;
            }
            set {
                name = value;
                base.Name = value;
            }
        }
    }
}
