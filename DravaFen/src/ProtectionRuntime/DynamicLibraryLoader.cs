using System.Runtime.InteropServices;
namespace ProtectionRuntime;
public class DynamicLibraryLoader : LibraryLoaderBase
{
    /// <summary>
    /// These dlopen mode values match the ones in glibc's dlfcn.h. Only RTLD_NOW, the literal 2, is
    /// used in the code shown here.
    /// </summary>
    private const int RtldLazy = 1;
    private const int RtldNow = 2;
    private const int RtldNoLoad = 4;
    private const int RtldDeepBind = 8;
    public nint FindSymbol(nint handle, string symbol)
    {
        return Dlsym(handle, symbol);
    }
    public DynamicLibraryLoader()
    {
    }
    /// <summary>
    /// Returns 0 if dlopen fails. Callers must check this before calling FindSymbol or
    /// CloseLibrary.
    /// </summary>
    public nint OpenLibrary(string fileName, int flags)
    {
        return Dlopen(fileName, flags);
    }
    public void CloseLibrary(nint handle)
    {
        Dlclose(handle);
    }
    public nint OpenLibraryNow(string fileName)
    {
        // Resolves all symbols at load time, so missing symbols make the load fail at once rather
        // than at first call.
        return Dlopen(fileName, 2);
    }
    /// <summary>
    /// Binds to libdl.so.2, so these calls only work on Linux with glibc.
    /// </summary>
    [DllImport("libdl.so.2", EntryPoint = "dlclose")]
    private static extern nint Dlclose(nint handle);
    [DllImport("libdl.so.2", EntryPoint = "dlopen")]
    private static extern nint Dlopen(string fileName, int flags);
    [DllImport("libdl.so.2", EntryPoint = "dlsym")]
    private static extern nint Dlsym(nint handle, string symbol);
}
