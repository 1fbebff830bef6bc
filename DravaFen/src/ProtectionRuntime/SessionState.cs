namespace ProtectionRuntime
{
    /// <summary>
    /// Holds a config and a command, both created empty by the constructor, so neither getter
    /// returns null until a setter passes null.
    /// </summary>
    public class SessionState
    {
        private jbibeqasst config;
        private KeyBuffer command;
        public KeyBuffer GetCommand()
        {
            return command;
        }
        public jbibeqasst GetConfig()
        {
            return config;
        }
        /// <summary>
        /// Starts with empty config and command objects, never null.
        /// </summary>
        public SessionState()
        {
            SetConfig(new jbibeqasst());
            SetCommand(new KeyBuffer());
        }

        public void SetCommand(KeyBuffer value)
        {
            command = value;
        }

        public void SetConfig(jbibeqasst value)
        {
            config = value;
        }
    }
}
