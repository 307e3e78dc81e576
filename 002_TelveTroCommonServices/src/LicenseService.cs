/*
 * Loads per-product license files from a folder, validates them, and groups them by firm id so
 * callers can switch firms and fetch the current firm's license data. The constructor checks its
 * arguments and seeds a demo entry under DemoFirmId before it calls RetrieveLicenses. That method
 * reads the primary products first, lets the selector pick the product that supplies firm
 * information, writes trial licenses when no valid one exists, and then files each product's
 * license under a firm id. AssignFirmInfoProductCodeToLicenses must run after that, because the
 * selector's choice is only known then. Problems are reported through the optional
 * DisplayLicenseErrorMessageDelegate and, where fatal, by a LicensingException.
 */
namespace TelveTro.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    using TelveTro.Common.License;
    using TelveTro.Common.Log;

    using Microsoft.Practices.CompositeUI;

    /// <summary>
    /// This implementation of <see cref="ILicenseService"/> does not contain the EnsureValidLicenses
    /// functionality.
    /// </summary>
    [Service(typeof(ILicenseService))]
    public class LicenseService : ILicenseService
    {
        /// <summary>
        /// Builds an empty per-firm license container from the supported products; it is called for
        /// the demo firm in the constructor and again for each new firm id met in RetrieveLicenses.
        /// </summary>
        public delegate CommonLicenseData LicenseDataCreator(IEnumerable<ProductInformation> supportedProductInformation);

        /// <summary>
        /// Receives primary licenses keyed by product code (the manual ones if any exist, otherwise
        /// the demo ones, possibly none) and returns the product code whose license supplies firm
        /// information.
        /// </summary>
        public delegate string PrimaryProductCodeSelector(Dictionary<string, ZenlelixLicense> anchorProducts);

        /// <summary>
        /// Returns the raw bytes of a trial license for a product, or null when there is none;
        /// without this delegate CreateTrialLicense throws.
        /// </summary>
        public delegate byte[] TrialLicenseRetriever(string productCode);

        /// <summary>
        /// Shared across the process; LicenseInitialization sets it after construction and checks
        /// it to avoid building a second service.
        /// </summary>
        private static ILicenseService _currentLicenseService;

        private readonly string _licenseFilePath;
        private readonly string _licenseFileExtension;
        private readonly LicenseDataCreator _licenseDataCreator;
        private readonly PrimaryProductCodeSelector _primaryProductCodeSelector;
        private readonly TrialLicenseRetriever _trialLicenseRetriever;
        private readonly IEnumerable<ProductInformation> _supportedProducts;
        private readonly Func<CultureInfo> _languageGetter;

        private readonly Func<CultureInfo> _formatProviderGetter;

        /// <summary>
        /// Filled in the constructor with each supported product flagged primary; RetrieveLicenses
        /// uses the first entry's name in its invalid-license message.
        /// </summary>
        private readonly IList<ProductInformation> _primaryProducts = new List<ProductInformation>();

        /// <summary>
        /// Keyed by firm id. After construction it holds DemoFirmId plus one entry per distinct
        /// non-demo firm id found in the license files, and entries are never removed.
        /// </summary>
        private readonly Dictionary<int, CommonLicenseData> _licenses = new Dictionary<int, CommonLicenseData>();

        /// <summary>
        /// RetrieveLicenses sets this from the selector, and AssignFirmInfoProductCodeToLicenses
        /// then checks it and copies it onto each license data entry.
        /// </summary>
        private string _firmInfoProductCode;
        /// <summary>
        /// Starts as DemoFirmId and is replaced by the firm id of the selected manual license when
        /// one exists.
        /// </summary>
        private int _firmId = DemoFirmId;
        /// <summary>
        /// An explicit override; while it is empty, FirmName falls back to the current firm's
        /// license data.
        /// </summary>
        private string _firmName = string.Empty;

        /// <summary>
        /// The magic cut off number for displaying the expiring license dialog
        /// </summary>
        private const int DaysToExpirationWarning = 10;

        public static ILicenseService CurrentLicenseService
        {
            get
            {
                return _currentLicenseService;
            }

            set
            {
                _currentLicenseService = value;
            }
        }

        /// <summary>
        /// Gets the demo firm id.
        /// </summary>
        /// <value>The demo firm ID.</value>
        public static int DemoFirmId
        {
            get { return 999; }
        }

        public string LicenseFilePath
        {
            get { return _licenseFilePath; }
        }

        /// <summary>
        /// All argument checks run before any field is set or file is read. trialLicenseRetriever,
        /// displayLicenseErrorMessage and both culture getters may be null.
        /// </summary>
        public LicenseService(
            string filePath, 
            string licenseFileExtension, 
            IEnumerable<ProductInformation> supportedProducts, 
            LicenseDataCreator licenseDataCreator,
            PrimaryProductCodeSelector productCodeSelector,
            TrialLicenseRetriever trialLicenseRetriever,
            DisplayLicenseErrorMessageDelegate displayLicenseErrorMessage,
            Func<CultureInfo> languageGetter = null, 
            Func<CultureInfo> formatProviderGetter = null)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (licenseFileExtension == null)
            {
                throw new ArgumentNullException("licenseFileExtension");
            }

            if (!Directory.Exists(filePath))
            {
                throw new ArgumentException("License file path does not exist: '" + filePath + "'");
            }

            if (supportedProducts == null)
            {
                throw new ArgumentNullException("supportedProducts");
            }

            if (licenseDataCreator == null)
            {
                throw new ArgumentNullException("licenseDataCreator");
            }

            if (productCodeSelector == null)
            {
                throw new ArgumentNullException("productCodeSelector");
            }

            // Key internal data
            _licenseFilePath = filePath;
            _licenseFileExtension = licenseFileExtension;
            _licenseDataCreator = licenseDataCreator;
            _primaryProductCodeSelector = productCodeSelector;
            _supportedProducts = supportedProducts;
            _trialLicenseRetriever = trialLicenseRetriever;
            DisplayLicenseErrorMessage = displayLicenseErrorMessage;
            // The defaults read the current UI culture and the current culture on each call, not
            // once at construction.
            _languageGetter = languageGetter ?? (() => BrandManager.GetSupportedLanguage(CultureInfo.CurrentUICulture.Name, CultureInfo.CurrentUICulture.Name));
            _formatProviderGetter = formatProviderGetter ?? (() => CultureInfo.CurrentCulture);

            int totalCodesCount = 0;

            // Ensure supportedProducts has at least one product
            foreach (ProductInformation entry in supportedProducts)
            {
                // This only counts the items so that an empty sequence can be rejected; checked
                // makes the count throw OverflowException instead of wrapping.
                totalCodesCount = checked(totalCodesCount + 1);
            }

            if (totalCodesCount == 0)
            {
                throw new ArgumentException("A list of products is required.", "supportedProducts");
            }

            // Assign primary product code list
            var supportedPrimaryProductCodes = new List<string>();
            foreach (ProductInformation supportedProduct in supportedProducts)
            {
                if (supportedProduct.IsPrimaryProduct)
                {
                    // ensure supported product uses valid code.
                    supportedPrimaryProductCodes.Add(supportedProduct.ProductCode);

                    _primaryProducts.Add(supportedProduct);
                }
            }

            // Ensure there is at least one primary product code
            if (supportedPrimaryProductCodes.Count == 0)
            {
                throw new ArgumentException("There must be at least one product designated as 'primary'", "supportedProducts");
            }

            // The demo entry is added before any file is read, so GetLicense and the FirmId setter
            // work for DemoFirmId even when no license file exists.
            CommonLicenseData demoLicenseData = licenseDataCreator(_supportedProducts);
            _licenses.Add(DemoFirmId, demoLicenseData);

            // load all licenses
            RetrieveLicenses();

            // Must follow RetrieveLicenses, which is where _firmInfoProductCode gets its value.
            AssignFirmInfoProductCodeToLicenses();
        }

        public Func<CultureInfo> LanguageGetter
        {
            get
            {
                return _languageGetter;
            }
        }

        public Func<CultureInfo> FormatProviderGetter
        {
            get
            {
                return _formatProviderGetter;
            }
        }

        private void AssignFirmInfoProductCodeToLicenses()
        {
            if (string.IsNullOrEmpty(_firmInfoProductCode))
            {
                throw new InvalidOperationException("_firmInfoProductCode isn't assigned yet");
            }

            bool found = false;
            // This match is case-sensitive, unlike SupportedProductCode: a selector returning
            // "abc" when the list holds "ABC" fails here.
            foreach (ProductInformation product in SupportedProducts)
            {
                if (product.ProductCode == _firmInfoProductCode)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new InvalidOperationException("Product '" + _firmInfoProductCode + "' is not in the list of supported products.");
            }

            foreach (CommonLicenseData licenseData in _licenses.Values)
            {
                licenseData.FirmInfoProductCode = _firmInfoProductCode;
            }
        }

        /// <summary>
        /// Gets the firm ids.
        /// </summary>
        /// <value>The firm ids.</value>
        public int[] GetFirmIds()
        {
            // The ids come in the dictionary's enumeration order, which is not sorted.
            var ids = new int[this._licenses.Count];
            this._licenses.Keys.CopyTo(ids, 0);

            return ids;
        }

        public int FirmId
        {
            get
            {
                return _firmId;
            }

            set
            {
                // Only ids that already have license data are accepted, so GetLicense cannot fail
                // for an id set here.
                if (!_licenses.ContainsKey(value))
                {
                    throw new KeyNotFoundException("FirmId of " + value.ToString() + " not found!");
                }

                _firmId = value;
            }
        }

        public string FirmName
        {
            get
            {
                // A non-empty name set through the setter takes precedence over the name in the
                // license data.
                if (!string.IsNullOrEmpty(_firmName))
                {
                    return _firmName;
                }

                if (!_licenses.ContainsKey(_firmId))
                {
                    return string.Empty;
                }

                return _licenses[_firmId].FirmName;
            }

            set
            {
                _firmName = value;
            }
        }

        public CommonLicenseData GetLicense()
        {
            // Throws KeyNotFoundException if _firmId has no entry.
            return _licenses[_firmId];
        }

        public IEnumerable<ProductInformation> SupportedProducts
        {
            get { return _supportedProducts; }
        }

        /// <summary>
        /// Uses an exact, case-sensitive match and returns the first hit, or null when nothing
        /// matches.
        /// </summary>
        public ProductInformation GetProductInformation(string productCode)
        {
            ProductInformation firstProduct = null;

            foreach (ProductInformation product in _supportedProducts)
            {
                if (product.ProductCode == productCode)
                {
                    firstProduct = product;

                    break;
                }
            }

            return firstProduct;
        }

        /// <summary>
        /// Throws when no retriever was supplied, even before the code is checked; a null result
        /// from the retriever is only logged, and nothing is written.
        /// </summary>
        public void CreateTrialLicense(string productCode)
        {
            if (_trialLicenseRetriever == null)
            {
                throw new InvalidOperationException("Unable to create a trial license because no TrialLicenseRetriever was supplied to the constructor.");
            }

            // Throws ArgumentException for a code that is not in the supported list, compared
            // ignoring case.
            SupportedProductCode(productCode);

            byte[] licenseData = _trialLicenseRetriever(productCode);
            if (licenseData != null)
            {
                Write(productCode, licenseData);
            }
            else
            {
                // This shouldn't happen since we won't instantiate CommonLicenseData unless the data exists.
                Logger.Info("Could not find trial license for " + productCode);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [license exists] based on validation.
        /// </summary>
        /// <param name="productCode">The product code.</param>
        /// <returns>
        /// 	<c>true</c> if [license exists] [the specified product code]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool DoesLicenseExist(string productCode)
        {
            SupportedProductCode(productCode);
            // Only checks that the file is there; its contents are not parsed or validated.
            return File.Exists(Path.Combine(LicenseFilePath, LicenseFileName(productCode)));
        }

        /// <summary>
        /// Null data returns silently after the code check. Any failure inside the try is turned
        /// into a localized message through DisplayErrorMessage and logged as a warning instead of
        /// propagating.
        /// </summary>
        public void Write(string productCode, byte[] licenseData)
        {
            SupportedProductCode(productCode);
            if (licenseData == null)
            {
                return;
            }
            
            string fullLicenseFileName = FullLicenseFileName(productCode);
            if (!string.IsNullOrEmpty(fullLicenseFileName))
            {
                try
                {
                    if (!Directory.Exists(Path.GetDirectoryName(fullLicenseFileName)))
                    {
                        Logger.Info("Licenses directory did not exist. Attempting creation.");
                        Directory.CreateDirectory(Path.GetDirectoryName(fullLicenseFileName));
                        Logger.Info("Licenses directory created.");
                    }
                    
                    // OpenOrCreate keeps an existing file's bytes, so SetLength below is what
                    // trims them: writing 120 bytes over an old 200-byte file would otherwise
                    // leave 200 bytes.
                    var fs = new FileStream(fullLicenseFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                    fs.Write(licenseData, 0, licenseData.Length);
                    fs.SetLength(licenseData.Length);
                    fs.Close();
                }
                catch (Exception ex)
                {
                    // The localized format gets the product name and the exception message as its
                    // two arguments.
                    string error = string.Format(_formatProviderGetter(), LicenseStrings.LicenseService_CouldCreateLicenseFile(_languageGetter()), GetProductName(productCode), ex.Message);

                    DisplayErrorMessage(error);
                    Logger.Warning(ex);
                }
            }
        }

        /// <summary>
        /// Access-denied failures are logged as errors; any other failure is logged only as info
        /// and not rethrown.
        /// </summary>
        public void Delete(string productCode)
        {
            SupportedProductCode(productCode);
            string fullLicenseFileName = FullLicenseFileName(productCode);
            if (!string.IsNullOrEmpty(fullLicenseFileName))
            {
                try
                {
                    File.Delete(fullLicenseFileName);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Logger.Error(ex);
                }
                catch
                {
                    Logger.Info("Error in LicenseService.Delete()");
                } 
            }
        }

        /// <summary>
        /// Gets or sets the displaying of license error messages.
        /// </summary>
        /// <value>The display license error message.</value>
        private DisplayLicenseErrorMessageDelegate DisplayLicenseErrorMessage
        {
            get; 
            set;
        }

        /// <summary>
        /// Returns null when the file is absent or reading fails, and an empty array for a
        /// zero-length file; callers treat null as no license.
        /// </summary>
        private byte[] Read(string productCode)
        {
            SupportedProductCode(productCode);            
            byte[] licenseData = null;

            string fullLicenseFileName = FullLicenseFileName(productCode);
            if (!string.IsNullOrEmpty(fullLicenseFileName))
            {

                if (File.Exists(fullLicenseFileName))
                {
                    try
                    {
                        var fs = new FileStream(fullLicenseFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        // For a file longer than int.MaxValue bytes this cast throws, and the
                        // catch below turns that into a null result.
                        var licenseDataSize = checked((int)fs.Length);

                        licenseData = new byte[licenseDataSize];
                        if (licenseDataSize > 0)
                        {
                            fs.Read(licenseData, 0, licenseDataSize);
                        }

                        fs.Close();
                    }
                    catch (Exception)
                    {
                        Logger.Info("Error in LicenseService.Read()");
                    } 
                }
            }
            return licenseData;
        }

        /// <summary>
        /// Prefers the brand string keyed by the product code in the current language, then the
        /// supported product's name (case-sensitive match), then an empty string.
        /// </summary>
        private string GetProductName(string productCode)
        {
            SupportedProductCode(productCode);
            string name = BrandManager.GetString(productCode, _languageGetter());         
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            
            // Try grabbing it out of the list.
            foreach (ProductInformation product in _supportedProducts)
            {
                if (product.ProductCode == productCode)
                {
                    return product.ProductName;
                }
            }
            
            // Just return a blank.
            return string.Empty; 
        }
        
        /// <summary>
        /// Works in two passes: the first reads only primary products and sorts them into manual
        /// and demo sets for the selector, and the second files each supported product's license
        /// under a firm id in _licenses.
        /// </summary>
        private void RetrieveLicenses()
        {
            var manualLicenses = new Dictionary<string, ZenlelixLicense>();
            var demoLicenses = new Dictionary<string, ZenlelixLicense>();

            foreach (ProductInformation product in _supportedProducts)
            {
                ZenlelixLicense zenlelixLicense = null;
                if (product.IsPrimaryProduct)
                {
                    byte[] licenseData = Read(product.ProductCode);
                    if (licenseData != null)
                    {
                        zenlelixLicense = new ZenlelixLicense(licenseData, product.LicenseKey);
                        // May throw LicensingException on a terminal-server mismatch, which aborts
                        // construction.
                        ValidateMainLicense(zenlelixLicense, product.ProductCode);
                    }

                    if (zenlelixLicense != null)
                    {
                        if (zenlelixLicense.Demo)
                        {
                            demoLicenses[product.ProductCode] = zenlelixLicense;
                        }
                        else
                        {
                            manualLicenses[product.ProductCode] = zenlelixLicense;
                        }
                    }
                }
            }

            // Manual licenses take priority: with one manual and two demo primary licenses, the
            // selector sees only the manual one.
            _firmInfoProductCode = _primaryProductCodeSelector(
                manualLicenses.Count > 0 ? manualLicenses : demoLicenses);

            // determine if license is missing or invalid
            bool validLicenseExists = false;
            // Validity comes only from the selected product; a selected demo license leaves
            // _firmId at DemoFirmId.
            if (manualLicenses.ContainsKey(_firmInfoProductCode))
            {
                validLicenseExists = manualLicenses[_firmInfoProductCode].Valid;                
                _firmId = manualLicenses[_firmInfoProductCode].FirmId;
            }
            else if (demoLicenses.ContainsKey(_firmInfoProductCode))
            {
                validLicenseExists = demoLicenses[_firmInfoProductCode].Valid;
            }

            // For the one product code compared here, a missing or invalid license is not
            // reported. Otherwise, without a trial retriever the message is shown and construction
            // fails; with one, the user is told that the first primary product's license is
            // invalid.
            if (!validLicenseExists && string.Compare(_firmInfoProductCode, "CATE", StringComparison.Ordinal) != 0)
            {
                CultureInfo language = _languageGetter();
                if (_trialLicenseRetriever == null)
                {
                    // Create a custom message string showing which license keys are invalid
                    // and what registry path we were looked in
                    var errorBuilder = new StringBuilder();
                    errorBuilder.AppendLine(LicenseStrings.LicenseService_NoValidLicensesFound(language));
                    errorBuilder.AppendLine();
                    errorBuilder.Append(LicenseStrings.LicenseService_ApplicationCannotContinueWithoutLicenses(language));

                    DisplayErrorMessage(errorBuilder.ToString());

                    throw new LicensingException(errorBuilder.ToString());
                }

                DisplayErrorMessage(
                    string.Format(
                        _formatProviderGetter(),
                        LicenseStrings.LicenseService_InvalidLicene(language),
                        GetProductName(_primaryProducts[0].ProductCode)));
            }

            // Requests a trial for each supported product, not only the selected one, and writes
            // it through Write, which replaces any existing file for that product.
            if (!validLicenseExists)
            {
                CreateTrialLicenses();
            }

            // Process remaining licenses (FirmId data, etc)
            foreach (ProductInformation product in _supportedProducts)
            {
                ZenlelixLicense zenlelixLicense;
                bool fromEmbedded = false;

                // Licenses from the first pass were already checked by ValidateMainLicense and
                // skip the second check. Other products are read now, and a product with no file
                // is skipped.
                if (manualLicenses.ContainsKey(product.ProductCode))
                {
                    zenlelixLicense = manualLicenses[product.ProductCode];
                    fromEmbedded = true;
                }
                else if (demoLicenses.ContainsKey(product.ProductCode))
                {
                    zenlelixLicense = demoLicenses[product.ProductCode];
                    fromEmbedded = true;
                }
                else
                {
                    byte[] licenseData = Read(product.ProductCode);
                    if (licenseData == null)
                    {
                        continue;
                    }

                    zenlelixLicense = new ZenlelixLicense(licenseData, product.LicenseKey);
                }

                if (!fromEmbedded)
                {
                    // An invalid license from this pass is replaced by a freshly written trial
                    // license and read again; if no trial file results, the product is skipped.
                    if (!ValidateLicense(zenlelixLicense, product.ProductCode))
                    {
                        CreateTrialLicense(product.ProductCode);
                        byte[] licenseData = Read(product.ProductCode);
                        if (licenseData == null)
                        {
                            continue;
                        }

                        zenlelixLicense = new ZenlelixLicense(licenseData, product.LicenseKey);
                    }
                }

                // Demo licenses are filed under the current _firmId and non-demo ones under their
                // own firm id. For example, a selected manual license with firm id 42 sets _firmId
                // to 42, so demo licenses also land under 42.
                int firmId = zenlelixLicense.FirmId;
                if (zenlelixLicense.Demo)
                {
                    firmId = _firmId;
                }

                if (!_licenses.ContainsKey(firmId))
                {
                    _licenses.Add(firmId, _licenseDataCreator(_supportedProducts));
                }

                _licenses[firmId].AddLicense(product.ProductCode, zenlelixLicense);
            }
        }

        #region helper functions

        /// <summary>
        /// Guards the public file operations: throws ArgumentException unless the code matches a
        /// supported product, ignoring case.
        /// </summary>
        private void SupportedProductCode(string productCode)
        {
            foreach (ProductInformation supportedProduct in _supportedProducts)
            {
                // do a case insensitive match to get around the fact that server code is defined in lower case and
                // clients in upper.  The list below should mimic what is in ZenlelixLicense and keep the same case as in
                // other constants for each product. 
                if (string.Compare(supportedProduct.ProductCode, productCode, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return;
                }
            }

            throw new ArgumentException("Product code " + productCode + " is not supported.", "productCode");
        }

        /// <summary>
        /// For example, product code "ABC" with extension "DAT" gives "ABCNAME.DAT" inside the
        /// license folder.
        /// </summary>
        private string LicenseFileName(string productCode)
        {
            // This information shouild not be embedded in this assembly, it just belongs to other null license
            // services which can relinquish the licenses on the file system.
            // let the client application impose this logic on us.
            return productCode + "NAME." + _licenseFileExtension;
        }

        private string FullLicenseFileName(string productCode)
        {
            return Path.Combine(_licenseFilePath, LicenseFileName(productCode));
        }

        /// <summary>
        /// Each product's trial is fetched and written on its own; a null result for one product is
        /// only logged.
        /// </summary>
        private void CreateTrialLicenses()
        {
            foreach (ProductInformation product in _supportedProducts)
            {
                CreateTrialLicense(product.ProductCode);
            }
        }

        /// <summary>
        /// Only a license that passes ValidateLicense can reach the terminal-server check. The
        /// check applies to interactive sessions under terminal services when the license lacks the
        /// terminal-server flag, and it both shows the message and throws.
        /// </summary>
        private void ValidateMainLicense(ZenlelixLicense license, string productCode)
        {
            if (license == null)
            {
                DisplayErrorMessage(
                    string.Format(
                        _formatProviderGetter(), 
                        LicenseStrings.LicenseService_InvalidLicene(_languageGetter()), 
                        GetProductName(productCode)));
            }
            else
            {
                if (ValidateLicense(license, productCode) &&
                    Environment.UserInteractive &&
                    ZenlelixEnvironment.TerminalServicesRunning &&
                    !license.TerminalServer)
                {
                    CultureInfo language = _languageGetter();
                    // Uses the brand's sales phone string when present and a built-in fallback
                    // otherwise.
                    string tsLicenseRequiredMessage = string.Format(
                        _formatProviderGetter(), 
                        LicenseStrings.LicenseService_TerminalServerLicenseRequired(language), 
                        GetProductName(productCode), 
                        CommonLicenseData.GetNetworkingString(license, language), 
                        BrandManager.GetString("SalesRepPhone", language) ?? "800-555-0100");

                    DisplayErrorMessage(tsLicenseRequiredMessage);
                    throw new LicensingException(tsLicenseRequiredMessage);
                }
            }
        }

        /// <summary>
        /// The leading space lets the result be appended straight after another sentence; the
        /// brand's customer service phone string is used when present, and a built-in fallback
        /// otherwise.
        /// </summary>
        private string GetHowToRenewText()
        {
            CultureInfo language = _languageGetter();
            return " " + string.Format(
                _formatProviderGetter(), 
                LicenseStrings.LicenseService_HowToRenew(language), 
                BrandManager.GetString("CustomerServicePhone", language) ?? "800-555-0199");
        }

        /// <summary>
        /// Returns false only for a license flagged invalid. Expiring or underpaid licenses only
        /// show a message and still return true, and a null license counts as valid.
        /// </summary>
        private bool ValidateLicense(ZenlelixLicense license, string productCode)
        {
            if (license == null)
            {
                return true;
            }

            if (!license.Valid)
            {
                DisplayErrorMessage(
                    string.Format(
                        _formatProviderGetter(), 
                        LicenseStrings.LicenseService_InvalidLicene(_languageGetter()), 
                        GetProductName(productCode)));
                return false;
            }

            // check license is expiring
            if (license.IsExpiring)
            {
                // With DaysToExpirationWarning at 10, -1 day shows the expired message, 5 days
                // shows the expiring message, and 10 or more shows nothing.
                int numberZeroMaybeNegativeOfDaysToExpiration = license.DaysToExpiration;
                if (numberZeroMaybeNegativeOfDaysToExpiration < 0)
                {
                    DisplayErrorMessage(GenerateExpiredLicenseMessage(license, GetProductName(productCode)));
                }
                else if (numberZeroMaybeNegativeOfDaysToExpiration < DaysToExpirationWarning)
                {
                    DisplayErrorMessage(GenerateExpiringLicenseMessage(license, GetProductName(productCode)));
                }
            }
            else 
            {
                // If we switch from paid to trial, we still need to evaluate the paidbyversion, because existing trials don't
                // contain the PaidByVersion2 string but the registry still will (so we can't just default to AssemblyFileVersion earlier).
                if (!license.Demo && CommonLicenseData.PaidVersion != null)
                {
                    // The legacy paid version is used unless CommonLicenseData reports non-legacy
                    // mode. A message appears only when CommonLicenseData.PaidVersion is greater,
                    // for example 3.0 against a license's 2.5.
                    Version paidVersion = license.PaidVersionLegacy;

                    // Only default to paid version in the license for legacy licenses.
                    if (!CommonLicenseData.IsPaidVersionLegacy())
                    {
                        paidVersion = license.PaidVersion;
                    }

                    if (CommonLicenseData.PaidVersion.CompareTo(paidVersion) > 0)
                    {
                        DisplayErrorMessage(string.Format(
                             _formatProviderGetter(), 
                             LicenseStrings.LicenseService_NotLicensed(_languageGetter()), 
                             GetProductName(productCode)) + GetHowToRenewText());
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Calls the delegate.
        /// </summary>
        /// <param name="error">The error.</param>
        private void DisplayErrorMessage(string error)
        {
            // Without a delegate, messages are dropped; fatal paths still throw their own
            // exceptions.
            if (DisplayLicenseErrorMessage != null)
            {
                DisplayLicenseErrorMessage(this, new DataEventNullableArgs<string>(error));
            }
        }

        /// <summary>
        /// Formats the product name and the expiration date in short-date form with the current
        /// format provider, then appends the renewal text.
        /// </summary>
        protected virtual string GenerateExpiredLicenseMessage(ZenlelixLicense license, string name)
        {
            CultureInfo formatProvider = _formatProviderGetter();

            return string.Format(
                formatProvider, 
                LicenseStrings.LicenseService_LicenseExpiredMessage(_languageGetter()), 
                name, 
                license.ExpirationDate.ToString("d", formatProvider)) + GetHowToRenewText();
        }

        /// <summary>
        /// Formats the product name and the remaining day count with the current format provider,
        /// then appends the renewal text.
        /// </summary>
        protected virtual string GenerateExpiringLicenseMessage(ZenlelixLicense license, string name)
        {
            CultureInfo formatProvider = _formatProviderGetter();
            return string.Format(
                formatProvider, 
                LicenseStrings.LicenseService_LicenseExpiring(_languageGetter()), 
                name, 
                license.DaysToExpiration.ToString(formatProvider)) + GetHowToRenewText();
        }
        #endregion
    }
}
