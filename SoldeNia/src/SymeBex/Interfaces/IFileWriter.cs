using System;

namespace SymeBex.Interfaces
{
    /// <summary>
    /// Something that writes files and tells which it wrote last.
    /// </summary>
    public interface IFileWriter
    {
        event EventHandler<string> LastWrittenFileChanged;

        string LastWrittenFile { get; }
    }
}
