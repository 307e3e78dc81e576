/*
 * Turns ledger entry type values in grid cells into display text. Invoice and Compensation get
 * special text; every other case goes to the base filter.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.DataFilters {
    public class LedgerEntryTypeDataFilter : DataFilterBase {
        public LedgerEntryTypeDataFilter() : base(LedgerEntryTypeEntity.LedgerEntryTypeKey, "Ledger_Entry_Type",  LedgerEntryTypeEntity.LedgerEntryTypeId) {
        }

        public override object Convert(EditorDataFilterConvertArgs conversionArgs) {
            // When the context check does not yield a grid cell, cell is null and the base filter
            // handles the conversion.
            var cell = DataFilter.ConversionArgsContextIsOk(conversionArgs) as UltraGridCell;
            // Only the owner-to-editor direction with a real value is special-cased, and the
            // DBNull check comes before the enum cast.
            if (cell != null && conversionArgs.Direction == ConversionDirection.OwnerToEditor && cell.Value != null && !cell.Value.Equals(System.DBNull.Value)) {
                var ledgerEntryType = (LedgerEntryType)cell.Value;
                if (ledgerEntryType == LedgerEntryType.Invoice) {
                    conversionArgs.Handled = true;
                    // The invoice text joins the translated enum description with the row's
                    // entry_number value, so that column must exist in the row.
                    object entryNumber = cell.Row.Cells["entry_number"].Value;
                    return string.Format(Formatter.CurrentCulture, FacadeStrings.ServiceChargeDetailModel_InvoiceDescription, EnumCache.GetTranslatedEnumDescription(LedgerEntryType.Invoice), entryNumber);
                }
                if (ledgerEntryType == LedgerEntryType.Compensation) {
                    conversionArgs.Handled = true;
                    // Compensation shows the singular form of the glossary term.
                    return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Compensation, null, null).Singular;
                }
            }
            // All other types and directions fall through to the base conversion.
            return base.Convert(conversionArgs);
        }
    }
}
