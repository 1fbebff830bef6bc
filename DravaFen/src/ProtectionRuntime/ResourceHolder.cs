namespace ProtectionRuntime
{
    public class ResourceHolder
    {
        public void SetPayload(DispatchContext value)
        {
            payload = value;
        }

        public DispatchContext GetPayload()
        {
            return payload;
        }

        /// <summary>
        /// Starts with no payload; GetPayload returns null until SetPayload is given one.
        /// </summary>
        public ResourceHolder()
        {
            SetPayload(null);
        }

        DispatchContext payload;

    }
}
