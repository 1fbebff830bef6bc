using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace ProtectionRuntime
{
	/// <summary>
	/// Checks a license certificate chain against fixed root, production and license certificates
	/// and the expected leaf subject.
	/// </summary>
	internal class CertificateValidator
	{
		/// <summary>
		/// Returns the index just past the certificate's public key bytes inside its raw encoding.
		/// If the key bytes are not found, the search gives -1, so the result is the key length
		/// minus one.
		/// </summary>
		private static int GetPublicKeyEndOffset(byte[] rawData)
		{
			byte[] publicKey = new X509Certificate2(rawData).GetPublicKey();
			return IndexOfSequence(rawData.AsEnumerable<byte>(), publicKey.AsEnumerable<byte>()) + publicKey.Length;
		}

		/// <summary>
		/// Returns false when the chain's key identifiers are not linked or a production or license
		/// certificate is missing. Throws VerificationException when all of those are present but a
		/// later subject or status check fails.
		/// </summary>
		internal static bool ValidateCertificate(X509Certificate2 certificate, X509Certificate2Collection extraCertificates, string commonName, string organization)
		{
			X509Chain chain = new X509Chain();
			// Revocation is not checked and some chain errors are tolerated here. The per-element
			// status checks further down decide which errors are accepted.
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreInvalidBasicConstraints | X509VerificationFlags.AllowUnknownCertificateAuthority | X509VerificationFlags.IgnoreInvalidPolicy;
			X509Certificate2Enumerator enumerator = extraCertificates.GetEnumerator();
			while (enumerator.MoveNext())
			{
				X509Certificate2 current = enumerator.Current;
				// The caller's extra certificates are used only to build the chain. Trust is
				// decided later by matching names and statuses.
				chain.ChainPolicy.ExtraStore.Add(current);
			}
			chain.Build(certificate);
			if (!HasLinkedKeyIds(chain))
			{
				return false;
			}
			// Only the first match is used as the production certificate. If there are duplicates,
			// which one is first decides the result.
			X509Certificate2Collection productionCertificates = extraCertificates.Find(X509FindType.FindBySubjectName, (object)"Wibu-Production", false);
			if (productionCertificates.Count == 0)
			{
				return false;
			}
			X509Certificate2Collection licenseCertificates = FindLicenseCertificates(extraCertificates);
			if (licenseCertificates.Count == 0)
			{
				return false;
			}
			// All five checks must pass. The && chain stops at the first failure, and any failure
			// leads to the throw below.
			if (IsValidRoot(chain) && IsValidProductionCertificate(chain, productionCertificates[0].SubjectName.Name) && IsValidLicenseCertificate(chain, licenseCertificates[0].SubjectName.Name) && IsValidLeaf(chain, certificate, commonName, organization) && HasMatchingIssuers(chain))
			{
				return true;
			}
			throw new VerificationException(string.Format("Certificate \"{0}\" is not valid", CertificateSubjectParser.GetCommonName(certificate.SubjectName.Name)));
		}

		/// <summary>
		/// Walks every chain element except the last. Each element's subject key id must equal the
		/// issuer key id read from the element before it.
		/// </summary>
		private static bool HasLinkedKeyIds(X509Chain chain)
		{
			string issuerKeyId = string.Empty;
			string subjectKeyId = string.Empty;
			string previousIssuerKeyId = string.Empty;
			bool linked = true;
			for (int i = 0; i < chain.ChainElements.Count - 1; i++)
			{
				X509Certificate2 certificate = chain.ChainElements[i].Certificate;
				previousIssuerKeyId = issuerKeyId;
				issuerKeyId = GetIssuerKeyId(certificate);
				subjectKeyId = GetSubjectKeyId(certificate);
				// A certificate without both ids ends the check at once, even if earlier links
				// matched.
				if (issuerKeyId == string.Empty || subjectKeyId == string.Empty)
				{
					return false;
				}
				// The first element has no predecessor, so an empty previous issuer id is accepted
				// only when i is 0.
				linked &= previousIssuerKeyId == subjectKeyId || (i == 0 && previousIssuerKeyId == string.Empty);
			}
			return linked;
		}

		/// <summary>
		/// Returns the first Subject Key Identifier extension in lower case, or an empty string
		/// when there is none.
		/// </summary>
		private static string GetSubjectKeyIdentifier(X509Certificate2 certificate)
		{
			X509ExtensionEnumerator enumerator = certificate.Extensions.GetEnumerator();
			while (enumerator.MoveNext())
			{
				X509Extension current = enumerator.Current;
				if (current is X509SubjectKeyIdentifierExtension)
				{
					return ((X509SubjectKeyIdentifierExtension)current).SubjectKeyIdentifier.ToLower();
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Prefers the Authority Key Identifier extension and falls back to the issuer unique id
		/// read from the raw certificate bytes.
		/// </summary>
		private static string GetIssuerKeyId(X509Certificate2 certificate)
		{
			string keyId = GetAuthorityKeyIdentifier(certificate);
			if (keyId != string.Empty)
			{
				return keyId;
			}
			return ReadIssuerUniqueId(certificate);
		}

		/// <summary>
		/// Reads the subject unique id directly from the raw encoding, starting just after the
		/// public key. Returns an empty string when the expected tag byte is absent.
		/// </summary>
		private static string ReadSubjectUniqueId(X509Certificate2 certificate)
		{
			byte[] rawData = certificate.RawData;
			int offset = GetPublicKeyEndOffset(rawData);
			offset = offset + rawData[offset + 1] + 2;
			if (rawData[offset] != 130)
			{
				return "";
			}
			offset++;
			byte length = rawData[offset];
			offset += 2;
			length--;
			// The id is returned as lower-case hex without dashes, so it compares equal to the
			// forms from the extensions.
			return BitConverter.ToString(rawData.Skip(offset).Take(length).ToArray()).Replace("-", "").ToLower();
		}

		private static string GetAuthorityKeyIdentifier(X509Certificate2 certificate)
		{
			X509ExtensionEnumerator enumerator = certificate.Extensions.GetEnumerator();
			while (enumerator.MoveNext())
			{
				X509Extension current = enumerator.Current;
				if (current.Oid.Value == "2.5.29.35")
				{
					// Drops the leading four bytes of the extension value and formats the rest as
					// lower-case hex.
					return BitConverter.ToString(current.RawData.Skip(4).Take(current.RawData.Length - 3).ToArray()).Replace("-", "").ToLower();
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Linear search for pattern inside source. Returns -1 when there is no match or the
		/// pattern is longer than the source.
		/// </summary>
		private static int IndexOfSequence<T>(IEnumerable<T> source, IEnumerable<T> pattern)
		{
			SequenceSearchState<T> state = new SequenceSearchState<T>();
			state.Source = source;
			state.Pattern = pattern;
			int sourceLength = Enumerable.Count<T>(state.Source);
			state.PatternLength = Enumerable.Count<T>(state.Pattern);
			if (state.PatternLength > sourceLength)
			{
				return -1;
			}
			// Position 0 is tested separately because FirstOrDefault returns 0 when nothing
			// matches, so 0 there means "not found".
			if (Enumerable.SequenceEqual<T>(Enumerable.Take<T>(state.Source, state.PatternLength), state.Pattern))
			{
				return 0;
			}
			// The range covers sourceLength - patternLength + 1 starting indexes, beginning at 1.
			// Example: source 10, pattern 3 tests indexes 1 through 8.
			int index = Enumerable.FirstOrDefault<int>(Enumerable.Range(1, sourceLength - state.PatternLength + 1), new Func<int, bool>(state.MatchesAt));
			if (index == 0)
			{
				return -1;
			}
			return index;
		}

		private static bool IsValidLeaf(X509Chain chain, X509Certificate2 certificate, string commonName, string organization)
		{
			// The leaf is found by subject name and must carry no chain status at all.
			X509ChainElement element = X509ChainExtensions.FindBySubjectName(chain.ChainElements, certificate.SubjectName.Name);
			if (element == null)
			{
				return false;
			}
			if (!HasExactStatuses(element.ChainElementStatus, new X509ChainStatusFlags[0]))
			{
				return false;
			}
			X509Certificate2 leaf = element.Certificate;
			return CertificateSubjectParser.GetCommonName(leaf.SubjectName.Name) == commonName && CertificateSubjectParser.GetOrganization(leaf.SubjectName.Name) == organization;
		}

		private static bool IsValidRoot(X509Chain chain)
		{
			// The root is matched against the embedded root certificate. UntrustedRoot is expected
			// because that root is not in the system store.
			X509ChainElement element = X509ChainExtensions.FindBySubjectName(chain.ChainElements, RootCertificateProvider.GetRootCertificate().SubjectName.Name);
			if (element == null)
			{
				return false;
			}
			if (!HasExactStatuses(element.ChainElementStatus, new X509ChainStatusFlags[1] { X509ChainStatusFlags.UntrustedRoot }))
			{
				return false;
			}
			X509Certificate2 root = element.Certificate;
			return CertificateSubjectParser.GetCommonName(root.SubjectName.Name) == "Root" && CertificateSubjectParser.GetOrganization(root.SubjectName.Name) == "WIBU-SYSTEMS";
		}

		/// <summary>
		/// Each element's issuer CN and O must equal the next element's subject CN and O. Other
		/// name parts are not compared.
		/// </summary>
		private static bool HasMatchingIssuers(X509Chain chain)
		{
			bool matching = true;
			for (int i = 0; i < chain.ChainElements.Count - 1; i++)
			{
				string issuerName = chain.ChainElements[i].Certificate.IssuerName.Name;
				string nextSubjectName = chain.ChainElements[i + 1].Certificate.SubjectName.Name;
				matching &= CertificateSubjectParser.GetCommonName(issuerName) == CertificateSubjectParser.GetCommonName(nextSubjectName) && CertificateSubjectParser.GetOrganization(issuerName) == CertificateSubjectParser.GetOrganization(nextSubjectName);
			}
			return matching;
		}

		/// <summary>
		/// Counts statuses that appear in the expected list and requires that count to equal the
		/// expected list's length. With an empty list, any status fails the check.
		/// </summary>
		private static bool HasExactStatuses(IEnumerable<X509ChainStatus> statuses, IEnumerable<X509ChainStatusFlags> expected)
		{
			int matched = 0;
			foreach (X509ChainStatus item in statuses)
			{
				ChainStatusFilter filter = new ChainStatusFilter();
				filter.Element = item;
				if (Enumerable.Any<X509ChainStatusFlags>(expected, new Func<X509ChainStatusFlags, bool>(filter.MatchesStatus)))
				{
					matched++;
				}
			}
			return matched == Enumerable.Count<X509ChainStatusFlags>(expected);
		}

		private static X509Certificate2Collection FindLicenseCertificates(X509Certificate2Collection certificates)
		{
			X509Certificate2Collection result = new X509Certificate2Collection();
			X509Certificate2Enumerator enumerator = certificates.GetEnumerator();
			while (enumerator.MoveNext())
			{
				X509Certificate2 current = enumerator.Current;
				// Substring match, so any subject that contains "CN=LPK" anywhere is collected.
				if (current.Subject.Contains("CN=LPK"))
				{
					result.Add(current);
				}
			}
			return result;
		}

		private static string GetSubjectKeyId(X509Certificate2 certificate)
		{
			string keyId = GetSubjectKeyIdentifier(certificate);
			if (keyId != string.Empty)
			{
				return keyId;
			}
			return ReadSubjectUniqueId(certificate);
		}

		private static bool IsValidProductionCertificate(X509Chain chain, string subjectName)
		{
			X509ChainElement element = X509ChainExtensions.FindBySubjectName(chain.ChainElements, subjectName);
			if (element == null)
			{
				return false;
			}
			if (!HasExactStatuses(element.ChainElementStatus, new X509ChainStatusFlags[0]))
			{
				return false;
			}
			return CertificateSubjectParser.GetCommonName(element.Certificate.SubjectName.Name) == "Wibu-Production" && CertificateSubjectParser.GetOrganization(element.Certificate.SubjectName.Name) == "WIBU-SYSTEMS";
		}

		private static bool IsValidLicenseCertificate(X509Chain chain, string subjectName)
		{
			X509ChainElement element = X509ChainExtensions.FindBySubjectName(chain.ChainElements, subjectName);
			if (element == null)
			{
				return false;
			}
			// These flags are accepted on the license certificate. InvalidExtension is added only
			// on Windows.
			List<X509ChainStatusFlags> allowedStatuses = new List<X509ChainStatusFlags> { X509ChainStatusFlags.InvalidBasicConstraints, X509ChainStatusFlags.HasNotSupportedCriticalExtension };
			if (PlatformChecks.IsWindows())
			{
				allowedStatuses.Add(X509ChainStatusFlags.InvalidExtension);
			}
			if (!HasExactStatuses(element.ChainElementStatus, allowedStatuses))
			{
				return false;
			}
			uint firmCode;
			// The organization must parse as an unsigned integer equal to the fixed firm code. A
			// parse failure leaves firmCode at 0, which never matches.
			bool isExpectedFirm = uint.TryParse(CertificateSubjectParser.GetOrganization(element.Certificate.SubjectName.Name), out firmCode);
			isExpectedFirm &= firmCode == 6001348u;
			return CertificateSubjectParser.GetCommonName(element.Certificate.SubjectName.Name) == "LPK" & isExpectedFirm;
		}

		/// <summary>
		/// Reads the issuer unique id right after the public key. Returns an empty string when the
		/// expected tag byte is absent.
		/// </summary>
		private static string ReadIssuerUniqueId(X509Certificate2 certificate)
		{
			byte[] rawData = certificate.RawData;
			int offset = GetPublicKeyEndOffset(rawData);
			if (rawData[offset] != 129)
			{
				return string.Empty;
			}
			int position = offset + 1;
			byte length = rawData[position];
			position += 2;
			length--;
			return BitConverter.ToString(rawData.Skip(position).Take(length).ToArray()).Replace("-", "").ToLower();
		}

		private sealed class SequenceSearchState<T>
		{
			public IEnumerable<T> Source;

			public int PatternLength;

			public IEnumerable<T> Pattern;

			/// <summary>
			/// Holds the search state for IndexOfSequence. MatchesAt compares the pattern with the
			/// elements starting at the given index.
			/// </summary>
			internal bool MatchesAt(int index)
			{
				return Enumerable.SequenceEqual<T>(Enumerable.Take<T>(Enumerable.Skip<T>(Source, index), PatternLength), Pattern);
			}
		}

		private sealed class ChainStatusFilter
		{
			public X509ChainStatus Element;

			/// <summary>
			/// True when the flag equals this element's single status value.
			/// </summary>
			internal bool MatchesStatus(X509ChainStatusFlags flag)
			{
				return flag == Element.Status;
			}
		}
	}
}
