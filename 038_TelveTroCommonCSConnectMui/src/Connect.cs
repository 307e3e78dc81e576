using TelveTro.Common.CSConnectMui.Presentation;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using System.Text;
using System.Windows.Forms;

namespace TelveTro.Common.CSConnectMui
{
	/// <summary>
	/// Static entry points only; the private constructor keeps callers from creating instances.
	/// Each call builds a new CSConnectSession, so no state carries over between calls.
	/// </summary>
	public sealed class Connect
	{
		/// <summary>
		/// call this method to run connect
		/// multiple products share a contract and paid version (firm id).
		/// The current paid version can be passed in, if its not, this
		/// component does the best it can to figure it out.
		/// </summary>
		/// <param name="applicationInformation">Application context information</param>
		/// <param name="firmId">Owner's firm id</param>
		/// <param name="productCodes">the product codes for the apps</param>
		/// <param name="isTrial">Trial licenses will be requested if true</param>
		/// <param name="currentPaidVersion">the current paid version, null is ok</param>
		/// <param name="suppressPinDialog">supppress the user name pwd dialog used in the internal version of connect</param>
		/// <param name="language"></param>
		public static void RunConnect(IApplicationInformation applicationInformation, string firmId, string[] productCodes, bool isTrial, string currentPaidVersion, bool suppressPinDialog, string language)
		{
			// Nothing is downloaded or applied unless the dialog returns OK. Cancel or close
			// leaves everything untouched.
			CSConnectForm connectForm = new CSConnectForm(applicationInformation, firmId, productCodes, isTrial);
			if (connectForm.ShowDialog() != DialogResult.OK)
				return;

			CSConnectSession connect = new CSConnectSession(applicationInformation);

			// Choosing apply in the dialog only launches the updater, and the return skips the
			// connect call, so no new download happens in that run.
			if(connectForm.ApplyUpdate)
			{
				connect.ApplyUpdates(language);
				return;
			}
			
			// The dialog's Updates and Licenses choices decide what is requested, while
			// currentPaidVersion goes through as given, null included.
			connect.RunConnect(firmId, productCodes, connectForm.Updates, connectForm.Licenses, currentPaidVersion, suppressPinDialog, language);			
		}

