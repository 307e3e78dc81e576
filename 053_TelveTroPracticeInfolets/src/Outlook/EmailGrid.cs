/*
 * Shows e-mail rows in a read-only grid. The layout handler hides the id, unread and "SharedEmail"
 * columns when they are present, applies HideToAddress and sets the header captions. HideToAddress
 * may be set before or after the grid is bound, so both its setter and the layout handler apply
 * it. A double-click maps the grid row back to its DataRow and raises EmailClicked.
 */
using System;
using System.ComponentModel;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;

namespace TelveTro.Practice.Infolets.Outlook
{
    /// <summary>
    /// Read-only list of e-mails in the <see cref="MailSchema.AllMailTable"/> columns; the ids are
    /// hidden and a double-clicked row raises <see cref="EmailClicked"/>.
    /// </summary>
    public class EmailGrid : CommonAccessGrid, ITranslator
    {
        private bool _hideToAddress;

        public EmailGrid()
        {
            InitializeLayout += EmailGrid_InitializeLayout;
            DoubleClickRow += EmailGrid_DoubleClickRow;
        }

        /// <summary>
        /// Raised when the user opens an e-mail.
        /// </summary>
        public event EventHandler<EmailClickedEventArgs> EmailClicked;

        /// <summary>
        /// Whether the To column is hidden (where all e-mails went to the same person).
        /// </summary>
        [DefaultValue(false)]
        public bool HideToAddress
        {
            get { return _hideToAddress; }
            set
            {
                _hideToAddress = value;
                // Before the grid is bound there are no bands, so the value is only stored here
                // and applied later by EmailGrid_InitializeLayout.
                if (DisplayLayout.Bands.Count > 0 && DisplayLayout.Bands[0].Columns.Exists(MailSchema.AllMailTable.To))
                    DisplayLayout.Bands[0].Columns[MailSchema.AllMailTable.To].Hidden = value;
            }
        }

        public void PerformTranslation()
        {
            // Runs both as a translator call and from the layout handler. While nothing is bound
            // there are no columns to caption, and the layout handler calls this again once
            // columns exist.
            if (DisplayLayout.Bands.Count == 0)
                return;

            var columns = DisplayLayout.Bands[0].Columns;
            if (columns.Exists(MailSchema.AllMailTable.From))
                columns[MailSchema.AllMailTable.From].Header.Caption = PortletStrings.EmailGrid_From_Sender;
            if (columns.Exists(MailSchema.AllMailTable.To))
                columns[MailSchema.AllMailTable.To].Header.Caption = PortletStrings.EmailGrid_To_Receipient;
        }

        private void EmailGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            var columns = e.Layout.Bands[0].Columns;
            // Each column is checked with Exists, so a data source that lacks any of them still
            // lays out without error.
            foreach (var hidden in new[] { MailSchema.AllMailTable.EntryID, MailSchema.AllMailTable.StoreID, MailSchema.AllMailTable.Unread, "SharedEmail" })
            {
                if (columns.Exists(hidden))
                    columns[hidden].Hidden = true;
            }

            if (columns.Exists(MailSchema.AllMailTable.To))
                columns[MailSchema.AllMailTable.To].Hidden = _hideToAddress;

            PerformTranslation();
        }

        private void EmailGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // ListObject is the bound item; only DataView-backed sources, such as a DataTable,
            // give a DataRowView. For any other source, or a null row, no event is raised.
            var row = e.Row == null ? null : e.Row.ListObject as DataRowView;
            if (row != null)
                EmailClicked?.Invoke(this, new EmailClickedEventArgs(row.Row));
        }
    }
}
