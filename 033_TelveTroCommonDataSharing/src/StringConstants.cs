/*
 * Supplies one shared ApplicationStringConstants instance per SupportedApplication value, pairing
 * each with an application name, a single product character and a display name. The class is
 * hidden from COM. Its fields are ordinary public static instances with public setters, so a
 * change made through one reference is seen by every user of that entry. Only the UltraTaxCS entry
 * sets DatasharingSubDirectory, to the CISData constant; the others leave it null.
 */
namespace TelveTro.Common.Datasharing
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public static class StringConstants
    {
        /// <summary>
        /// Folder name that the UltraTaxCS entry below copies into its DatasharingSubDirectory.
        /// </summary>
        public const string DatasharingSubDirectory = "CISData";

        /// <summary>
        /// Each entry's ProductCharacter differs from the other seven, so one letter maps back to
        /// one application.
        /// </summary>
        public static ApplicationStringConstants Csa = new ApplicationStringConstants
        {
            Application = SupportedApplication.Csa,
            ApplicationName = "CSA",
            ProductCharacter = "C",
            DisplayName = "CSA"
        };

        public static ApplicationStringConstants FileCabinetCS = new ApplicationStringConstants
        {
            Application = SupportedApplication.FileCabinetCS,
            ApplicationName = "FC",
            ProductCharacter = "F",
            DisplayName = "FileCabinet CS"
        };

        public static ApplicationStringConstants UltraTaxCS = new ApplicationStringConstants
        {
            Application = SupportedApplication.UltraTaxCS,
            ApplicationName = "UTWyy",
            ProductCharacter = "U",
            DisplayName = "UltraTax CS",
            DatasharingSubDirectory = DatasharingSubDirectory
        };

        public static ApplicationStringConstants PracticeCS = new ApplicationStringConstants
        {
            Application = SupportedApplication.PracticeCS,
            ApplicationName = "PRACTICECS",
            ProductCharacter = "P",
            DisplayName = "Practice CS"
        };

        public static ApplicationStringConstants FixedAssetsCS = new ApplicationStringConstants
        {
            Application = SupportedApplication.FixedAssetsCS,
            ApplicationName = "DSW",
            ProductCharacter = "D",
            DisplayName = "Fixed Assets CS"
        };

        public static ApplicationStringConstants AccountingCS = new ApplicationStringConstants
        {
            Application = SupportedApplication.AccountingCS,
            ApplicationName = "AccountingCS",
            ProductCharacter = "A",
            DisplayName = "Accounting CS"
        };

        /// <summary>
        /// Here and in the Solbenor entry, the product letter is not the first letter of
        /// ApplicationName.
        /// </summary>
        public static ApplicationStringConstants SbprCS = new ApplicationStringConstants
        {
            Application = SupportedApplication.SbprCS,
            ApplicationName = "SbprCS",
            ProductCharacter = "B",
            DisplayName = "Service Bureau Payroll CS"
        };

        public static ApplicationStringConstants Solbenor = new ApplicationStringConstants
        {
            Application = SupportedApplication.Solbenor,
            ApplicationName = "SOLBENOR",
            ProductCharacter = "V",
            DisplayName = "Solbenor"
        };
    }
}
