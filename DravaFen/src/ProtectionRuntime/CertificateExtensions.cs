/*
 * Searches a certificate collection for the first certificate whose subject matches in one of
 * three ways: by parsed common name, by common name and organization together, or by the exact
 * full subject string. Each search returns null when nothing matches.
 */
using System.Security.Cryptography.X509Certificates;

namespace ProtectionRuntime
{
	public static class CertificateExtensions
	{
		public static X509Certificate2 FindBySubjectName(this X509Certificate2Collection certificates, string commonName)
		{
			foreach (X509Certificate2 certificate in certificates)
			{
				if (CertificateSubjectParser.GetCommonName(certificate.SubjectName.Name) == commonName)
				{
					return certificate;
				}
			}
			return null;
		}

		public static X509Certificate2 FindBySubjectAndOrganization(this X509Certificate2Collection certificates, string commonName, string organization)
		{
			foreach (X509Certificate2 certificate in certificates)
			{
				if (CertificateSubjectParser.GetCommonName(certificate.SubjectName.Name) == commonName && CertificateSubjectParser.GetOrganization(certificate.SubjectName.Name) == organization)
				{
					return certificate;
				}
			}
			return null;
		}

		public static X509Certificate2 FindByExactSubjectName(this X509Certificate2Collection certificates, string subjectName)
		{
			foreach (X509Certificate2 certificate in certificates)
			{
				// Here the whole distinguished name must match character for character, including
				// field order and spacing.
				if (certificate.SubjectName.Name == subjectName)
				{
					return certificate;
				}
			}
			return null;
		}
	}
}
