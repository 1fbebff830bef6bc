using System;

namespace SymeBex.Overlay.ViewModels
{
    /// <summary>
    /// Something that writes files and tells which one it wrote last.
    /// </summary>
    public interface IFileWriter
    {
        event EventHandler<string> LastWrittenFileChanged;

        string LastWrittenFile { get; }
    }
}
