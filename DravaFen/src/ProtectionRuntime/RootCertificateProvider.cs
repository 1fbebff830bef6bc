using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace ProtectionRuntime
{
	/// <summary>
	/// The root certificate every licence chain must end at, which the runtime carried embedded.
	/// Its data is not in this repository, so there is no root to give: asking for it throws, and
	/// so CertificateValidator accepts no chain.
	/// </summary>
	internal static class RootCertificateProvider
	{
		public static X509Certificate2 GetRootCertificate()
		{
			throw new VerificationException("The embedded root certificate is not available");
		}
	}

	internal static class X509ChainExtensions
	{
		/// <summary>
		/// Returns the first chain element whose whole subject equals subjectName, or null.
		/// </summary>
		public static X509ChainElement FindBySubjectName(this X509ChainElementCollection elements, string subjectName)
		{
			foreach (X509ChainElement element in elements)
			{
				if (element.Certificate.SubjectName.Name == subjectName)
				{
					return element;
				}
			}
			return null;
		}
	}
}
