/*
 * Holds a timeout and a priority behind getter and setter methods, and a new instance starts with
 * both at zero.
 */
namespace ProtectionRuntime
{
    public class RuntimeOptions
    {
        private uint timeout;

        private ushort priority;

        public uint GetTimeout()
        {
            return timeout;
        }

        public void SetTimeout(uint value)
        {
            timeout = value;
        }

        public RuntimeOptions()
        {
            SetTimeout(0u);
            SetPriority(0);
        }

        public void SetPriority(ushort value)
        {
            priority = value;
        }

        public ushort GetPriority()
        {
            return priority;
        }
    }
}
