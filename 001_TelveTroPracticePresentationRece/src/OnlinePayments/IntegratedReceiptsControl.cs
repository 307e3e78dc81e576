/*
 * Lets the user pick a bank account and a control date, review online payment rows in a two-band
 * grid (payments with child invoice payments), tick some of them and accept them. All rows,
 * selection and the last error live in one IntegratedReceiptModel, whose Receipts list is bound to
 * the grid in OnLoad. Loading and accepting both report failure through the model's Error string
 * rather than through exceptions. Glossary and user-preference events, subscribed in the
 * constructor and removed in Dispose, re-run captions, column visibility and the default control
 * date.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

// ReSharper disable LocalizableElement

namespace TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments
{
    using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;


	public partial class IntegratedReceiptsControl : UserControl, ITranslator
	{
		/// <summary>
		/// Single model instance shared by load, refresh, accept and the select-all menu items, so
		/// every action works on the same rows the grid shows.
		/// </summary>
		private readonly IntegratedReceiptModel _integratedReceiptsModel = new IntegratedReceiptModel();

		public IntegratedReceiptsControl()
		{
			InitializeComponent();
			GlossaryTerms.Instance.GlossaryTermsChanged += GlossaryTerms_GlossaryTermsChanged;
			UserPreferences.Instance.UserPreferencesChanged += Instance_UserPreferencesChanged;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Skipped when the environment reports a Visual Studio designer session, so design
			// time never reaches the drop-down manager, user preferences or the model.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				PerformTranslation();

				_bankList.DataFilter = new BankAccountDataFilter();

				const string dropDownIdentifier = "Bank_Account";
				const bool loadDropDownAtDesignTime = true;
				DropDownListManagerBase.Instance.Configure(_bankList, dropDownIdentifier, loadDropDownAtDesignTime);

				_bankList.DisplayMember = BankAccountEntity.BankAccountId;
				_bankList.ValueMember = BankAccountEntity.BankAccountKey;

				// Replaces the type-only data source set by the designer with the model's live
				// list, so the grid now shows real receipt rows.
				_onlinePaymentRowBindingSource.DataSource = _integratedReceiptsModel.Receipts;

				// Runs before the ValueChanged handler below is attached, so setting the default
				// control date here does not clear errors.
				HandleUserPreferences();

				_controlDate.ValueChanged += _controlDate_ValueChanged;
			}
		}

        public void RefreshData()
        {
			// Redisplay the data
			_integratedReceiptsModel.RefreshData();

			// The model does not throw on failure, so an empty or null Error means success;
			// otherwise the raw error is translated and shown inside the load-error message.
			if (!string.IsNullOrEmpty(_integratedReceiptsModel.Error))
			{
				// msg: "An unexpected error occurred while attempting to retrieve the online payment records.\r\n\r\n{0}"
				MessageBox.Show(this,
								StringFormatter.Format(ReceiptEntryStrings.IntegratedReceiptsControl_LoadError,
													   GlossaryTerms.Instance.Translate(_integratedReceiptsModel.Error)),
								BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
        }

		public void PerformTranslation()
		{
			_controlDatelbl.Text = ReceiptEntryStrings.IntegratedReceiptsControl_ControlDateLabelText;
			// The label embeds the singular glossary term for bank account, so it follows custom
			// terminology and is rebuilt on every glossary change.
			_BankAccountlbl.Text = StringFormatter.Format(ReceiptEntryStrings.IntegratedReceiptsControl_BankAccountLabelText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Bank_Account).Singular);
			_btnAccept.Text = ReceiptEntryStrings.IntegratedReceiptsControl_AcceptSelectedButtonText;
			_menutItemSelectAll.Text = Resources.Strings.SelectAll;
			_menutItemDeselectAll.Text = Resources.Strings.DeselectAll;
			// Grid headers are re-applied here too, so a glossary change also updates the column
			// captions.
			TranslateGridColumns();
		}

		void Instance_UserPreferencesChanged(object sender, EventArgs e)
		{
			HandleUserPreferences();
		}

		void GlossaryTerms_GlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
		{
			PerformTranslation();
		}

	    /// <summary>
	    /// Saves selected payment.
	    /// </summary>
		void BtnAccept_Click(object sender, EventArgs e)
		{
			// Despite its name, this flag becomes true when data is missing; both checks always
			// run, so a missing bank and a missing date are flagged together before returning.
			bool hasRequiredData = false;
			// check if bank exists
			if (!(_bankList.Value is int))
			{
				// msg: No {0} has been specified for the online payment entry.
				errorProvider1.SetError(_bankList,
					StringFormatter.Format(ReceiptEntryStrings.IntegratedReceiptsControl_BankNotSelectedError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Bank_Account).Singular));
				hasRequiredData = true;
			}
			// check if control date exist
			if (!(_controlDate.Value is DateTime))
			{
				// msg: No Control date has been specified for the online payment entry
				errorProvider1.SetError(_controlDate, ReceiptEntryStrings.IntegratedReceiptsControl_ControlDateNotSelectedError);
				hasRequiredData = true;
			}
			// The casts below are reached only when both checks passed, so they cannot fail on
			// type.
			if (hasRequiredData) return;

			// save the selected receipts
			_integratedReceiptsModel.SaveSelected((int)_bankList.Value, (DateTime)_controlDate.Value);

			// Save failures are reported the same way as load failures: a non-empty Error string,
			// shown inside the save-error message.
			if (!string.IsNullOrEmpty(_integratedReceiptsModel.Error))
			{
				// msg: "An unexpected error occurred while attempting to save the sheet.\r\n\r\n{0}"
				MessageBox.Show(this,
					StringFormatter.Format(ReceiptEntryStrings.IntegratedReceiptsControl_SaveError, GlossaryTerms.Instance.Translate(_integratedReceiptsModel.Error)),
					BrandManager.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Runs whether or not the save succeeded, and calls the model directly rather than
			// this control's RefreshData, so no load-error message follows it.
			_integratedReceiptsModel.RefreshData();
		}

		void _controlDate_ValueChanged(object sender, EventArgs e)
		{
			ClearErrors();
		}

		void BankList_ValueChanged(object sender, EventArgs e)
		{
			ClearErrors();
		}

		/// <summary>
		/// Clears the marks on both the bank list and the date, so changing either one removes
		/// every pending error.
		/// </summary>
		private void ClearErrors()
		{
			errorProvider1.Clear();
		}

		void IntegratedReceiptsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Settings are detached while columns are reconfigured; a fresh CommonGridSettings is
			// attached once the layout below is final.
			_integratedReceiptsGrid.GridSettings = null;
			_integratedReceiptsGrid.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;
			_integratedReceiptsGrid.DisplayLayout.Override.GroupByRowAppearance.BackColor = SystemColors.ControlLightLight;

			foreach(UltraGridBand band in e.Layout.Bands)
			{
				// Turns off add-new on every band, overriding the grid-wide FixedAddRowOnTop set
				// in the designer.
				band.Override.AllowAddNew = AllowAddNew.No;
				switch (band.Key)
				{
					case "IntegratedReceiptRow":
						foreach (UltraGridColumn column in band.Columns)
						{
							switch (column.Key)
							{
								// Visibility comes from the same user preference that
								// HandleUserPreferences applies, so both paths agree.
								case "GalsaVelscription":
									column.Hidden = UserPreferences.Instance.ReceiptEntryGalsaVelscriptionHide;
									break;
								case "Selected":
									column.CellClickAction = CellClickAction.Edit;
									break;
								case "PaymentDate":
									column.CellActivation = Activation.ActivateOnly;
									break;
								case "Comment":
									column.CellClickAction = CellClickAction.Edit;
									column.Style = ColumnStyle.EditButton;
									break;
								// Amounts are right-aligned, formatted by the billing
								// implied-decimal calculator and disabled so they cannot be
								// edited.
								case "PaymentAmount":
									column.CellAppearance.TextHAlign = HAlign.Right;
									GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false);
									column.CellActivation = Activation.Disabled;
									break;
								case "RefNumber":
									column.CellClickAction = CellClickAction.Edit;
									break;
								case "TypeDescription":
									column.Hidden = UserPreferences.Instance.ReceiptEntryTypeDescriptionHide;
									break;
								// ClientId and TypeId stay visible unchanged; every key not named
								// here (for example ClientKey, ClientGuid, OnlinePaymentGuid) is
								// hidden.
								case "ClientId":
								case "TypeId":
									break;
								default:
									column.Hidden = true;
									break;
							}
						}
						// Fixed order for the nine visible columns, Selected first and Comment
						// last; indexing by key requires each of these columns to exist in the
						// band.
						band.Columns["Selected"].Header.VisiblePosition = 0;
						band.Columns["PaymentDate"].Header.VisiblePosition = 1;
						band.Columns["ClientId"].Header.VisiblePosition = 2;
						band.Columns["GalsaVelscription"].Header.VisiblePosition = 3;
						band.Columns["TypeId"].Header.VisiblePosition = 4;
						band.Columns["TypeDescription"].Header.VisiblePosition = 5;
						band.Columns["RefNumber"].Header.VisiblePosition = 6;
						band.Columns["PaymentAmount"].Header.VisiblePosition = 7;
						band.Columns["Comment"].Header.VisiblePosition = 8;

						break;
					case "InvoicePayments":
						foreach (UltraGridColumn column in band.Columns)
						{
							switch (column.Key)
							{
								// In the child band only PaymentAmount and InvoiceNumber remain
								// visible.
								case "PaymentAmount":
									GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false);
									column.CellActivation = Activation.Disabled;
									column.CellAppearance.TextHAlign = HAlign.Right;
									break;
								case "InvoiceNumber":
									break;
								default:
									column.Hidden = true;
									break;
							}
						}
						break;
				}
			}

			_integratedReceiptsGrid.GridSettings = new CommonGridSettings("ReceiptEntry.IntegratedReceipt");
			// Captions are applied after the layout is rebuilt, because the rebuilt bands need
			// their headers set again.
			TranslateGridColumns();
		}

		/// <summary>
		/// Apply the captions per the data layer labelling
		/// </summary>
		void TranslateGridColumns()
		{
			// Ledger entry captions are looked up by table and field name for the current UI
			// culture, so headers match ledger entry labels elsewhere.
			CultureInfo ci = Formatter.CurrentUICulture;
			foreach (UltraGridBand band in _integratedReceiptsGrid.DisplayLayout.Bands)
			{
				switch (band.Key)
				{
					case "IntegratedReceiptRow":
						foreach (UltraGridColumn column in band.Columns)
						{
							switch (column.Key)
							{
								case "GalsaVelscription":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "client__description");
									break;
								case "ClientId":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "client__client_id");
									break;
								case "Selected":
									column.Header.Caption = ReceiptEntryStrings.IntegratedReceiptsControl_GridColumnHeader_Selected;
									break;
								case "PaymentDate":
									column.Header.Caption = ReceiptEntryStrings.IntegratedReceiptsControl_GridColumnHeader_PaymentDate;
									break;
								case "Comment":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "comments");
									break;
								case "PaymentAmount":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "amount");
									break;
								case "RefNumber":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "reference");
									break;
								case "TypeId":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "ledger_entry_type_KEY");
									break;
								case "TypeDescription":
									column.Header.Caption = DesktopEntityExtensions.GetCaption(ci, "Ledger_Entry", "ledger_entry_type__description");
									break;
							}
						}
						break;
					case "InvoicePayments":
						foreach (UltraGridColumn column in band.Columns)
						{
							switch (column.Key)
							{
								case "PaymentAmount":
									column.Header.Caption =ReceiptEntryStrings.IntegratedReceiptsControl_GridColumnHeader_PaymentAmount;
									break;
								case "InvoiceNumber":
									column.Header.Caption = ReceiptEntryStrings.IntegratedReceiptsControl_GridColumnHeader_InvoiceNumber;
									break;
							}
						}
						break;
				}
			}
		}

		void MenutItemSelectAll_Click(object sender, EventArgs e)
		{
			_integratedReceiptsModel.SelectAll();
		}

		void MenutItemDeselectAll_Click(object sender, EventArgs e)
		{
			_integratedReceiptsModel.DeselectAll();
		}

		/// <summary>
		/// Runs on load and on every preference change; it indexes the band and the columns by key.
		/// </summary>
		void HandleUserPreferences()
		{
			_integratedReceiptsGrid.DisplayLayout.Bands["IntegratedReceiptRow"].Columns["GalsaVelscription"].Hidden = UserPreferences.Instance.ReceiptEntryGalsaVelscriptionHide;
			_integratedReceiptsGrid.DisplayLayout.Bands["IntegratedReceiptRow"].Columns["TypeDescription"].Hidden = UserPreferences.Instance.ReceiptEntryTypeDescriptionHide;
			// The date is changed only when the preference has a value of MostRecent or Today;
			// otherwise the current control date is kept.
			if (UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultSheetDate.HasValue)
			{
				switch (UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultSheetDate.Value)
				{
					case UserPreferenceDefaultSheetDate.MostRecent:
						_controlDate.Value = Core.Facade.ReceiptEntryFacade.GetMostRecentControlDate();
						break;
					case UserPreferenceDefaultSheetDate.Today:
						_controlDate.Value = DateTime.Today;
						break;
				}
			}
		}

		private void _integratedReceiptsGrid_ClickCellButton(object sender, CellEventArgs e)
		{
			// Only the Comment column has an edit button; the dialog is owned by the parent form,
			// and the cell changes only on OK.
			if (e.Cell.Column.Key == "Comment")
			{
				var row = e.Cell.Row;
				var cell = row.Cells[e.Cell.Column.Key];
				var commentData = new EditCommentForm(cell)
				{
					AllowInsertVariableDate = true
				};
				if (commentData.ShowDialog(this.FindForm()) == DialogResult.OK)
				{
					cell.Value = commentData.CommentText;
				}
			}
		}

		private void _integratedReceiptsGrid_CellChange(object sender, CellEventArgs e)
		{
			// The column key is compared case-insensitively with the ledger entry comments name,
			// so typing in any other column does nothing here.
			if (string.Equals(e.Cell.Column.Key, LedgerEntryEntity.Comments, StringComparison.OrdinalIgnoreCase))
			{
				Graphics g = CreateGraphics();
				AppearanceData data = new AppearanceData();
				// Resolves the cell's rendered appearance to get its font, falling back to the
				// control's own font when the appearance supplies none.
				e.Cell.ResolveAppearance(ref data, AppearancePropFlags.AllRender);
				Font f = data.CreateFont(Font);
				if (f == null)
				{
					f = Font;
				}
				// Text wider than the cell's inner rectangle opens the full comment editor: 250
				// pixels of text in a 200-pixel cell opens it, while 150 pixels does not.
				SizeF size = g.MeasureString(e.Cell.Text, f);  // get length of expanded cell text data
				RectangleF rectangle = e.Cell.EditorResolved.ElementBeingEdited.RectInsideBorders; // length of cell
				if (size.Width > rectangle.Width)
				{
					var commentData = new EditCommentForm(e.Cell)
					{
						AllowInsertVariableDate = true
					};
					if (commentData.ShowDialog(this) == DialogResult.OK)
					{
						e.Cell.Value = commentData.CommentText;
					}
				}
				// Only a font created above is disposed; the control's own Font must stay alive.
				if (f != Font)
				{
					f.Dispose();
				}
				g.Dispose();
			}
		}
	}
}
