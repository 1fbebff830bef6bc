namespace ProtectionRuntime
{
    using System.Collections.Generic;

    public class RecordBuilder
    {
        /// <summary>
        /// Starts with mode None and a null label and data, so GetData returns null until SetData
        /// is called.
        /// </summary>
        public RecordBuilder()
        {
            SetMode(ArgumentKind.None);
            SetLabel(null);
            SetData(null);
        }

        public ArgumentKind GetMode()
        {
            return mode;
        }

        public string GetLabel()
        {
            return label;
        }

        public void SetLabel(string value)
        {
            label = value;
        }

        public void SetMode(ArgumentKind value)
        {
            mode = value;
        }

        /// <summary>
        /// Returns the stored list itself, so changes made through it are seen by this builder.
        /// </summary>
        public List<byte> GetData()
        {
            return data;
        }

        public void SetData(List<byte> value)
        {
            data = value;
        }

        private ArgumentKind mode;

        private string label;

        private List<byte> data;
    }
}
