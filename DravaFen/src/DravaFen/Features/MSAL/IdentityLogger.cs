using System.Reflection;
using Microsoft.IdentityModel.Abstractions;

namespace DravaFen.Features.MSAL
{
	[Obfuscation(Exclude = true)]
	public partial class IdentityLogger : IIdentityLogger
	{
		/// <summary>
		/// Entries below this level are meant to be filtered out by Log.
		/// </summary>
		private readonly EventLogLevel _minLogLevel;

		public void Log(LogEntry entry)
		{
		}

		/// <summary>
		/// A level is enabled when it is at least as severe as the minimum level.
		/// </summary>
		public bool IsEnabled(EventLogLevel eventLogLevel)
		{
			return eventLogLevel <= _minLogLevel;
		}
	}
}
