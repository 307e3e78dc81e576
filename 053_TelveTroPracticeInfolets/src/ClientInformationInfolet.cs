/*
 * Shows the selected client's information on the client dashboard as a read-only, two-column grid
 * of labels and values. RefreshData binds the grid to ClientInformationData.Get for the
 * dashboard's ClientKeyByClientOffice, and each grid handler reads its row back as a
 * ClientDataModel. The layout handler hides every column except Label and Data, and the row
 * handler bolds primary rows and shrinks blank spacer rows. Rows flagged as links are styled on
 * hover, and a click opens map directions, a new mail item, a browser or the contact editor. The
 * context menu copies all values to the clipboard or prints the grid, followed by the dashboard's
 * own items.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// This portlet displays information about the Client for Client Dashboard.
	/// </summary>
    [Portlet]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class ClientInformationInfolet : ClientPortletBase
	{
		#region Fields (3)

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Bound to ClientDataModel rows; every handler casts row.ListObject to that type and
		/// ignores rows that are not one.
		/// </summary>
		private CommonAccessGrid _grid;
		/// <summary>
		/// Its text embeds a glossary term, so PerformTranslation resets it rather than relying on
		/// the text set here.
		/// </summary>
		private readonly MenuItem _copyClientInformationMenuItem;
        private readonly MenuItem _printGridMenuItem;

		#endregion Fields 

		#region Methods (8)

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			UltraGridBand ultraGridBand = new UltraGridBand("", -1);
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			this.SuspendLayout();
			// 
			// grid
			// 
			ultraGridBand.CardSettings.AutoFit = true;
			ultraGridBand.ColHeadersVisible = false;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.GridSettings = null;
			this._grid.Location = new System.Drawing.Point(0, 0);
			this._grid.Name = "_grid";
			this._grid.Size = new System.Drawing.Size(512, 336);
			this._grid.TabIndex = 0;
			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(_grid_InitializeRow);
			// 
			// ClientInformationInfolet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._grid);
			this.Name = "ClientInformationInfolet";
			this.Size = new System.Drawing.Size(512, 336);
			this.Controls.SetChildIndex(this._grid, 0);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public ClientInformationInfolet()
		{
			// Must run first: _grid is created here, and the print menu item and grid effects
			// below all use it.
			InitializeComponent();

			this._copyClientInformationMenuItem = new MenuItem(CopyClientMenuItemText, CopyToClipboard);
            this._printGridMenuItem = Utilities.CreatePrintGridMenuItem(this._grid);

			GridEffects.ApplyNoAlternateRowColorEffect(this._grid);
			GridEffects.ApplyStandardEffect(this._grid);
			GridEffects.ApplyReadOnlyEffect(this._grid);
			GridEffects.ApplyNoSelectionEffect(this._grid);
			// These direct appearance settings come after the effects, so for any property both
			// touch, the value set here is the one that stays.
			_grid.DisplayLayout.Appearance.BackColor = Color.White;
			_grid.DisplayLayout.Override.RowSizing = RowSizing.Free;
			// Row and cell borders take the grid's own background colour, so grid lines blend in
			// and the rows read as plain text.
			_grid.DisplayLayout.Override.RowAppearance.BorderColor = this._grid.BackColor;
			_grid.DisplayLayout.Override.CellAppearance.BorderColor = this._grid.BackColor;
			this._grid.DrawFilter = new NoFocusRect();
			this._grid.ClickCell += _grid_ClickCell;
		}

		/// <summary>
		/// Tries the cases in a fixed order: address, then email (only when Outlook is installed),
		/// then URL, then contact key. For example, an email row on a machine without Outlook, with
		/// no URL flag but with a ContactKey, falls through to the contact editor.
		/// </summary>
		private void _grid_ClickCell(object sender, ClickCellEventArgs e)
		{
			UltraGridRow row = e.Cell.Row;
			ClientDataModel details = row.ListObject as ClientDataModel;
			if (details == null) return;
			e.Cell.Appearance.Cursor = Cursors.Default;

			if (details.IsAddress)
			{
				// The four parts of AddressData are passed in order as the four address arguments.
				ContactSetupFacade.LaunchMapQuestDirections(details.AddressData.Item1, details.AddressData.Item2, details.AddressData.Item3, details.AddressData.Item4);
			}
			else if (details.IsEmail && OutlookManager.IsOutlookInstalled)
			{
				// The wait cursor covers the Outlook call, and the finally block restores it even
				// when creation fails.
				Cursor = Cursors.WaitCursor;
				try
				{
					// Opens a new mail item with the row's Data as the single recipient, an empty
					// second recipient list and empty subject and body, using the Display action.
					Mail.CreateNewItem(new[] {details.Data}, new string[0],
						string.Empty, string.Empty, MailActionTypes.Display);
				}
				catch (OutlookComWrapperException comEx)
				{
					// Only Outlook wrapper errors are caught here; they are logged as warnings and
					// shown to the user, and any other exception propagates.
					Logger.Warning(comEx);
					OutlookErrorForm.Show(ParentForm, comEx);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
			else if (details.IsUrl)
			{
				ContactSetupFacade.LaunchBrowser(details.Data);
			}
            else if (details.ContactKey != null)
            {
                ClientManagementEditOnTheFly.ShowContact(
                    FindForm(),
                    details.ContactKey);

                // Reloads the grid after ShowContact returns, so changes made to the contact
                // appear in the rows.
                RefreshData();
            }
		}

		#region Events

		protected override void OnInitialized()
		{
			base.OnInitialized();

			// Hover handlers are attached here rather than in the constructor, so they start
			// working once the portlet is initialized.
			_grid.InitializeRow += _grid_InitializeRow;

			_grid.MouseEnterElement += _grid_MouseEnterElement;
			_grid.MouseLeaveElement += _grid_MouseLeaveElement;

			// The "-" item puts a separator between this portlet's own items and the dashboard
			// items merged in on the next line.
			ContextMenu = new ContextMenu((new[] { _copyClientInformationMenuItem, _printGridMenuItem, new MenuItem("-") }));
			ContextMenu.MergeMenu(DashboardContextMenu);
		}

        /// <summary>
        /// Rebuilt on every access, so it always uses the current singular glossary term for a
        /// client.
        /// </summary>
        private static string CopyClientMenuItemText => StringFormatter.Format(Strings.ClientInformationInfolet_ContextMenu_CopyClientInformation,
            new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Singular });

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.Bands[0].ColHeadersVisible = false;
			e.Layout.Bands[0].Override.AllowColSizing = AllowColSizing.Free;
			e.Layout.Bands[0].Override.RowSizing = RowSizing.Free;
            // A minimum height of 1 lets InitializeRow shrink blank spacer rows to 8 pixels.
            e.Layout.Bands[0].Override.MinRowHeight = 1;


            var columns = e.Layout.Bands[0].Columns;

			// Expects the data source to supply Primary, Label and Data columns.
			columns["Primary"].Hidden = true;
			columns["Label"].AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
			columns["Data"].AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;


            // Label and Data are sized to fit their contents before the loop below hides every
            // other column.
            e.Layout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
            // Hides every column except Label and Data, including any extra properties the model
            // exposes.
            foreach (UltraGridColumn column in columns)
			{
				if (column.Key == "Label" || column.Key == "Data")
				{
					column.Hidden = false;
				}
				else
				{
					column.Hidden = true;
				}
			}


            GridEffects.SetColumnVisibleOrder(columns, new[] { "Label", "Data" });

		}

		/// <summary>
		/// Copies only the Data values, one per line, and leaves out labels, non-model rows and
		/// empty values. For example, values "A", "" and "B" produce "A", a newline, "B", a
		/// newline. When nothing qualifies, the clipboard is left unchanged.
		/// </summary>
		private void CopyToClipboard(object sender, EventArgs args)
		{
			StringBuilder clipboardContent = new StringBuilder();
			foreach (UltraGridRow row in _grid.Rows)
			{
				ClientDataModel details = row.ListObject as ClientDataModel;
				if (details == null) continue;
				if (string.IsNullOrEmpty(details.Data)) continue;
				clipboardContent.Append(details.Data);
				clipboardContent.Append(Environment.NewLine);
			}

			string textToCopy = clipboardContent.ToString();
			if (!string.IsNullOrEmpty(textToCopy))
				this.SetClipboardData(textToCopy);
		}

		#endregion Events

		/// <summary>
		/// Reports that this infolet is available to be used.
		/// </summary>
		[UsedImplicitly, PublicAPI]
		public static bool IsAvailable
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the context panel view privileges for this information tool.
		/// </summary>
		/// <value></value>
		[UsedImplicitly, PublicAPI]
		public static Hashtable ContextPrivileges
		{
			get
			{
				// A new table is built on each access; its only key is "Client", so the portlet is
				// offered only in the client dashboard context.
				Hashtable retVal = new Hashtable
				{
					{"Client", Privileges.CSP_View_ClientDash_ClientInfo}
				};
				return retVal;
			}
		}

		[PublicAPI]
		public override void HeaderClickAction()
		{
			base.HeaderClickAction();
			// Navigation needs both a selected client (ClientKey is not the -1 sentinel) and the
			// client-view role; otherwise only the base action runs. This check uses
			// ClientDashboard.ClientKey, while RefreshData uses ClientKeyByClientOffice.
			if (ClientKey != NoClientKey &&
				ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Main_View))
			{
				ScreenContainerPanel.GetMyScreenContainer(this).DoLink(
					typeof(Presentation.Setup.ClientSetupScreen),
					new Presentation.Setup.SetupLinkInfo { InitialItemKey = ClientKey, TabSelectedIndex = 0 });
			}
		}

		[PublicAPI]
		public override void RefreshData()
		{
			base.RefreshData();
            // With no client dashboard or no key, the data source is set to null, which empties
            // the grid.
            if (ClientDashboard != null && ClientDashboard.ClientKeyByClientOffice != null)
            {
                _grid.DataSource = ClientInformationData.Get((int) ClientDashboard.ClientKeyByClientOffice);
            }
            else
            {
                _grid.DataSource = null;
            }

		}

		[PublicAPI]
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			// The pane caption is the translated portlet name.
			Pane.Text = GlossaryTerms.Instance.Translate(PortletName);
			this._copyClientInformationMenuItem.Text = ClientInformationInfolet.CopyClientMenuItemText;
            Utilities.PerformTranslationOnMenuItems(this._printGridMenuItem, null);
			// Reloads the grid after the texts have been updated.
			RefreshData();
		}

        /// <summary>
        /// Returns the name of the dashboard portlet.
        /// </summary>
        /// <value></value>
        /// <returns>The portlet name.</returns>
        [UsedImplicitly, PublicAPI]
        public static string PortletName => StringFormatter.Format(Strings.ClientInformationInfolet_PortletName,
            new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Singular });

        /// <summary>
        /// A row whose Data and Label are both empty becomes an 8-pixel spacer. Data is bold only
        /// for primary rows that are not links, so links keep their normal weight. Label is bold
        /// for every primary row.
        /// </summary>
        private static void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			ClientDataModel details = e.Row.ListObject as ClientDataModel;
			if (details == null) return;
			if (string.IsNullOrEmpty(details.Data) && string.IsNullOrEmpty(details.Label))
			{
				e.Row.Height = 8;
			}
			e.Row.Cells["Data"].Appearance.FontData.Bold = details.Primary && !details.IsLink
															? DefaultableBoolean.True
															: DefaultableBoolean.False;
			if (details.Primary)
				e.Row.Cells["Label"].Appearance.FontData.Bold = DefaultableBoolean.True;
		}

#pragma warning disable CA1801
        /// <summary>
        /// GetContext finds the cell under the pointer. For link rows, the Data cell is styled
        /// (underlined, blue) even when the pointer is over the Label cell.
        /// </summary>
        static void _grid_MouseEnterElement(object sender, UIElementEventArgs e) {
#pragma warning restore CA1801 
			UltraGridCell cell = (UltraGridCell) e.Element.GetContext(typeof (UltraGridCell));
			if (cell == null) return;
			ClientDataModel tag = cell.Row.ListObject as ClientDataModel;
			if (tag == null) return;
			cell.Appearance.Cursor = tag.IsLink ? Cursors.Hand : Cursors.Default;
			if (tag.IsLink)
			{
				cell.Row.Cells["Data"].Appearance.FontData.Underline = DefaultableBoolean.True;
				cell.Row.Cells["Data"].Appearance.ForeColor = Color.Blue;
			}
		}

#pragma warning disable CA1801
        /// <summary>
        /// Undoes the hover styling: default cursor and, for link rows, no underline and black text
        /// on the Data cell.
        /// </summary>
        private static void _grid_MouseLeaveElement(object sender, UIElementEventArgs e)
#pragma warning restore CA1801
        {
			UltraGridCell cell = (UltraGridCell)e.Element.GetContext(typeof(UltraGridCell));
			if (cell == null) return;
			ClientDataModel tag = cell.Row.ListObject as ClientDataModel;
			if (tag == null) return;
			cell.Appearance.Cursor = Cursors.Default;
			if (tag.IsLink)
			{
				cell.Row.Cells["Data"].Appearance.FontData.Underline = DefaultableBoolean.False;
				cell.Row.Cells["Data"].Appearance.ForeColor = Color.Black;
			}
		}

        #endregion Methods 
	}
}
