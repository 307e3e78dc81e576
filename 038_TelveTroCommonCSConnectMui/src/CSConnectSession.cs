using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.CSConnectMui.Presentation;
using System.Collections.Generic;


namespace TelveTro.Common.CSConnectMui
{
	/// <summary>
	/// All state lives on disk: the updates folder, the *vers.dat files and the updater
	/// executables. The only in-memory flag is unappliedUpdates.
	/// </summary>
	public sealed class CSConnectSession
	{
		private bool unappliedUpdates;
		private const string _csiupd = @"csiupd";
		private const string _csiupdDebug = @"csiupdD";
		private const string _shutdownExe = @"TelveTro.Common.Shutdown.exe";
		private const string _updatesDirectory = @"updates";
		private const string _zpdExtension = ".zpd";
		private const string _license = "License";
		// 3.99 version was originally produced in error.  The runtime version
		// was incorrectly produced for a year, so the Accounting Component should
		// never see that particular version.  If it's detected, ignore it.
		private const string _preVersion399 = "2010.3.99";

		private readonly IApplicationInformation _applicationInformation;

		public CSConnectSession(IApplicationInformation applicationInformation)
		{
			_applicationInformation = applicationInformation;
		}
		
		#region properties

		public string ApplicationDirectory
		{
			get { return _applicationInformation.ApplicationBaseDirectory; }
		}

		public string LicenseDirectory
		{
			get { return _applicationInformation.LicenseDirectory; }
		}

		public string LicenseExtension
		{
			get { return _applicationInformation.LicenseExtension; }
		}

		public string ModificationDirectory
		{
			get 
			{ 
				// Reading this property creates the directory if it is missing, so even a read has
				// a side effect on disk.
				if(! Directory.Exists(_applicationInformation.ApplicationModificationDirectory))
					Directory.CreateDirectory(_applicationInformation.ApplicationModificationDirectory);
				return _applicationInformation.ApplicationModificationDirectory; 
			}
		}

		public bool UnappliedUpdates
		{
			get
			{
				return unappliedUpdates;
			}
			set
			{
				unappliedUpdates = value;
			}
		}

		#endregion

		#region public methods
	    