		/// <summary>
		/// Unlike the other overload, this one never connects. It only applies updates, and only if
		/// the user leaves the apply option chosen.
		/// </summary>
		public static void RunConnect(IApplicationInformation applicationInformation, string firmId, string[] productCodes, bool isTrial, bool applyUpdates, string language )
		{
			CSConnectForm connectForm = new CSConnectForm(applicationInformation, firmId, productCodes, isTrial);

			if (applyUpdates == true)
			{
				// This only preselects the apply option. The user can still change it before
				// pressing OK.
				connectForm.CheckApplyRadioButton = true;
			}
			if (connectForm.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			CSConnectSession connect = new CSConnectSession(applicationInformation);

			if (connectForm.ApplyUpdate)
			{
				connect.ApplyUpdates(language);
			}
		}

		public static string GetConnectionMethod(IApplicationInformation applicationInformation)
		{
			string language = Formatter.CurrentUICulture.Name;
			// This always uses the full UI culture name, such as "fr-CA", not the two-letter code
			// that Language returns.
			return LocalCSConnect.GetCurrentConnectionMethod (applicationInformation, language);
		}
		/// <summary>
		/// Gets a list of the product code versions on available updates.
		/// May return partial version numbers if all version numbers are not consistent.
		/// Returns an empty list if there are no updates for the product codes input.
		/// </summary>
		/// <param name="productCodes">The product codes we're checking on</param>
		/// <returns>the list of product code versions with updates available for the current user</returns>
		public static List<string> GetProductVersionsAvailableForDownload(IApplicationInformation applicationInformation, string[] productCodes)
		{
			CSConnectSession connect = new CSConnectSession(applicationInformation);

			string[] unApplied = connect.GetUpdateFiles();
			List<string> results = new List<string>();
			foreach (string updateFile in unApplied)
			{
				if (connect.IsUnappliedUpdate(updateFile, productCodes))
				{
					// Versions come from file names, so the list can hold "" or duplicates when
					// several archives share a version.
					results.Add(CSConnectSession.GetVersionFromUpdateName(updateFile));
				}
			}
			return results;
		}

		/// <summary>
		/// This method has been added to provide a method to access Connect without showing 
		/// user license UI.
		/// </summary>
		/// <param name="applicationInformation">Application context information</param>
		/// <param name="firmId">Owner's firm id</param>
		/// <param name="productCodes">the product codes for the apps</param>
		/// <param name="isTrial">Trial licenses will be requested if true</param>
		/// <param name="currentPaidVersion">the current paid version, null is ok</param>
		/// <param name="suppressPinDialog">supppress the user name pwd dialog used in the internal version of connect</param>
		/// <param name="language"></param>
		public static void RunConnectWithoutLicenseUi(IApplicationInformation applicationInformation, string firmId, string[] productCodes,
				bool isTrial, string currentPaidVersion, bool suppressPinDialog, string language)
		{
			CSConnectForm connectForm = new CSConnectForm(applicationInformation, firmId, productCodes, isTrial);
			// The license UI is hidden before ShowDialog so the form never shows it. After that
			// this works the same as the first RunConnect.
			connectForm.HideLicenseUi();
			if (connectForm.ShowDialog() != DialogResult.OK)
				return;

			CSConnectSession connect = new CSConnectSession(applicationInformation);

			if(connectForm.ApplyUpdate)
			{
				connect.ApplyUpdates(language);
				return;
			}

			connect.RunConnect(firmId, productCodes, connectForm.Updates, connectForm.Licenses, currentPaidVersion, suppressPinDialog, language);			
		}

		/// <summary>
		/// Initial Firm Licenses are created from data sent by the firm on
		/// CS Toolbox.  A firm ID is required to get the licenses appropriate
		/// for that firm and a zip code is required to ensure the right
		/// user is requesting the firm id data.
		/// </summary>
		/// <param name="applicationInformation">Application context information</param>
		/// <param name="firmId"></param>
		/// <param name="firmZip"></param>
		/// <param name="productCodes"></param>
		/// <param name="isTrial"></param>
		/// <param name="language"></param>
		public static void DownloadInitialLicenses(IApplicationInformation applicationInformation, string firmId, string firmZip,
			string[] productCodes, bool isTrial, string language)
		{
			StringBuilder firmData = new StringBuilder();
			StringBuilder zipData = new StringBuilder();

			if (isTrial)
			{
				// Null out the firmId and zip code so they are 
				// not used in setting up the installed IULs.
				firmId = "";
				// The cleared values still reach the CS branch, the firm form and
				// GetInitialLicenses, so trial requests carry empty firm and zip strings.
				firmZip = "";
			}

			// Only the CS brand picks the firm through InitialLicenseRetrieval. Other brands ask
			// for firm ID and zip in a form, and Cancel stops everything.
			if (BrandManager.BrandId == "CS") 
			{
				if (!InitialLicenseRetrieval.ChooseFirmForInitialLicenses(applicationInformation, firmId, firmZip, firmData, zipData, language))
				{
					return; // failed connecting, user alerted to problem
				}
			}
			else
			{
				using (FirmIdZipCodeForm form = new FirmIdZipCodeForm())
				{
					form.FirmId = firmId;
					form.ZipCode = firmZip;
					DialogResult res = form.ShowDialog();
					if (res != DialogResult.OK)
						return;

					// The typed values go into firmData and zipData. The firmId and firmZip
					// arguments stay as they were and are passed separately below.
					firmData.Append(form.FirmId);
					zipData.Append(form.ZipCode);
				}
			}

			
			CSConnectSession connect = new CSConnectSession (applicationInformation);
			// Versions are read before any update is applied, so the request reflects what is
			// installed now.
			if (!InitialLicenseRetrieval.GetInitialLicenses(applicationInformation, firmId, firmZip, firmData.ToString(), zipData.ToString(), connect.GetProductCodeVersions(productCodes), language))
			{
				return; // couldn't download them for some reason
			}

			// Assume patches exist and download them.
			if (connect.ThereAreUnappliedUpdates(productCodes))
			{
				// This starts the external updater without asking, unlike
				// CSConnectSession.RunConnect, which asks first.
				connect.ApplyUpdates (language);	//Only works if there were updates in the archives
			}			
		}

		public static bool GetPatchUpdates(IApplicationInformation applicationInformation, string[] productCodes)
		{
			CSConnectSession connect = new CSConnectSession (applicationInformation);
			return connect.GetUnAppliedPatchUpdates(productCodes);
		}

		public static bool UnAppliedUpdates(IApplicationInformation applicationInformation)
		{
			CSConnectSession connect = new CSConnectSession(applicationInformation);
			// A new session always starts this flag as false, so this getter returns false every
			// time here.
			return connect.UnappliedUpdates;
		}

		public static bool GetUnAppliedLicenseUpdates(IApplicationInformation applicationInformation, string[] productCodes)
		{
			CSConnectSession connect = new CSConnectSession (applicationInformation);
			return connect.GetUnAppliedLicenseUpdates(productCodes);
		}

		public static string Language
		{
			get
			{
				// he-IL is mapped to "fr" on purpose. ApplyUpdates then picks "fr-ca" for any code
				// that starts with "fr".
				return (Formatter.CurrentUICulture.Name == "he-IL") ? "fr": 
					Formatter.CurrentUICulture.TwoLetterISOLanguageName;
			}
		}

		private Connect()
		{
		}
	}

	/// <summary>
	/// Sequential layout with Auto charset fixes field order and string marshalling, so reordering
	/// or retyping fields changes the native layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal struct ApplicationInformationStructure
	{
		internal int connectWorld;
		internal string applicationBaseDirectory;
		internal string applicationSysDirectory;
		internal string licenseDirectory;
		internal string licenseExtension;
		public static ApplicationInformationStructure Convert(IApplicationInformation applicationInfo)
		{
			ApplicationInformationStructure applicationInformation = new ApplicationInformationStructure();
			applicationInformation.connectWorld = applicationInfo.ConnectWorld;
			applicationInformation.applicationBaseDirectory = applicationInfo.ApplicationBaseDirectory;
			// The sys directory field takes ApplicationModificationDirectory.
			applicationInformation.applicationSysDirectory = applicationInfo.ApplicationModificationDirectory;
			applicationInformation.licenseDirectory = applicationInfo.LicenseDirectory;
			applicationInformation.licenseExtension = applicationInfo.LicenseExtension;
			return applicationInformation;
		}
	}
}
