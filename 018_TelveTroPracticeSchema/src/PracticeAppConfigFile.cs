/*
 * Exposes application settings as static properties. Each getter calls AppConfigFile.GetKeyData on
 * every access, passing a config key and a fallback default that is used when the key is absent.
 */
using TelveTro.Common;

// ReSharper disable CheckNamespace

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Configuration file
	/// </summary>
	public static class PracticeAppConfigFile
	{
		public static string InterceptWebAddress { get { return AppConfigFile.GetKeyData("InterceptURL", "www.kotapay.com"); } }
		/// <summary>
		/// The default is the inverse of the virtual-office flag: the check is allowed by default
		/// only outside the virtual office.
		/// </summary>
		public static bool CheckDatabaseAllowed { get { return AppConfigFile.GetKeyData("CheckDatabaseAllowed", !ZenlelixEnvironment.ZenlelixVirtualOffice); } }
		/// <summary>
		/// The default is 10 milliseconds.
		/// </summary>
		public static int AppLockTimeoutMilliseconds { get { return AppConfigFile.GetKeyData("AppLockTimeoutMilliseconds", 10); } }
		public static bool RemoteTimeEntrySendToPodService { get { return AppConfigFile.GetKeyData("RemoteTimeEntrySendToPodService", true); } }
		public static int EditMultipleBatchSize { get { return AppConfigFile.GetKeyData("EditMultipleBatchSize", 50); } }
		public static string SolbenorWebServiceUrl { 
			get {
				var brandId = BrandManager.BrandId;
				// Brand "DT" selects the ".ca" default and "DPM" the ".co.uk" default. Any other
				// brand id, including null, falls to the ".us" default. A configured value
				// overrides all three.
				var defaultUrl = brandId == "DT" ? @"https://solbenor.ca" : brandId == "DPM" ? @"https://solbenor.co.uk" : @"https://solbenor.us";
				return AppConfigFile.GetKeyData("SolbenorWebServiceUrl", defaultUrl);
			}
		}

		public static string SolbenorWebServiceCAUrl { get { return AppConfigFile.GetKeyData("SolbenorWebServiceCAUrl", @"https://solbenor.ca"); } }
		public static string SolbenorWebServiceUKUrl { get { return AppConfigFile.GetKeyData("SolbenorWebServiceUKUrl", @"https://solbenor.co.uk/"); } }
	}
}
