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
        /// The new modifier hides the base class Name. Code that holds this object as
        /// SoldeNiaObservableSerial still reads the base member.
        /// </summary>
        public new string Name {
            get {
                return name;
            }
        }
    }
}
