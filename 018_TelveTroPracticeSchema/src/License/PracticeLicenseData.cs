/*
 * Exposes licensing state for the Practice product family, reading the per-product licenses that
 * the base class keeps in _loadedLicenses, keyed by product code. Each product gets enabled,
 * trial, expired and expiring flags plus display strings, mostly thin wrappers that pass a product
 * code to a base or private helper. Allowance counts come from the Practice license or from trial
 * status; the three read from the Practice license are computed on first read and then cached.
 * Members that index _loadedLicenses without testing ContainsKey require that product's license to
 * be loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using TelveTro.Common.License;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.License
	{
	public class PracticeLicenseData : CommonLicenseData
		{
		/// <summary>
		/// Lazy caches for UsersAllowed, ClientsAllowed and StaffAllowed, where null means not yet
		/// computed; nothing in this class resets them, so each value is fixed at its first read.
		/// </summary>
		private int? _usersAllowed;
		private int? _clientsAllowed;
		private int? _staffAllowed;

		public PracticeLicenseData(IEnumerable<ProductInformation> supportedProducts)
			: base(supportedProducts, null)
			{
			}

		/// <summary>
		/// Static factory that returns the new instance typed as CommonLicenseData, for callers
		/// that work with the base type.
		/// </summary>
		public static CommonLicenseData CreateCommonLicenseData(IEnumerable<ProductInformation> supportedProducts)
			{
			return new PracticeLicenseData(supportedProducts);
			}
		 
		public const string LicenseFileExtension = "DAT";

		/// <summary>
		/// Allowances returned by ProjectsAllowed, InteractionsAllowed, ScheduleItemsAllowed and
		/// ScheduleEntriesAllowed while the matching product is in trial; outside a trial those
		/// properties return 0.
		/// </summary>
		public const int ProjectDefault = 50;
		public const int InteractionDefault = 200;
		public const int ScheduleItemDefault = 50;
		public const int ScheduleEntryDefault = 1000;
		public const int ClientManagementTrialContactSyncMaxContacts = 100;

		public static byte[] RetrieveTrialLicense(string productCode)
			{
			if (productCode == "ONPRC")
				{
				//DraleRen is always in Perpetual Free mode and will never have a trial license
				return null;
				}

			// The resource name is plain concatenation, so product code XYZ looks up
			// TrialLicenses.XYZNAME.DAT in this assembly's embedded resources.
			string trialLicenseResourceName = "TrialLicenses." + productCode + "NAME.DAT";
			return ResourceLoader.LoadBinaryEmbeddedResource(typeof(PracticeLicenseData).Assembly, trialLicenseResourceName);			
			}

		public static string SelectPrimaryProductCode(Dictionary<string, ZenlelixLicense> anchorProducts)
			{
			// Practice is always the primary product regardless of what other products have licenses.
			return PracticeProductInformation.PracticeProductCode;
			}

		/// <summary>
		/// Enabled only means a license for the code is present in _loadedLicenses; trial, expired
		/// and expiring state are checked separately by the properties below.
		/// </summary>
		public bool IsPracticeEnabled
			{
			get { return _loadedLicenses.ContainsKey(PracticeProductInformation.PracticeProductCode); }
			}

		public bool IsProjectManagementEnabled
			{
			get { return _loadedLicenses.ContainsKey(PracticeProductInformation.ProjectManagementProductCode); }
			}

		public bool IsClientManagementEnabled
			{
			get { return _loadedLicenses.ContainsKey(PracticeProductInformation.ClientManagementProductCode); }
			}

		public bool IsStaffManagementEnabled
			{
			get { return _loadedLicenses.ContainsKey(PracticeProductInformation.StaffManagementProductCode); }
			}

		public bool IsDraleRenEnabled
			{
			get { return _loadedLicenses.ContainsKey(PracticeProductInformation.DraleRenProductCode); }
			}

		public bool IsPracticeTrial
			{
			get { return IsProductTrial(PracticeProductInformation.PracticeProductCode); }
			}

		public bool IsProjectManagementTrial
			{
			get { return IsProductTrial(PracticeProductInformation.ProjectManagementProductCode); }
			}

		public bool IsClientManagementTrial
			{
			get { return IsProductTrial(PracticeProductInformation.ClientManagementProductCode); }
			}

		public bool IsStaffManagementTrial
			{
			get { return IsProductTrial(PracticeProductInformation.StaffManagementProductCode); }
			}

		/// <summary>
		/// Static and constant, so DraleRenTypeString can never return the Trial text.
		/// </summary>
		public static bool IsDraleRenTrial
			{
			//DraleRen is not currently in a trial, however this may change in the future.
			get { return false; }
			}

		/// <summary>
		/// Indexes the Practice license directly, so IsPracticeEnabled must be true before reading
		/// this.
		/// </summary>
		public bool IsPracticePortal
			{
			get { return IsProductPortal(_loadedLicenses[PracticeProductInformation.PracticeProductCode]); }
			}

		public bool IsPracticeExpired
			{
			get { return IsExpired(PracticeProductInformation.PracticeProductCode); }
			}

		public bool IsProjectManagementExpired
			{
			get { return IsExpired(PracticeProductInformation.ProjectManagementProductCode); }
			}

		public bool IsClientManagementExpired
			{
			get { return IsExpired(PracticeProductInformation.ClientManagementProductCode); }
			}

		public bool IsStaffManagementExpired
			{
			get { return IsExpired(PracticeProductInformation.StaffManagementProductCode); }
			}

		public bool IsPracticeExpiring
			{
			get { return IsExpiring(PracticeProductInformation.PracticeProductCode); }
			}

		public bool IsProjectManagementExpiring
			{
			get { return IsExpiring(PracticeProductInformation.ProjectManagementProductCode); }
			}

		public bool IsClientManagementExpiring
			{
			get { return IsExpiring(PracticeProductInformation.ClientManagementProductCode); }
			}

		public bool IsStaffManagementExpiring
			{
			get { return IsExpiring(PracticeProductInformation.StaffManagementProductCode); }
			}

		public bool IsDraleRenExpiring
			{
			get { return IsExpiring(PracticeProductInformation.DraleRenProductCode); }
			}

		/// <summary>
		/// Returns the expiration date in the provider's short date pattern ("d"), or an empty
		/// string when the product is not expiring; the early return means ExpirationDate is never
		/// read for a non-expiring license.
		/// </summary>
		public string PracticeExpiresString(IFormatProvider formatProvider)
			{
			if (!IsPracticeExpiring)
				{
				return string.Empty;
				}

			return _loadedLicenses[PracticeProductInformation.PracticeProductCode].ExpirationDate.ToString("d", formatProvider);
			}

		public string ProjectManagementExpiresString(IFormatProvider formatProvider)
			{
			if (!IsProjectManagementExpiring)
				{
				return string.Empty;
				}

			return _loadedLicenses[PracticeProductInformation.ProjectManagementProductCode].ExpirationDate.ToString("d", formatProvider);
			}

		public string ClientManagementExpiresString(IFormatProvider formatProvider)
			{
			if (!IsClientManagementExpiring)
				{
				return string.Empty;
				}

			return _loadedLicenses[PracticeProductInformation.ClientManagementProductCode].ExpirationDate.ToString("d", formatProvider);
			}

		public string StaffManagementExpiresString(IFormatProvider formatProvider)
			{
			if (!IsStaffManagementExpiring)
				{
				return string.Empty;
				}

			return _loadedLicenses[PracticeProductInformation.StaffManagementProductCode].ExpirationDate.ToString("d", formatProvider);
			}

		public string DraleRenExpiresString(IFormatProvider formatProvider)
			{
			if (!IsDraleRenExpiring)
				{
				return string.Empty;
				}

			return _loadedLicenses[PracticeProductInformation.DraleRenProductCode].ExpirationDate.ToString("d", formatProvider);
			}

		/// <summary>
		/// Builds a literal v2 prefix, the major number zero-padded to three digits, a dot and the
		/// minor number: Major 5, Minor 1 gives v2005.1, and Major 12, Minor 3 gives v2012.3.
		/// Invariant culture keeps the output the same in every locale. The license for the code
		/// must be loaded.
		/// </summary>
		private string GetPaidVersionLegacyString(string productCode)
			{
			Version legacyVersion = _loadedLicenses[productCode].PaidVersionLegacy;
			return String.Format(CultureInfo.InvariantCulture, "v2{0:D3}.{1}", legacyVersion.Major, legacyVersion.Minor);
			}

		public string PracticePaidVersionLegacyString
			{
			get { return GetPaidVersionLegacyString(PracticeProductInformation.PracticeProductCode); }
			}

		public string ProjectManagementPaidVersionLegacyString
			{
			get { return GetPaidVersionLegacyString(PracticeProductInformation.ProjectManagementProductCode); }
			}

		public string ClientManagementPaidVersionLegacyString
			{
			get { return GetPaidVersionLegacyString(PracticeProductInformation.ClientManagementProductCode); }
			}

		public string StaffManagementPaidVersionLegacyString
			{
			get { return GetPaidVersionLegacyString(PracticeProductInformation.StaffManagementProductCode); }
			}

		public string DraleRenPaidVersionLegacyString
			{
			get { return GetPaidVersionLegacyString(PracticeProductInformation.DraleRenProductCode); }
			}

		public string PracticeStaffAllowedString
			{
			get { return GetUnitString(PracticeProductInformation.PracticeProductCode); }
			}

		/// <summary>
		/// Overrides the base value using only the Practice license, which must be loaded.
		/// </summary>
		public override int UsersAllowed
			{
			get
				{
				if (_usersAllowed == null)
					{
					ZenlelixLicense license = _loadedLicenses[PracticeProductInformation.PracticeProductCode];
					// Only a non-demo, non-terminal-server license with exactly one seat yields 1;
					// for example, Seats 1 gives 1, and Seats 5 or any demo license gives 0.
					if (license.Demo || license.TerminalServer || license.Seats != 1)
						{
						_usersAllowed = 0;
						}
					else
						{
						_usersAllowed = 1;
						}
					}
				return _usersAllowed.Value;
				}
			}

		public int ClientsAllowed
			{
			get
				{
				if (_clientsAllowed == null)
					{
					ZenlelixLicense license = _loadedLicenses[PracticeProductInformation.PracticeProductCode];
					// Demo licenses allow 25 clients; every other license yields 0.
					_clientsAllowed = license.Demo ? 25 : 0;
					}
				return _clientsAllowed.Value;
				}
			}

		public int StaffAllowed
			{
			get
				{
				if (_staffAllowed == null)
					{
					ZenlelixLicense license = _loadedLicenses[PracticeProductInformation.PracticeProductCode];
					// A demo license is fixed at 5 staff whatever its Units value; otherwise Units
					// is used as is.
					_staffAllowed = license.Demo ? 5 : license.Units;
					}
				return _staffAllowed.Value;
				}
			}

		public int ProjectsAllowed
			{
			get { return IsProjectManagementTrial ? ProjectDefault : 0; }
			}

		public int InteractionsAllowed
			{
			get { return IsClientManagementTrial ? InteractionDefault : 0; }
			}

		public int ScheduleItemsAllowed
			{
			get { return IsStaffManagementTrial ? ScheduleItemDefault : 0; }
			}

		/// <summary>
		/// Both schedule allowances depend on the Staff Management trial, giving 50 items and 1000
		/// entries during a trial.
		/// </summary>
		public int ScheduleEntriesAllowed
			{
			get { return IsStaffManagementTrial ? ScheduleEntryDefault : 0; }
			}

		public string PracticeNetworkingString
			{
			get
				{
				var language = LanguageGetter();
				// Unlike most Practice members, this tests ContainsKey first and falls back to the
				// single-user networking text when no Practice license is loaded.
				return _loadedLicenses.ContainsKey(PracticeProductInformation.PracticeProductCode) ? GetNetworkingString(_loadedLicenses[PracticeProductInformation.PracticeProductCode], language) : LicenseStrings.CommonLicenseData_NetworkingSingleUser(language);
				}
			}

		public string PracticeTypeString
			{
			get
				{
				var language = LanguageGetter();

				// Trial is tested before expiring, so a trial license is reported as Trial even if
				// it also expires. Only a non-trial expiring license is Renewable, and everything
				// else is Perpetual. The other type-string properties keep the same order.
				if (IsPracticeTrial)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeTrial(language);
					}

				if (IsPracticeExpiring)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeRenewable(language);
					}

				return LicenseStrings.CommonLicenseData_LicenseTypePerpetual(language);
				}
			}

		public string ProjectManagementTypeString
			{
			get
				{
				var language = LanguageGetter();

				if (IsProjectManagementTrial)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeTrial(language);
					}

				if (IsProjectManagementExpiring)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeRenewable(language);
					}

				return LicenseStrings.CommonLicenseData_LicenseTypePerpetual(language);
				}
			}

		public string ClientManagementTypeString
			{
			get
				{
				var language = LanguageGetter();

				if (IsClientManagementTrial)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeTrial(language);
					}

				if (IsClientManagementExpiring)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeRenewable(language);
					}

				return LicenseStrings.CommonLicenseData_LicenseTypePerpetual(language);
				}
			}

		public string StaffManagementTypeString
			{
			get
				{
				var language = LanguageGetter();

				if (IsStaffManagementTrial)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeTrial(language);
					}

				if (IsStaffManagementExpiring)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeRenewable(language);
					}

				return LicenseStrings.CommonLicenseData_LicenseTypePerpetual(language);
				}
			}

		public string DraleRenTypeString
			{
			get
				{
				var language = LanguageGetter();

				if (IsDraleRenTrial)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeTrial(language);
					}

				if (IsDraleRenExpiring)
					{
					return LicenseStrings.CommonLicenseData_LicenseTypeRenewable(language);
					}

				return LicenseStrings.CommonLicenseData_LicenseTypePerpetual(language);
				}
			}
		}
	}
