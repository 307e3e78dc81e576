/*
 * Filtered drop-down list whose visible text is a glossary translation of one source column. The
 * constructor binds a filtered view of a named list table and hooks InitializeRow, which writes
 * the translation into the TranslatedDescription column of each row. The layout hides every other
 * column. PerformTranslation runs the row translation again and refreshes the shown text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Controls
{
    public class TranslatedDescriptionDropDownList : FilterSingleValueControl, ITranslator
    {

        #region Constants

        private const string TranslatedDescriptionColumnName = "TranslatedDescription";

        #endregion Constants

        #region Fields (1)

        private readonly string _displayMemberToTranslate;

        #endregion Fields

        #region Constructors (1)

        public TranslatedDescriptionDropDownList(string listName, string valueMember, string displayMemberToTranslate, string rowFilter)
        {
            _displayMemberToTranslate = displayMemberToTranslate;

            DisplayMember = TranslatedDescriptionColumnName;
            ValueMember = valueMember;
            InitializeRow += TranslatedDescriptionDropDownList_InitializeRow;

            // LoadList returns the name of the loaded table in ListFacade.Instance.Tables. The
            // view keeps only current rows that match rowFilter, with no sort expression.
            string listTableName = ListFacade.Instance.LoadList(listName, true);

            DataSource = new DataView(ListFacade.Instance.Tables[listTableName], rowFilter, string.Empty, DataViewRowState.CurrentRows);
        }

        #endregion Constructors

        #region Methods (4)

        // Public Methods (1)

        public void PerformTranslation()
        {
            // Firing InitializeRow again translates every row with the current glossary.
            Rows.Refresh(RefreshRow.FireInitializeRow);

            // Clearing Text and assigning the same int value again makes the editor look up the
            // display text of that row afresh. Values of other types are left as they are.
            if (Value is int) {
                object saveValue = Value;
                Text = string.Empty;
                Value = saveValue;
            }
        }

        // Protected Methods (1)

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];
            band.ColHeadersVisible = false;

            // If it doesn't contain translated description, we add it
            if (!band.Columns.Contains(DisplayMember)) {
                band.Columns.Add(DisplayMember);
            }

            //If they contain displaymembertotranslate column as well, will set it as invisible
            const string colToSort = TranslatedDescriptionColumnName;

            // Only the translated column stays visible, placed at position 1 and marked as sorted
            // ascending. Every other column, including the source text and the value member, is
            // hidden.
            foreach (UltraGridColumn column in band.Columns) {
                string key = column.Key;
                if (key == colToSort) {
                    column.SortIndicator = SortIndicator.Ascending;
                    column.Header.VisiblePosition = 1;
                    column.Hidden = false;
                }
                else {
                    column.Hidden = true;
                }
            }
            base.OnInitializeLayout(e);
        }

        // Private Methods (1)

        private void TranslatedDescriptionDropDownList_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Rows whose source cell does not hold a string, such as null or DBNull, keep their
            // translated cell unchanged.
            string originalText = e.Row.Cells[_displayMemberToTranslate].Value as string;
            if (originalText != null)
                e.Row.Cells[TranslatedDescriptionColumnName].Value = GlossaryTerms.Instance.Translate(originalText);
        }

        #endregion Methods
    }
}
