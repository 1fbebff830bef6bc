/// <summary>
/// Declares a static proxy object field and a static license string, with a constructor that does
/// nothing.
/// </summary>
public class MPlatformSDKLic
{
    private static MLPROXYLib.CoMLProxyClass m_objMLProxy;

    private static string strLicInfo = "<MPLATFORM_SDK_LICENSE_INFO>";

    public MPlatformSDKLic()
    {
    }
}
