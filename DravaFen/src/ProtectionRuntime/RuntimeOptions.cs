using System.Runtime.CompilerServices;

namespace ProtectionRuntime
{
    public class RuntimeOptions
    {
        private uint timeout;

        private ushort priority;

        [SpecialName]
        public uint GetTimeout()
        {
            return timeout;
        }

        /// <summary>
        /// The setter stores the value as given, with no range check.
        /// </summary>
        [SpecialName]
        public void SetTimeout(uint value)
        {
            timeout = value;
        }

        /// <summary>
        /// Both values start at zero until a caller sets them.
        /// </summary>
        public RuntimeOptions()
        {
            SetTimeout(0u);
            SetPriority(0);
        }

        [SpecialName]
        public void SetPriority(ushort value)
        {
            priority = value;
        }

        [SpecialName]
        public ushort GetPriority()
        {
            return priority;
        }
    }
}
