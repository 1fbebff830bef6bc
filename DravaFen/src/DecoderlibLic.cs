/*
 * Keeps license text for a decoder library in one static string and declares a static proxy object
 * from MLPROXYLib. Both are class-level, so every user of the class shares them.
 */
using MLPROXYLib;

public class DecoderlibLic
{
	private static CoMLProxyClass m_objMLProxy;
	/// <summary>
	/// Three license sections are joined end to end, one each for the playlist, file and mixer
	/// modules. Each starts with a bracketed header and lists key=value fields ending in a
	/// signature. A blank line closes each section, so sections can be split on the double newline.
	/// </summary>
	private static string strLicInfo =
      "[MediaLooks]\n" +
      "License.ProductName=Decoder lib\n" +
      "License.IssuedTo=Example Holdings Inc.\n" +
      "License.CompanyID=<COMPANY_ID>\n" +
      "License.UUID=<MPLAYLIST_LICENSE_UUID>\n" +
      "License.Key=<MPLAYLIST_LICENSE_KEY>\n" +
      "License.Name=MPlaylist Module\n" +
      "License.UpdateExpirationDate=June 16, 2024\n" +
      "License.Edition=MDecoders\n" +
      "License.AllowedModule=*.*\n" +
      "License.Signature=" +
      "<MPLAYLIST_LICENSE_SIGNATURE>" +
      "\n\n" +
     "[MediaLooks]\n" +
      "License.ProductName=Decoder lib\n" +
      "License.IssuedTo=Example Holdings Inc.\n" +
      "License.CompanyID=<COMPANY_ID>\n" +
      "License.UUID=<MFILE_LICENSE_UUID>\n" +
      "License.Key=<MFILE_LICENSE_KEY>\n" +
      "License.Name=MFile Module\n" +
      "License.UpdateExpirationDate=June 16, 2024\n" +
      "License.Edition=MDecoders\n" +
      "License.AllowedModule=*.*\n" +
      "License.Signature=" +
      "<MFILE_LICENSE_SIGNATURE>" +
      "\n\n" +
     "[MediaLooks]\n" +
      "License.ProductName=Decoder lib\n" +
      "License.IssuedTo=Example Holdings Inc.\n" +
      "License.CompanyID=<COMPANY_ID>\n" +
      "License.UUID=<MMIXER_LICENSE_UUID>\n" +
      "License.Key=<MMIXER_LICENSE_KEY>\n" +
      "License.Name=MMixer Module (BETA)\n" +
      "License.UpdateExpirationDate=June 16, 2024\n" +
      "License.Edition=MDecoders\n" +
      "License.AllowedModule=*.*\n" +
      "License.Signature=" +
      "<MMIXER_LICENSE_SIGNATURE>" +
      "\n\n";
}