		public void RunConnect(string firmId, string[] productCodes, bool updates, bool licenses, string currentPaidVersion, bool suppressPinDialog, string language)
		{
            // Classification runs after ConnectNow so it sees the archives just downloaded along
            // with any left over earlier.
            ConnectNow(firmId, productCodes, updates, licenses, currentPaidVersion, suppressPinDialog, language);

			UpdateListContent updateStatus = ContentsOfUnAppliedUpdates(productCodes);
			if (updateStatus != UpdateListContent.NoUpdates)
			{
				// we don't want the UI to have to know what should be verbiage about it, we'll just pass it down to them
				StringBuilder sb = new StringBuilder();
				if (updateStatus == UpdateListContent.BothLicenseAndPatch)
					sb.Append(CSConnectStrings.CSConnect_BothLicenseAndPatchNeedApplying);
				else if (updateStatus == UpdateListContent.License)
					sb.Append(CSConnectStrings.CSConnect_LicensesNeedApplying);
				else
					sb.Append(CSConnectStrings.CSConnect_PatchesNeedApplying);
				
				sb.Append(" ");
				sb.Append(CSConnectStrings.CSConnect_ApplyThemNow);
				string title = CSConnectStrings.CSConnect_ApplyUpdatesTitle;
				if (MessageBox.Show(sb.ToString(), title, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					ApplyUpdates(language); //Only works if there were updates in the archives
				}
				else
				{
					// This is recorded only when the user declines, for this instance's
					// UnappliedUpdates.
					unappliedUpdates = true;
				}
			}
		}

		public void ApplyUpdates(string language)
		{
			string baseDir = Path.GetDirectoryName(Application.ExecutablePath);
			// The search order is production, then debug, next to the running exe, then the same
			// two under ApplicationBaseDirectory. The first match wins, and if none exist the
			// method silently does nothing.
			string zenlelixUpd = Path.Combine(baseDir, _csiupd + ".exe");		// location based on production
			if (! File.Exists(zenlelixUpd))
			{
				zenlelixUpd = Path.Combine(baseDir , _csiupdDebug + ".exe");	// location based on debug
				if (! File.Exists(zenlelixUpd))
				{
					zenlelixUpd = Path.Combine(_applicationInformation.ApplicationBaseDirectory ,_csiupd + ".exe");	// alternate production
					if (! File.Exists(zenlelixUpd))
                    { 
						zenlelixUpd = Path.Combine(_applicationInformation.ApplicationBaseDirectory ,_csiupdDebug + ".exe");	// alternate debug
						if (! File.Exists(zenlelixUpd))
						{
							return;
						}
					}
				}
			}

            // For 16.0 version of Connect, the language codes were change to an all-lowercase format.  Thus we need to set up 
            // the processing accordingly.  If 'he-IL' is the code passed in (const version uses "fr") we won't use French for the
            // build message
            string zenlelixLang = (!string.IsNullOrWhiteSpace(language) && language.StartsWith("fr", StringComparison.OrdinalIgnoreCase)) ? "fr-ca" : "en-us";

            // Escape the quotations so params can be split back into key-val pairs
            StringBuilder paramStr = new StringBuilder();
            // The quotes are written as \" so they survive as literal quotes inside the single
            // quoted third argument below. For example: ProductName:\"Name\"
            // ConnectName:\"Connect\" update /uiLanguage=en-us.
            paramStr.Append("ProductName:").Append("\\\"" + BrandManager.GetProductName(Formatter.CurrentUICulture) + "\\\"")
			    .Append(" ConnectName:").Append("\\\"" + BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture) + "\\\"")
				.Append(" update /uiLanguage=").Append(zenlelixLang);

            // The arguments are the current process name, the updater path and the parameter
            // string, each quoted. The shutdown exe is expected next to the running executable and
            // is not checked for first.
            string arg = string.Format("\"{0}\" \"{1}\" \"{2}\"", System.Diagnostics.Process.GetCurrentProcess().ProcessName, zenlelixUpd, paramStr);
			System.Diagnostics.Process.Start(Path.Combine(baseDir , _shutdownExe), arg.ToString());
		}

		public string[] GetUpdateFiles()
		{
			string updDir = Path.Combine(ApplicationDirectory ,_updatesDirectory);
			if (! Directory.Exists(updDir))
			{
				// A missing updates folder counts as no updates, not an error.
				return new string[0];
			}
			return Directory.GetFiles(updDir, "*" + _zpdExtension);
		}

		#endregion

		#region methods
	
		private enum UpdateListContent {NoUpdates, License, Patch, BothLicenseAndPatch};

		private void ConnectNow(string firmId, string[] productCodes, bool updates, bool licenses, string currentPaidVersion, bool suppressPinDialog, string language)
		{
			List<string> productCodeVersions = new List<string>();
			if (updates)
			{
				productCodeVersions = GetProductCodeVersions(productCodes);
			}
            // The updates flag is true only if at least one installed version was found, so an
            // updates request with no vers.dat files is sent as false.
            OutboundCSConnect.Call(_applicationInformation, firmId, productCodeVersions.Count != 0, licenses, productCodeVersions, currentPaidVersion, suppressPinDialog, language);
		}

		/// <summary>
		/// Gets the current version from the version files
		/// </summary>
		/// <param name="productCode"></param>
		/// <param name="platformVersionString"></param>
		/// <returns></returns>
		private bool GetCurrentVersion(string productCode, StringBuilder platformVersionString)
		{
			string verFileName = GetVersionFilename(productCode);
			if (! File.Exists(verFileName))
				return false;
			
			using (StreamReader sr = File.OpenText(verFileName))
			{
				// first line is useless
				sr.ReadLine();
				platformVersionString.Append(productCode);
				platformVersionString.Append(":");
				// This expects the version on the second line. A one-line file makes ReadLine
				// return null and throws, and the result has the form "CODE:version".
				platformVersionString.Append(sr.ReadLine().TrimEnd('\n'));
			}
			return true;
		}

