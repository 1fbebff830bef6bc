/*
 * Keeps a static proxy object and a static license text, both private.
 */
using MLPROXYLib;

public class EncoderlibLic
{
    private static CoMLProxyClass m_objMLProxy;

    private static string strLicInfo = "<MEDIALOOKS_LICENSE_INFO>";
}
