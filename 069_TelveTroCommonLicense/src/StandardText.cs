/*
 * Holds the trial license-type text, read once in en-US whatever the current culture.
 */
using System.Globalization;

namespace TelveTro.Common.License
{
    public class StandardText
    {
        public static readonly string LicenseTypeTrial = LicenseStrings.CommonLicenseData_LicenseTypeTrial(CultureInfo.GetCultureInfo("en-US"));
    }
}
