/*
 * Shows the client name and AR balance for the active row of a receipt grid in two disabled
 * editors. Each call to UpdateEntryInformationHandler recomputes both fields from the active row.
 * It first finds the row that carries the client columns. It blanks both fields when there is no
 * such row or no client; otherwise it fetches the balance from ReceiptEntryFacade.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public partial class EntryInformationControl : UserControl, ITranslator
    {
        public EntryInformationControl()
        {
            InitializeComponent();
        }

        [Browsable(false)]
        public string Client
        {
            get { return _clientUltraTextEditor.Text; }
            set { _clientUltraTextEditor.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public decimal? ARBalance
        {
            // Reads back null when the calculator holds no value or holds anything other than a
            // decimal, because the as cast yields null for other types.
            get { return _balanceSmartCalculatorDropDown.Value as decimal?; }
            set { _balanceSmartCalculatorDropDown.Value = value; }
        }

        public void UpdateEntryInformationHandler(CommonAccessGrid grid)
        {
            // Neither a missing row nor a group-by header row has client cells, so both fields are
            // blanked.
            if (grid.ActiveRow == null || grid.ActiveRow.IsGroupByRow)
            {
                Client = "";
                ARBalance = null;
                return;
            }

            UltraGridRow clientRow;

            // Ledger entry rows, whether top-level or under a review group, hold the client
            // columns themselves. Any other band is a child whose parent row holds them.
            if (grid.ActiveRow.Band.Key == "Ledger_Entry" ||
                grid.ActiveRow.Band.Key == "FK_review_ledger_entry__Ledger_Entry")
            {
                clientRow = grid.ActiveRow;
            }
            else
            {
                clientRow = grid.ActiveRow.ParentRow;
            }

            // A ledger entry without a client stores DBNull in client_KEY. The fields are blanked
            // here instead of unboxing that value as an int.
            if (clientRow.Cells["client_KEY"].Value == DBNull.Value)
            {
                Client = "";
                ARBalance = null;
                return;
            }

            Client = (string)clientRow.Cells["client__description"].Value;
            ARBalance = ReceiptEntryFacade.GetArBalance((int)clientRow.Cells["client_KEY"].Value);
        }

        public void PerformTranslation()
        {
            _balanceLabel.Text = ReceiptEntryStrings.ReceiptEntry_EntryInformation_BalanceLabelText;
            _clientLabel.Text =
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            _entryInformationHeaderLabel.Text = ReceiptEntryStrings
              .ReceiptEntry_EntryInformation_HeaderLabelText;
        }
    }
}
