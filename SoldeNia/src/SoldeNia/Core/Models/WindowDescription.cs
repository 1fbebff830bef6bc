namespace SoldeNia.Core.Models
{
    /// <summary>
    /// A window that can be captured: its title and its handle.
    /// </summary>
    public class WindowDescription
    {
        public WindowDescription(string name, string windowHandle)
        {
            Name = name;
            WindowHandle = windowHandle;
        }

        public string Name { get; }

        public string WindowHandle { get; }

        public override string ToString() => Name;
    }
}
