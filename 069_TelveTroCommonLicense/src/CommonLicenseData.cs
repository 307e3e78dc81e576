/*
 * Keeps one ZenlelixLicense per product code, stored under the upper-cased code, and accepts a
 * license only for a product in the supported-product dictionary built at construction. The firm
 * and licensee properties read the license stored under FirmInfoProductCode, which must be set
 * first or they throw. With no license stored there, they fall back to firm id 999, empty strings
 * or localized trial text. Most per-product queries upper-case the code before looking it up. The
 * expiry check for undated licenses compares against a static PaidVersion shared by every
 * instance, and localized text uses the culture returned by LanguageGetter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace TelveTro.Common.License
{
    public class CommonLicenseData
    {
        /// <summary>
        /// Invoked on each localized read, so a culture change shows on the next access; the
        /// constructor substitutes en-US when none is given.
        /// </summary>
        public Func<CultureInfo> LanguageGetter { get; internal set; }

        /// <summary>
        /// This is a reference to the product that still has the name used by FirmInfo.GetLicenseType. 
        /// </summary>
        string _firmInfoProductCode = null;
        /// <summary>
        /// Chooses which stored license feeds the firm and licensee properties. The getter throws
        /// until a value is set, and the setter takes 2 to 8 characters, so a 9-character code
        /// throws ArgumentException. The value is used as given, while AddLicense stores keys
        /// upper-cased, so it must be upper case to find a license.
        /// </summary>
        public string FirmInfoProductCode
        {
            get
            {
                if (_firmInfoProductCode == null)
                {
                    throw new InvalidOperationException("FirmInfoProductCode was accessed before it was set.");
                }

                return _firmInfoProductCode;
            }

            set
            {
                const int minProductCodeLength = 2;
                const int maxProductCodeLength = 8;

                if (value.Length < minProductCodeLength || value.Length > maxProductCodeLength)
                {
                    throw new ArgumentException("'" + value + "' has " + value.Length + " characters; there must be between " +
                            minProductCodeLength + " to " + maxProductCodeLength + ".");
                }

                _firmInfoProductCode = value;
            }
        }

        /// <summary>
        /// A null or empty product list is refused before the supported-product dictionary that
        /// AddLicense checks against is built.
        /// </summary>
        public CommonLicenseData(IEnumerable<ProductInformation> supportedProducts, Func<CultureInfo> languageGetter = null)
        {
            if (supportedProducts == null)
            {
                throw new ArgumentNullException("supportedProducts");
            }
            if (!supportedProducts.Any())
            {
                throw new ArgumentException("A list of products is required.", "supportedProducts");
            }
            _supportedProducts = ProductInformation.CreateDictionary(supportedProducts);
            _loadedProducts = new Dictionary<string, ProductInformation>();
            LanguageGetter = languageGetter ?? (() => CultureInfo.GetCultureInfo("en-US"));
        }

        // 999 = Demo Firm.
        public int FirmId
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? 999 : _loadedLicenses[FirmInfoProductCode].FirmId); }
        }

        // Name
        public string FirmName
        {
            // The stored name is compared, under en-US rules, with the trial text rendered in
            // en-US. A name equal to it, or no license at all, yields the trial text in the
            // LanguageGetter culture instead, so only real firm names pass through.
            get
            {
                if (_loadedLicenses.ContainsKey(FirmInfoProductCode))
                {
                    CultureInfo language = new CultureInfo("en-US");
                    string name = _loadedLicenses[FirmInfoProductCode].FirmName;
                    if (language.CompareInfo.Compare(name, LicenseStrings.CommonLicenseData_FirmNameTrialSystem(language)) != 0)
                    {
                        return name;
                    }
                }
                return LicenseStrings.CommonLicenseData_FirmNameTrialSystem(LanguageGetter());
            }
        }

        // Address
        public string FirmAddress
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].FirmAddress); }
        }

        // CityZipLine
        public string FirmCityAddressLine
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].FirmCityAddressLine); }
        }

        public string FirmCity
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].City); }
        }

        public string FirmState
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].State); }
        }

        // ZipCode
        public string FirmZipCode
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].ZipCode); }
        }

        //PhoneNumber
        public string FirmPhoneNumber
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].PhoneNumber); }
        }

        // ZipCodeExtension
        public string FirmZipCodeExtension
        {
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? string.Empty : _loadedLicenses[FirmInfoProductCode].ZipCodeExtension); }
        }


        // ClientName
        public string LicenseeName
        {
            // With no license under FirmInfoProductCode, the trial license-type text stands in for
            // the licensee.
            get { return (!_loadedLicenses.ContainsKey(FirmInfoProductCode) ? LicenseStrings.CommonLicenseData_LicenseTypeTrial(LanguageGetter()) : _loadedLicenses[FirmInfoProductCode].LicenseeName); }
        }

        /// <summary>
        /// Keyed by upper-cased product code; being a field, it can also be filled by derived or
        /// same-assembly code without AddLicense's checks.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal Dictionary<string, ZenlelixLicense> _loadedLicenses = new Dictionary<string, ZenlelixLicense>();

        /// <summary>
        /// Holds the ProductInformation for each code added to _loadedLicenses, keyed the same way.
        /// </summary>
        private readonly Dictionary<string, ProductInformation> _loadedProducts;
        /// <summary>
        /// Upper-cases the code, then refuses a second license for that code or a code absent from
        /// SupportedProducts. Only after both checks are the license and its product stored, so the
        /// two dictionaries gain entries together.
        /// </summary>
        public void AddLicense(string productCode, ZenlelixLicense license)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            if (_loadedLicenses.ContainsKey(productCode))
            {
                throw new InvalidOperationException("Already added a license for " + productCode);
            }

            ProductInformation product;
            SupportedProducts.TryGetValue(productCode, out product);
            if (product == null)
            {
                throw new InvalidOperationException("Product '" + productCode + "' is not in the list of supported products.");
            }
            _loadedLicenses.Add(productCode, license);
            _loadedProducts[productCode] = product;
        }
        /// <summary>
        /// Returns null when nothing is stored for the code.
        /// </summary>
        public ZenlelixLicense GetLicense(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            ZenlelixLicense result;
            _loadedLicenses.TryGetValue(productCode, out result);
            return result;
        }

        /// <summary>
        /// The terminal-server flag wins over the seat count. Exactly one seat gives single-user
        /// text, and any other count, 0 included, gives local-area text.
        /// </summary>
        public static string GetNetworkingString(ZenlelixLicense license, CultureInfo language)
        {
            if (license.TerminalServer)
            {
                return LicenseStrings.CommonLicenseData_NetworkingServerBased(language);
            }

            if (license.Seats == 1)
            {
                return LicenseStrings.CommonLicenseData_NetworkingSingleUser(language);
            }

            return LicenseStrings.CommonLicenseData_NetworkingLocalArea(language);
        }

        /// <summary>
        /// Precondition: a license must be stored under FirmInfoProductCode, because GetLicense
        /// returns null for a missing code.
        /// </summary>
        public virtual int UsersAllowed
        {
            get
            {
                return GetLicense(FirmInfoProductCode).Units;
            }
        }

        /// <summary>
        /// For a missing code it returns false with empty strings and the default date; otherwise
        /// all four outputs come from the stored license and LanguageGetter.
        /// </summary>
        public bool GetAboutInformation(string productCode, out string licenseType, out DateTime expirationDate, out string licenseScope, out string units)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            if (!_loadedLicenses.ContainsKey(productCode))
            {
                licenseType = string.Empty;
                expirationDate = default(DateTime);
                licenseScope = string.Empty;
                units = string.Empty;
                return false;
            }
            else
            {
                licenseType = LicenseTypeString(productCode);
                expirationDate = _loadedLicenses[productCode].ExpirationDate;
                licenseScope = GetNetworkingString(_loadedLicenses[productCode], LanguageGetter());
                units = GetUnitString(productCode);
                return true;
            }
        }

        public string GetUnitString(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            // A missing code falls back to the Limited value. A count equal to Unlimited shows the
            // localized unlimited text, and any other count is formatted as a number in the
            // current culture.
            int unit = (int)CommonLicenseConstants.LicenseType.Limited;
            if (_loadedLicenses.ContainsKey(productCode))
            {
                unit = _loadedLicenses[productCode].Units;
            }
            return (unit == (int)CommonLicenseConstants.LicenseType.Unlimited
                ? LicenseStrings.CommonLicenseData_UnitsUnlimited(LanguageGetter())
                : Formatter.FormatInteger(unit, Formatter.CurrentCulture));
        }

        /// <summary>
        /// Order matters: trial is tested before expiry, so a demo license with a date still reads
        /// as trial. A dated non-demo license is renewable and the rest are perpetual.
        /// </summary>
        private string LicenseTypeString(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            if (!_loadedLicenses.ContainsKey(productCode))
            {
                return string.Empty;

            }
            else if (IsProductTrial(productCode))
            {
                return LicenseStrings.CommonLicenseData_LicenseTypeTrial(LanguageGetter());
            }
            else if (IsExpiring(productCode))
            {
                return LicenseStrings.CommonLicenseData_LicenseTypeRenewable(LanguageGetter());
            }
            return LicenseStrings.CommonLicenseData_LicenseTypePerpetual(LanguageGetter());
        }

        public bool IsProductLoaded(string productCode)
        {
            // Unlike the other lookups, the code is not upper-cased here, so only an upper-case
            // code finds a stored license.
            return _loadedLicenses.ContainsKey(productCode);
        }

        public bool IsProductTrial(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            // A code with no stored license counts as a trial; otherwise the license's Demo flag
            // decides.
            return !_loadedLicenses.ContainsKey(productCode) ||
                    IsProductTrial(_loadedLicenses[productCode]);
        }

        public static bool IsProductTrial(ZenlelixLicense license)
        {
            return license.Demo;
        }

        public static bool IsProductPortal(ZenlelixLicense license)
        {
            return license.Portal;
        }

        public bool IsExpiring(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            return _loadedLicenses.ContainsKey(productCode) && _loadedLicenses[productCode].IsExpiring;
        }

        /// <summary>
        /// A dated license expires by date alone. An undated non-demo license counts as expired
        /// once PaidVersion is set and newer than the version the license covers, compared in the
        /// legacy two-digit form when PaidVersion's major is below 100. For example, PaidVersion
        /// 102.4.0 against a license covering 102.3.1 gives CompareTo &gt; 0, so it is expired.
        /// </summary>
        public bool IsExpired(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            if (_loadedLicenses.ContainsKey(productCode))
            {
                ZenlelixLicense license = _loadedLicenses[productCode];
                if (license.IsExpiring) return license.Expired;
                if (!license.Demo && _paidVersion != null)
                {
                    if (IsPaidVersionLegacy())
                    {
                        return _paidVersion.CompareTo(license.PaidVersionLegacy) > 0;
                    }
                    else
                    {
                        return _paidVersion.CompareTo(license.PaidVersion) > 0;
                    }
                }
            }
            return false;
        }

        public DateTime GetExpirationDate(string productCode)
        {
            productCode = productCode.ToUpper(CultureInfo.InvariantCulture);
            // A missing code reports NoExpirationDate, the same sentinel an undated license
            // returns.
            return _loadedLicenses.ContainsKey(productCode) ? _loadedLicenses[productCode].ExpirationDate : ZenlelixLicense.NoExpirationDate;
        }

        /// <summary>
        /// Static, so one value applies to every instance; while it is null, IsExpired skips the
        /// version comparison.
        /// </summary>
        private static Version _paidVersion;
        //Paid version was not a valid Visual Studio version number prior to 100.0.0.0.
        public static bool IsPaidVersionLegacy()
        {
            // For example, major 99 is legacy and major 100 is not; null is reported as not
            // legacy.
            if (_paidVersion == null) return false;
            if (_paidVersion.Major >= 100) return false;
            return true;
        }

        public static Version PaidVersion
        {
            get
            {
                return _paidVersion;
            }
            set
            {
                _paidVersion = value;
            }
        }

        public ReadOnlyCollection<string> TrialProducts
        {
            get
            {
                // Rebuilt on every read from the keys of demo licenses; the read-only wrapper sits
                // over a new list, so it does not follow later AddLicense calls.
                List<string> trialProducts = new List<string>();
                foreach (KeyValuePair<string, ZenlelixLicense> license in _loadedLicenses)
                {
                    if (license.Value.Demo)
                    {
                        trialProducts.Add(license.Key);
                    }
                }
                return new ReadOnlyCollection<string>(trialProducts);
            }
        }

        public Dictionary<string, ProductInformation> LoadedProducts
        {
            get
            {
                // Returns the live dictionary, so changes made by callers affect this instance;
                // SupportedProducts below does the same.
                return _loadedProducts;
            }
        }

        private readonly Dictionary<string, ProductInformation> _supportedProducts;

        public Dictionary<string, ProductInformation> SupportedProducts
        {
            get
            {
                return _supportedProducts;
            }
        }
    }
}
