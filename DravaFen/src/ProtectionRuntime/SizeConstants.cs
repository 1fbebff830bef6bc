/*
 * Names the four-byte sizes of length fields and prefixes.
 */
namespace ProtectionRuntime
{
    public static class SizeConstants
    {
        public const int SizeOfLength = 4;
        public const int SizeOfPrefix = 4;
        public static void Initialize()
        {
        }
    }
}
