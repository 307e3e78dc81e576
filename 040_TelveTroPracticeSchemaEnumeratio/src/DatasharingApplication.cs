/*
 * Lists data-sharing applications 1 to 7, and each carries its display text in a Description
 * attribute.
 */
namespace TelveTro.PracticeSchema.Enumerations
    {
    using System.ComponentModel;

    public enum DatasharingApplication
        {
        /// <summary>
        /// Display text comes from the attribute, not from the member name, and the two often
        /// differ.
        /// </summary>
        [Description("UltraTax CS")]
        UltraTaxCS = 1,
        [Description("TelveTro Accounting")]
        TelveTroAccounting = 2,
        [Description("FileCabinet CS")]
        FileCabinetCS = 3,
        [Description("Fixed Assets CS")]
        FixedAssets = 4,
        [Description("Accounting CS")]
        AccountingCS = 5,
        [Description("Service Bureau Payroll CS")]
        Sbpr = 6,
        [Description("Solbenor")]
        Solbenor = 7
    }
}
