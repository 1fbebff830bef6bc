/*
 * Keeps license text for a streaming module in a static string, next to a static proxy field; the
 * class has only an empty constructor.
 */
using MLPROXYLib;


public class StreamingPackLic
{
	/// <summary>
	/// Static, so one proxy would be shared by every instance.
	/// </summary>
	private static CoMLProxyClass m_objMLProxy;
	
	public StreamingPackLic() {}
	
	private static string strLicInfo = "[MediaLooks]\nLicense.ProductName=Streaming Pack\nLicense.IssuedTo=<LICENSEE_NAME>\nLicense.CompanyID=<COMPANY_ID>\nLicense.UUID=<LICENSE_UUID_1>\nLicense.Key=<LICENSE_KEY_1>\nLicense.Name=MWriter Module\nLicense.UpdateExpirationDate=June 16, 2024\nLicense.Edition=dvb\nLicense.AllowedModule=*.*\nLicense.Signature=<LICENSE_SIGNATURE_1>\n\n[MediaLooks]\nLicense.ProductName=Streaming Pack\nLicense.IssuedTo=<LICENSEE_NAME>\nLicense.CompanyID=<COMPANY_ID>\nLicense.UUID=<LICENSE_UUID_2>\nLicense.Key=<LICENSE_KEY_2>\nLicense.Name=MFWriter Module\nLicense.UpdateExpirationDate=June 16, 2024\nLicense.Edition=dvb\nLicense.AllowedModule=*.*\nLicense.Signature=<LICENSE_SIGNATURE_2>\n\n";
}