		private UpdateListContent ContentsOfUnAppliedUpdates(string[] productCodes)
		{
			// We need to send down product codes as well so Wordwide can filter anything we didn't ask for
			// but instead of relying on them we should update which updates we say are in our list based on
			// what is checked.
			string[] updateArchives = GetUpdateFiles();
			if (updateArchives.Length == 0)
			{
				return UpdateListContent.NoUpdates;
			}
			bool licenses = false;
			bool patches = false;
			foreach (string updateFile in updateArchives)
			{
				if (IsUnappliedUpdate(updateFile, productCodes))
				{
					string fileName = Path.GetFileName(updateFile);
					// Any archive whose name begins with "l" is counted as a license. Everything
					// else is counted as a patch.
					if (fileName.StartsWith("l", StringComparison.OrdinalIgnoreCase))
					{
						licenses = true;
					}
					else
					{
						patches = true;
					}

					// The loop stops early once both kinds are found, since nothing more can
					// change the result.
					if (licenses && patches)
					{
						break;
					}
				}
			}
			if (licenses && patches)
				return UpdateListContent.BothLicenseAndPatch;
			if (licenses)
				return UpdateListContent.License;
			if (patches)
				return UpdateListContent.Patch;
			return UpdateListContent.NoUpdates;
		}

		/// <summary>
		/// Determines if the update provided is actually newer than what is currently applied
		/// </summary>
		/// <param name="update"></param>
		/// <param name="productCodes"></param>
		/// <returns></returns>
		public bool IsUnappliedUpdate(string update, string[] productCodes)
		{
			string versionInFile = GetVersionFromUpdateName(update);
			if (_applicationInformation.ConnectWorld == CSConnectWorld.AccountingCSWorld
				&& versionInFile == CSConnectSession._preVersion399)
			{
				// TFS 35701 Always ignore 3.99 patches, because a mistake in the runtime
				// made it appear to be a paid version of Accounting through some point into 2011
				return false;
			}
            // TFS 45835 If the patch is for an additional product, this is our first connect.  We must download regardless
            // of version
			string productCode = GetProductCodeFromUpdateName(update);
			// License archives are always counted as unapplied, before any version or product-code
			// filtering.
			if (string.Compare(productCode, _license, StringComparison.OrdinalIgnoreCase) == 0)
				return true;

			// A name with no parsable three-part version is never treated as unapplied.
			if (string.IsNullOrEmpty(versionInFile))
				return false;

			bool inList = false;
			foreach (string code in productCodes)
			{
				if (string.Compare(productCode, code, StringComparison.OrdinalIgnoreCase) == 0)
				{
					inList = true;
					break;
				}
			}
			if (! inList)
			{
				return false;
			}

			StringBuilder currentPlatformVersionString = new StringBuilder();
			if (! GetCurrentVersion(productCode, currentPlatformVersionString))
			{
				return false;
			}

			// This takes the text after the first colon. A version containing ':' would be cut off
			// there.
			string currentPlatformVersion = currentPlatformVersionString.ToString().Split(':')[1];
			// This throws if either version string is not in Version form. Equal versions are
			// treated as already applied.
			Version fileVersion = new Version(versionInFile); 
			Version appliedVersion = new Version(currentPlatformVersion); 
			if (fileVersion <= appliedVersion)
			{
				return false;
			}
			return true;
		}

		public bool ThereAreUnappliedUpdates(string[] productCodes)
		{
			string[] updateArchives = GetUpdateFiles();
			foreach (string updateFile in updateArchives)
			{
				if (IsUnappliedUpdate(updateFile, productCodes))
				{
					return true;
				}
			}
			return false;
		}

