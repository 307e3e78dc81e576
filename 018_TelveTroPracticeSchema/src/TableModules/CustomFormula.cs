/*
 * Validates "Custom_Formula" rows and supplies static helpers for formula text. The helpers test
 * for brackets and braces, convert formula results to Boolean and split brace references into
 * section and control names.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class CustomFormula : TableModuleBase
    {
        
        public CustomFormula(DataSet data, IDataService dataService) :
            base(data, "Custom_Formula", dataService)
        {
        }
        public override bool DataValidation(DataRow row)
        {
            base.DataValidation(row);
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                // Any "{" anywhere in the formula text marks it as referencing and puts an error
                // on the Formula column.
                if (ContainsReferencingFormula(row[CustomFormulaEntity.Formula].ToString()))
                {
                    row.SetColumnError(CustomFormulaEntity.Formula, PracticeSchemaStrings.CustomFormula_ReferencingFormulaError(DataService.LanguageProvider.Language));
                }
            }
            // The base result is not kept: errors on any column, including ones set by the base or
            // before this call, make this return false.
            return !row.HasErrors;
        }

        public static bool IsConventionalFormula(string formulaText)
        {
            return StringOrdinal.StartsWith(formulaText, "[") && StringOrdinal.EndsWith(formulaText, "]");
        }

        public static bool ContainsConventionalFormula(string formulaText)
        {
            return formulaText.Contains("[");
        }

        public static bool ContainsReferencingFormula(string formulaText)
        {
            return formulaText.Contains("{");
        }

        // returns null to signify failure to convert to a bool value
        public static bool? ConvertFormulaValueToBoolean(object formulaValue)
        {
            // A null input, a FormatException or an InvalidCastException all give null; any other
            // exception propagates.
            try
            {
                if (formulaValue != null)
                {
                    return InvariantCulture.ToBoolean(formulaValue);
                }
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }

            return null;
        }
        public static void GetReferencedNames(string dataText,
                                              int referenceStart,
                                              out string referenceText,
                                              out string referencedSectionName,
                                              out string referencedControlName)
        {
            // Finds the first "}" after referenceStart, which ends the reference.
            int formulaEnd = StringOrdinal.IndexOf(dataText, "}", referenceStart);
            // referenceStart should point at the "{", since the text begins one character after
            // it. For "x{Sec.Ctrl}y" with start 1, the end is 10 and the text is "Sec.Ctrl". If no
            // "}" follows, the length is negative and Substring throws.
            referenceText = dataText.Substring(referenceStart + 1, formulaEnd - referenceStart - 1);
            int separatorIndex = StringOrdinal.IndexOf(referenceText, ".");
            // Splits at the first dot only: "A.B.C" gives section "A" and control "B.C". With no
            // dot, the whole text is the section and the control is empty.
            referencedSectionName = (separatorIndex != -1) ? referenceText.Substring(0, separatorIndex) : referenceText;
            referencedControlName = (separatorIndex != -1) ? referenceText.Substring(separatorIndex + 1) : string.Empty;
        }
    }
}
