/*
 * Gives formula-specific names to the shared custom-node presenter's operations, bound to the
 * custom formula entity. Unlike the chart presenter, the caller supplies the data type stored in
 * the type-key column.
 */
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using System.Data;

namespace TelveTro.Practice.Reports.Design {
    internal class CustomFormulaPresenter : CustomNodePresenter {
        internal CustomFormulaPresenter(ICommonDataService dataService, bool updateFormulas)
            : base(CustomFormulaEntity.Instance, dataService, updateFormulas) {
        }

        internal DataRowCollection CustomFormulaRows { get { return Rows; } }

        internal void LoadCustomFormulas(string ownerTableName) {
            LoadRows(ownerTableName);
        }

        /// <summary>
        /// customFormulaKey is allocated by the data service before the row is saved, so it is
        /// already set when the save fails and an error text comes back.
        /// </summary>
        internal string AddCustomFormula(out int customFormulaKey, string description, string formula, CustomFormulaDataType dataType) {
            return AddRow(out customFormulaKey, description, formula, dataType);
        }

        internal string UpdateCustomFormula(int customFormulaKey, string description, string formula, CustomFormulaDataType dataType) {
            return UpdateRow(customFormulaKey, description, formula, dataType);
        }

        internal string DeleteCustomFormula(int customFormulaKey) {
            return DeleteRow(customFormulaKey);
        }
    }
}
