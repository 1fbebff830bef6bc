namespace ProtectionRuntime
{
    /// <summary>
    /// Holds an init vector and a key, both created empty by the constructor, so neither getter
    /// returns null until a setter passes null.
    /// </summary>
    public class SessionState
    {
        private jbibeqasst initVector;
        private KeyBuffer key;
        public KeyBuffer GetKey()
        {
            return key;
        }
        public jbibeqasst GetInitVector()
        {
            return initVector;
        }
        /// <summary>
        /// Starts with empty init vector and key objects, never null.
        /// </summary>
        public SessionState()
        {
            SetInitVector(new jbibeqasst());
            SetKey(new KeyBuffer());
        }

        public void SetKey(KeyBuffer value)
        {
            key = value;
        }

        public void SetInitVector(jbibeqasst value)
        {
            initVector = value;
        }
    }
}
