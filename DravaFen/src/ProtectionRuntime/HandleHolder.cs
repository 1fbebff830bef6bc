namespace ProtectionRuntime
{
    public class HandleHolder
    {
        /// <summary>
        /// GetHandle returns null until SetHandle is called with an Endpoint.
        /// </summary>
        public HandleHolder()
        {
            SetHandle(null);
        }

        public void SetHandle(Endpoint value)
        {
            handle = value;
        }

        public Endpoint GetHandle()
        {
            return handle;
        }

        Endpoint handle;
    }
}
