// Stand-in for MLPROXYLib.CoMLProxyClass, the video SDK's licence proxy. The *Lic classes only hold a field of
// this type and call nothing on it, so it has no members: it takes no licence text and grants nothing.
namespace MLPROXYLib
{
    public class CoMLProxyClass
    {
    }
}
