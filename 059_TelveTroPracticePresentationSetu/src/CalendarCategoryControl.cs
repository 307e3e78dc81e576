/*
 * Drives a WinForms setup screen for calendar categories. A list grid is bound to the shared
 * ListFacade table "Calendar_Category", and a detail panel (description text and color picker) is
 * bound to a CalendarCategorySetupFacade. OnLoad initializes the facade, loads the first list row
 * into it and only then creates the binding managers and bindings. The add, save, delete, undo and
 * validate overrides keep the facade's detail row and the list table in step. Colors are stored as
 * Win32 integers and converted by the binding's Format and Parse handlers, and the facade's dirty
 * flag is forwarded to SetDirty.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using System.Drawing;
using JetBrains.Annotations;
using E = TelveTro.PracticeSchema.CalendarCategoryEntity;

namespace TelveTro.Practice.Presentation.Setup
{
	[PublicAPI]
	public class CalendarCategoryControl : DoubleSetupControl, ISetupScreenControl
	{
		#region Controls

		private Infragistics.Win.UltraWinEditors.UltraTextEditor _calendarCategoryUltraText;
		/// <summary>
		/// Holds the detail dataset named "Calendar_Category"; every detail binding, error lookup
		/// and save goes through it.
		/// </summary>
		private readonly CalendarCategorySetupFacade _facade;
		/// <summary>
		/// Stays null until OnLoad runs outside design mode; OnSave, OnValidateCurrentRow and OnAdd
		/// all dereference it.
		/// </summary>
		private BindingManagerBase _listBindingManager;
		/// <summary>
		/// Tracks the facade's current detail row; RefreshData, OnDelete and OnValidateCurrentRow
		/// read the category key from its Current.
		/// </summary>
		private BindingManagerBase _itemBindingManager;
		private Panel _calendarCategoryPanel;
		private CaptionLabel _colorLabel;
		private Infragistics.Win.UltraWinEditors.UltraColorPicker _colorPicker;
		/// <summary>
		/// Disabled and never tab-stopped, and OnLoad moves it off-screen; it exists only to carry
		/// the key binding between list and detail.
		/// </summary>
		private ComboBox _keyComboBox;
		private System.ComponentModel.IContainer components;
		private CaptionLabel _descriptionLabel;
		private TableLayoutPanel _tableLayoutPanel;
		private CaptionHeaderLabel _idHeaderLabel;
		[NotNull]
		private PracticeErrorProvider _calendarCategoryErrorProvider;

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance CalendarCategoryListAppearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance CalendarCategoryListAppearance2 = new Infragistics.Win.Appearance();
			this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._calendarCategoryUltraText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._calendarCategoryErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
			this._calendarCategoryPanel = new System.Windows.Forms.Panel();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._idHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._colorPicker = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
			this._colorLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._keyComboBox = new System.Windows.Forms.ComboBox();
			this._detailPanel.SuspendLayout();
			this._detailCenterPanel.SuspendLayout();
			this._detailBottomPanel.SuspendLayout();
			this._detailBorderPanel.SuspendLayout();
			this._listPanel.SuspendLayout();
			this._listCenterPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
			this._listBorderPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._calendarCategoryUltraText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._calendarCategoryErrorProvider)).BeginInit();
			this._calendarCategoryPanel.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._colorPicker)).BeginInit();
			this.SuspendLayout();
			// 
			// _detailPanel
			// 
			this._detailPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
			this._detailPanel.Size = new System.Drawing.Size(564, 406);
			// 
			// _detailCenterPanel
			// 
			this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._detailCenterPanel.Controls.Add(this._calendarCategoryPanel);
			this._detailCenterPanel.Size = new System.Drawing.Size(558, 341);
			// 
			// _detailTopPanel
			// 
			this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
			this._detailTopPanel.Size = new System.Drawing.Size(558, 32);
			this._detailTopPanel.Visible = false;
			// 
			// _detailBottomPanel
			// 
			this._detailBottomPanel.Controls.Add(this._keyComboBox);
			this._detailBottomPanel.Location = new System.Drawing.Point(0, 375);
			this._detailBottomPanel.Size = new System.Drawing.Size(560, 31);
			this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
			// 
			// _detailBorderPanel
			// 
			this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this._detailBorderPanel.Size = new System.Drawing.Size(560, 375);
			// 
			// _listPanel
			// 
			this._listPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
			this._listPanel.Size = new System.Drawing.Size(212, 406);
			// 
			// _listCenterPanel
			// 
			this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
			this._listCenterPanel.Size = new System.Drawing.Size(210, 344);
			// 
			// _listUltraGrid
			// 
			CalendarCategoryListAppearance1.BackColor = System.Drawing.SystemColors.Control;
			this._listUltraGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
			this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this._listUltraGrid.DisplayLayout.Override.NullText = "";
			this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = CalendarCategoryListAppearance1;
			CalendarCategoryListAppearance2.BackColor = System.Drawing.SystemColors.Window;
			CalendarCategoryListAppearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._listUltraGrid.DisplayLayout.Override.RowAppearance = CalendarCategoryListAppearance2;
			this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
			this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this._listUltraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			this._listUltraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this._listUltraGrid.Size = new System.Drawing.Size(210, 344);
			// 
			// _listBorderPanel
			// 
			this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
			this._listBorderPanel.Size = new System.Drawing.Size(212, 375);
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AutoSize = true;
			this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._descriptionLabel.Location = new System.Drawing.Point(19, 36);
			this._descriptionLabel.Name = "_descriptionLabel";
			this._descriptionLabel.Size = new System.Drawing.Size(90, 28);
			this._descriptionLabel.TabIndex = 0;
			// 
			// _calendarCategoryUltraText
			// 
			this._tableLayoutPanel.SetColumnSpan(this._calendarCategoryUltraText, 2);
			this._calendarCategoryUltraText.Dock = System.Windows.Forms.DockStyle.Fill;
			this._calendarCategoryUltraText.Location = new System.Drawing.Point(115, 39);
			this._calendarCategoryUltraText.Name = "_calendarCategoryUltraText";
			this._calendarCategoryUltraText.Size = new System.Drawing.Size(418, 21);
			this._calendarCategoryUltraText.TabIndex = 1;
			// 
			// _calendarCategoryErrorProvider
			// 
			this._calendarCategoryErrorProvider.ContainerControl = this;
			// 
			// _calendarCategoryPanel
			// 
			this._calendarCategoryPanel.Controls.Add(this._tableLayoutPanel);
			this._calendarCategoryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._calendarCategoryPanel.Location = new System.Drawing.Point(5, 5);
			this._calendarCategoryPanel.Name = "_calendarCategoryPanel";
			this._calendarCategoryPanel.Size = new System.Drawing.Size(548, 331);
			this._calendarCategoryPanel.TabIndex = 8;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.AutoScroll = true;
			this._tableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(380, 67);
			this._tableLayoutPanel.AutoSize = true;
			this._tableLayoutPanel.ColumnCount = 5;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._tableLayoutPanel.Controls.Add(this._idHeaderLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._calendarCategoryUltraText, 2, 1);
			this._tableLayoutPanel.Controls.Add(this._colorPicker, 2, 2);
			this._tableLayoutPanel.Controls.Add(this._colorLabel, 1, 2);
			this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 1);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
			this._tableLayoutPanel.RowCount = 4;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.Size = new System.Drawing.Size(548, 331);
			this._tableLayoutPanel.TabIndex = 0;
			// 
			// _idHeaderLabel
			// 
			this._tableLayoutPanel.SetColumnSpan(this._idHeaderLabel, 5);
			this._idHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._idHeaderLabel.Location = new System.Drawing.Point(11, 8);
			this._idHeaderLabel.Name = "_idHeaderLabel";
			this._idHeaderLabel.Size = new System.Drawing.Size(534, 28);
			this._idHeaderLabel.TabIndex = 8;
			// 
			// _colorPicker
			// 
			this._colorPicker.Color = System.Drawing.Color.Empty;
			this._colorPicker.DefaultColor = System.Drawing.Color.Goldenrod;
			this._colorPicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this._colorPicker.Location = new System.Drawing.Point(115, 67);
			this._colorPicker.Name = "_colorPicker";
			this._colorPicker.Size = new System.Drawing.Size(206, 21);
			this._colorPicker.TabIndex = 9;
			// 
			// _colorLabel
			// 
			this._colorLabel.AutoSize = true;
			this._colorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._colorLabel.Location = new System.Drawing.Point(19, 64);
			this._colorLabel.Name = "_colorLabel";
			this._colorLabel.Size = new System.Drawing.Size(90, 28);
			this._colorLabel.TabIndex = 10;
			// 
			// _keyComboBox
			// 
			this._keyComboBox.BackColor = System.Drawing.Color.Red;
			this._keyComboBox.Enabled = false;
			this._keyComboBox.Location = new System.Drawing.Point(33, 5);
			this._keyComboBox.Name = "_keyComboBox";
			this._keyComboBox.Size = new System.Drawing.Size(48, 21);
			this._keyComboBox.TabIndex = 4;
			this._keyComboBox.TabStop = false;
			// 
			// CalendarCategoryControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CalendarCategoryControl";
			this.Size = new System.Drawing.Size(776, 432);
			this._detailPanel.ResumeLayout(false);
			this._detailCenterPanel.ResumeLayout(false);
			this._detailBottomPanel.ResumeLayout(false);
			this._detailBottomPanel.PerformLayout();
			this._detailBorderPanel.ResumeLayout(false);
			this._listPanel.ResumeLayout(false);
			this._listCenterPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
			this._listBorderPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._calendarCategoryUltraText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._calendarCategoryErrorProvider)).EndInit();
			this._calendarCategoryPanel.ResumeLayout(false);
			this._calendarCategoryPanel.PerformLayout();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._colorPicker)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarCategoryControl"/> class.
		/// </summary>
		public CalendarCategoryControl()
		{
			// Must run first, because the lines below configure _colorPicker and
			// _calendarCategoryUltraText, which it creates.
			InitializeComponent();

			_facade = new CalendarCategorySetupFacade();
			_facade.DataSetName = "Calendar_Category";
			// An invariant DataSet locale keeps the facade's string comparisons and formatting
			// independent of the user's culture.
			_facade.Locale = CultureInfo.InvariantCulture;

			_facade.IsDirtyChanged += facade_IsDirtyChanged;

			// Replaces the designer's Color.Empty so the picker shows Goldenrod until a bound
			// value arrives.
			var color = Color.FromKnownColor(KnownColor.Goldenrod);
			_colorPicker.DefaultColor = color;
			_colorPicker.Color = color;

			// Limits typing to the description column's precision, so the editor cannot hold text
			// longer than the column accepts.
			_calendarCategoryUltraText.MaxLength = E.Description.Precision;
		}

		/// <summary>
		/// Gets a value indicating whether the underlying list is empty.
		/// </summary>
		/// <value><c>true</c> if the underlying list is empty; otherwise, <c>false</c>.</value>
		public bool IsListEmpty
		{
			get { return _listUltraGrid.Rows.Count <= 0; }
		}

		/// <summary>
		/// Performs the translation.
		/// </summary>
		public override void PerformTranslation()
		{
			var culture = Formatter.CurrentUICulture;

			// One plural caption serves as both the dock tab text and the control text.
			string plural = DesktopEntityExtensions.GetPluralCaption(culture, "Calendar_Category");
			ListDockText = plural;
			Text = plural;

			_idHeaderLabel.Text = Resources.Strings.CalendarCategoryControl_Identification;
			_descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Calendar_Category", (string)E.Description);
			_colorLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Calendar_Category", (string)E.Color);

			// Applies translated captions to the facade table's columns, so the error provider's
			// messages use localized names.
			DesktopEntityExtensions.SetCaptions(culture, _facade.CalendarCategoryTable, E.Instance);

			base.PerformTranslation();
		}

		public void RefreshData()
		{
			// Proceeds only when the base Save(true) reports success. The list is then reloaded
			// and, if the detail manager has a current row (position not -1), that row's key is
			// reloaded into the facade.
			if (Save(true))
			{
				ListFacade.Instance.LoadList("Calendar_Category", true);
				if (_itemBindingManager.Position >= 0)
				{
					int key = (int)((DataRowView)_itemBindingManager.Current).Row[(string)E.CalendarCategoryKey];
					_facade.Load(key);
				}
			}
		}

		public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
			setupLinkInfo.ListActiveRow = _listUltraGrid.ActiveRow;
		}

		public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
		{
			base.SetLinkInfo(setupLinkInfo);
			ActivateRow(setupLinkInfo);
		}

		/// <summary>
		/// Called when the edit state changed.
		/// </summary>
		/// <param name="enabled">if set to <c>true</c> the new edit state is enabled; otherwise, <c>false</c>.</param>
		protected override void OnEditStateChanged(bool enabled)
		{
			// Both editors switch together, so the detail panel is either fully editable or fully
			// read-only.
			bool isReadOnly = !enabled;
			_calendarCategoryUltraText.ReadOnly = isReadOnly;
			_colorPicker.ReadOnly = isReadOnly;

			if (enabled)
			{
				bool tryFirstControl = true;

				// When adding, focus always moves to the first tab stop; when editing an existing
				// item, it moves only if focus is not already inside the detail panel.
				if (!AddingItem)
				{
					tryFirstControl = !IsDescendent(_detailCenterPanel, ActiveControl);
				}

				if (tryFirstControl)
				{
					var control = FindNextTabStop(this, _detailCenterPanel);
					control.Focus();
				}
			}

			base.OnEditStateChanged(enabled);
		}

		/// <summary>
		/// Called when [get delete prompt].
		/// </summary>
		/// <returns>System.String.</returns>
		protected override string OnGetDeletePrompt()
		{
			return SetupStrings.CalendarCategoryControl_DeletePrompt;
		}

		/// <summary>
		/// Called when [get delete failure prompt].
		/// </summary>
		/// <returns>System.String.</returns>
		protected override string OnGetDeleteFailurePrompt()
		{
			return SetupStrings.CalendarCategoryControl_DeleteFailurePrompt;
		}

		/// <summary>
		/// Called when [get save prompt].
		/// </summary>
		/// <returns>System.String.</returns>
		protected override string OnGetSavePrompt()
		{
			return SetupStrings.CalendarCategoryControl_SavePrompt;
		}

		/// <summary>
		/// Called when [get save failure prompt].
		/// </summary>
		/// <param name="showConfirmationPrompt">if set to <c>true</c> [show confirmation prompt].</param>
		/// <returns>System.String.</returns>
		protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
		{
			// Error Checking, do we have facade error or any errors in the provider
			string error = _facade.GetRowError();
			// Row errors take precedence, then column errors, and only then the base prompt.
			if (error.Length > 0 || _calendarCategoryErrorProvider.HasErrors)
			{
				return error;
			}

			error = _facade.GetColumnError();
			if (error.Length > 0)
			{
				return error;
			}

			return base.OnGetSaveFailurePrompt(showConfirmationPrompt);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.UserControl.Load"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The off-screen position hides the key combo while it keeps taking part in data
			// binding.
			_keyComboBox.Left = -100;

			if (!DesignMode)
			{
				// The facade must be initialized and the list loaded before the first key is read;
				// with an empty list the facade is left without a row.
				_facade.Initialize();
				ListFacade.Instance.LoadList("Calendar_Category", true);

				var table = ListFacade.Instance.Tables["Calendar_Category"];
				if (table.Rows.Count > 0)
				{
					int firstKey = (int)table.Rows[0][(string)E.CalendarCategoryKey];
					_facade.Load(firstKey);
				}

				SetItemTableName("Calendar_Category");
				// BindingContext returns one manager per data source and member pair, so these are
				// the same managers the grid and editors below use.
				_itemBindingManager = BindingContext[_facade, "Calendar_Category"];
				_listBindingManager = BindingContext[ListFacade.Instance, "Calendar_Category"];

				DataBindingManagers.Add(_itemBindingManager);
				ListBindingManagers.Add(_listBindingManager);

				_listUltraGrid.DataMember = "Calendar_Category";
				_listUltraGrid.DataSource = ListFacade.Instance;

				_calendarCategoryUltraText.DataBindings.Add(new Binding("Text", _facade, "Calendar_Category." + (string)E.Description));
				_calendarCategoryErrorProvider.DataMember = "Calendar_Category";
				_calendarCategoryErrorProvider.DataSource = _facade;

				//
				//  When I use a normal bind this control freaks like I'm doing something
				//  wrong.  So, I decided to handle it myself through the parse and format
				//  events.
				//
				var colorBinding = new Binding("Color", _facade, "Calendar_Category." + (string)E.Color, true);
				// Format turns the stored int into a Color for the picker, and Parse turns the
				// picked Color back into an int.
				colorBinding.Format += colorBinding_Format;
				colorBinding.Parse += colorBinding_Parse;
				_colorPicker.DataBindings.Add(colorBinding);

				// The combo's items come from the detail manager, while SelectedValue follows the
				// list's current key, so a key from the list selects the matching detail item.
				_keyComboBox.DataSource = new CurrencyManagerListSource(_itemBindingManager);
				_keyComboBox.DisplayMember = E.CalendarCategoryKey;
				_keyComboBox.ValueMember = E.CalendarCategoryKey;
				_keyComboBox.DataBindings.Add("SelectedValue", ListFacade.Instance, StringFormatter.Format("{0}.{1}", "Calendar_Category", (string)E.CalendarCategoryKey));
			}
		}

		protected override bool OnLoadItem(int primaryKey, bool showMessage)
		{
			// The facade is loaded before the base runs, so the base sees the new detail row.
			_facade.Load(primaryKey);
			return base.OnLoadItem(primaryKey, showMessage);
		}

		/// <summary>Called when the undo function has been requested for custom implementation.</summary>
		protected override bool OnUndo()
		{
			_facade.Undo();
			return base.OnUndo();
		}

		/// <summary>Called when the current row is validated.</summary>
		protected override bool OnValidateCurrentRow()
		{
			// A position of -1 means no current row, and either missing row fails the check below.
			DataRowView activeRow = null;
			if (_listBindingManager.Position >= 0)
				activeRow = _listBindingManager.Current as DataRowView;

			DataRowView currentRow = null;
			if (_itemBindingManager.Position >= 0)
				currentRow = _itemBindingManager.Current as DataRowView;

			DataColumnDescriptor column = E.CalendarCategoryKey;

			// For example, list key 7 against detail key 9 shows the message, refreshes the data
			// and rejects the row.
			if (activeRow == null || currentRow == null || !activeRow[(string)column].Equals(currentRow[(string)column]))
			{
				MessageBox.Show(
					FindForm(),
					SetupStrings.CalendarCategoryControl_CategoryNotAvailable,
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK);
				RefreshData();
				return false;
			}

			return true;
		}

		protected override bool OnDelete()
		{
			var view = (DataRowView)_itemBindingManager.Current;
			var keyToDelete = (int)view[(string)E.CalendarCategoryKey];

			UltraGridRow row = null;
			// The neighbor is chosen before deleting. With three rows and index 2 active, the
			// previous row (index 1) is taken; with a single row, none is taken.
			if (_listUltraGrid.ActiveRow.Index < _listUltraGrid.Rows.Count - 1)
			{
				row = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1]; // Move to Next Item
			}
			else if (_listUltraGrid.ActiveRow.Index > 0)
			{
				row = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1]; // Move to Previous Item
			}

			// On success the facade loads the neighbor, rows with the deleted key are filtered out
			// of the list table, and the neighbor is activated in the grid.
			if (_facade.Delete(E.Instance, keyToDelete))
			{
				if (row != null)
					_facade.Load((int)row.Cells[(string)E.CalendarCategoryKey].Value);

				var table = ListFacade.Instance.Tables["Calendar_Category"];
				foreach (var deleteRow in table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", E.CalendarCategoryKey, keyToDelete)))
				{
					table.Rows.Remove(deleteRow);
				}

				if (row != null)
					row.Activate();

				return true;
			}

			// Roll-back the changes, we want to keep this as is
			_facade.RejectChanges();
			_keyComboBox.SelectedValue = keyToDelete;

			return false;
		}

		protected override bool OnSave()
		{
			// The list row is captured before saving, so the saved values can be copied into it.
			var view = (DataRowView)_listBindingManager.Current;

			if (_facade.Save())
			{
				string description = _calendarCategoryUltraText.Text;

				CompareInfo compare = Formatter.CurrentCulture.CompareInfo;

				// Finds the saved row by a culture-aware comparison of its description with the
				// editor text; with duplicate descriptions the first match wins.
				foreach (DataRow row in _facade.Tables["Calendar_Category"].Rows)
				{
					if (compare.Compare(row.Field<string>((string)E.Description), description) == 0)
					{
						view[(string)E.CalendarCategoryKey] = row[(string)E.CalendarCategoryKey];
						view[(string)E.Description] = row[(string)E.Description];
						view[(string)E.Color] = row[(string)E.Color];
						// Ending the edit and accepting changes leaves the list row unmodified, so
						// it is not treated as pending.
						_listBindingManager.EndCurrentEdit();
						view.Row.AcceptChanges();
						return true;
					}
				}

				// If no saved row matches the description, the whole list is reloaded instead.
				ListFacade.Instance.LoadList("Calendar_Category", true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Called when [add item].
		/// </summary>
		/// <param name="newItem">The new item.</param>
		protected override void OnAddItem(string newItem)
		{
			base.OnAddItem(newItem);

			// An empty newItem leaves the description editor unchanged.
			if (newItem.Length > 0)
			{
				_calendarCategoryUltraText.Text = newItem;
			}
		}

		protected override bool OnAdd()
		{
			// The key is allocated before any rows are added. Only the detail managers' new rows
			// receive it; the list row gets its key later in OnSave.
			int primaryKey = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(E.Instance);

			foreach (BindingManagerBase manager in ListBindingManagers)
			{
				manager.AddNew();
			}

			foreach (BindingManagerBase manager in DataBindingManagers)
			{
				manager.AddNew();
				((DataRowView)manager.Current)[(string)E.CalendarCategoryKey] = primaryKey;
			}

			return true;
		}

		#region EventHandlers

		private void facade_IsDirtyChanged(object sender, EventArgs e)
		{
			// Forwards the facade's dirty flag, so edits made through bindings mark the screen
			// dirty.
			SetDirty(_facade.IsDirty);
		}

		private void colorBinding_Parse(object sender, ConvertEventArgs e)
		{
			// Converts a picked Color to the stored int. For example, red (255, 0, 0) becomes 255,
			// since ToWin32 packs red into the low byte. Values of other types pass through
			// unchanged.
			if (e.DesiredType == typeof(int))
			{
				if (e.Value is Color)
				{
					var color = (Color)e.Value;
					e.Value = ColorTranslator.ToWin32(color);
				}
			}
		}

		private void colorBinding_Format(object sender, ConvertEventArgs e)
		{
			// Converts the stored int back to a Color for the picker. DBNull and any other non-int
			// value pass through unchanged.
			if (e.DesiredType == typeof(Color))
			{
				if (e.Value is int)
				{
					var color = (int)e.Value;
					e.Value = ColorTranslator.FromWin32(color);
				}
			}
		}

		#endregion
		/// <summary>
		/// Implements the interface property explicitly by forwarding to the control's own Size.
		/// </summary>
		Size ISetupScreenControl.Size
		{
			get { return Size; }
			set { Size = value; }
		}
	}
}