		public List<string> GetProductCodeVersions(string[] productCodes)
		{
			List<string> result = new List<string>();
			foreach (string productCode in productCodes)
			{
				StringBuilder combinedString = new StringBuilder();
				if (GetCurrentVersion(productCode, combinedString))
				{
					result.Add(combinedString.ToString());
				}
			}
			return result;
		}

		public string GetProductName(string productCode)
		{
			string versionFilename = GetVersionFilename(productCode);
			if (! File.Exists(versionFilename))
				return productCode; // use the base product code, it's a simple releases
	
			string productName;
			using (StreamReader sr = File.OpenText(versionFilename))
			{
				productName = sr.ReadLine();
				if (productName == null)
					productName = productCode;
				productName = productName.Trim();
			}
			if (productName.Length == 0)
				productName = productCode;
			return productName;
		}

		public static string GetVersionFromUpdateName(string updateName)
		{
			StringBuilder version = new StringBuilder();
			if (updateName == null)
				return version.ToString();
			updateName = updateName.Substring(updateName.LastIndexOf("\\", StringComparison.Ordinal)+1);
			updateName = updateName.Replace(_zpdExtension,"");
			int i = updateName.IndexOfAny(new char[] {'0','1', '2', '3', '4','5', '6', '7', '8', '9'});
			// When i is 0, meaning the name starts with a digit and has no product code, the
			// result is "".
			if (i > 0)
			{
				updateName = updateName.Substring(i);// remove prod code
				char sep;
				// '-' is checked before '_', so a name containing both is split on '-'.
				if (updateName.Contains("-"))
				{
					sep = '-';
				}
				else if (updateName.Contains("_"))
				{
					sep = '_';
				}
				else
				{
					return version.ToString(); 
				}
				string[] numbers = updateName.Split(sep);
				if (numbers.Length < 3)
				{
					return version.ToString();
				}
				// pull off three
				version.Append(numbers[0]);
				version.Append(".");
				version.Append(numbers[1]);
				version.Append(".");
				version.Append(numbers[2]);
			}
			return version.ToString();
		}

		public static string GetProductCodeFromUpdateName(string updateName)
		{
			string productCode = "";
			if (updateName == null)
				return productCode;
			updateName = updateName.Substring(updateName.LastIndexOf("\\", StringComparison.Ordinal)+1);
			int i = updateName.IndexOfAny(new char[] {'0','1', '2', '3', '4','5', '6', '7', '8', '9'});
			// The product code is the text before the first digit. A name with no digits, or one
			// starting with a digit, gives "".
			if (i > 0)
			{
				productCode = updateName.Substring(0, i); // product code is at the front
			}
			// A bare "L" prefix is normalized to _license, which IsUnappliedUpdate compares
			// against.
			if (string.Compare(productCode, "L", StringComparison.OrdinalIgnoreCase) == 0)
			{
				productCode = _license;
			}
			return productCode;
		}

		/// <summary>
		/// returns true if unapplied updates are patches
		/// </summary>
		/// <param name="productCodes"></param>
		/// <returns></returns>
		public bool GetUnAppliedPatchUpdates(string[] productCodes)
		{
			UpdateListContent updateStatus = ContentsOfUnAppliedUpdates(productCodes);
			return (updateStatus == UpdateListContent.Patch || updateStatus == UpdateListContent.BothLicenseAndPatch);
		}

		/// <summary>
		/// returns true if updates contain license updates
		/// </summary>
		/// <param name="productCodes"></param>
		/// <returns></returns>
		public bool GetUnAppliedLicenseUpdates(string[] productCodes)
		{
			UpdateListContent updateStatus = ContentsOfUnAppliedUpdates(productCodes);
			return (updateStatus == UpdateListContent.License || updateStatus == UpdateListContent.BothLicenseAndPatch);
		}

		private string GetVersionFilename(string productCode)
		{
			// For example, product code "AB" gives "<base>\ABvers.dat". GetProductName reads line
			// one and GetCurrentVersion reads line two.
			return Path.Combine(ApplicationDirectory, productCode + "vers.dat");
		}
		#endregion
	}
}
