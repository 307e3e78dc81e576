/*
 * Edits the custom field definitions that belong to one owner table and category, as a
 * list-and-detail setup screen. The list grid is bound to the shared ListFacade Custom_Field
 * table, filtered by owner table key and category. The detail editors are bound to a
 * CustomFieldSetup facade that loads one field at a time, and the two currency managers are
 * compared to detect when the list selection and the detail row disagree. Binding happens only
 * once OnLoad has run and OwnerTableInfo is set, in either order. Saving and deleting renumber the
 * sibling fields' sort values, and the chosen field type decides whether the length, scale or list
 * rows are shown.
 */
using System;
using static TelveTro.PracticeSchema.TableModules.CustomField;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
	public class CustomFieldSetupControl : DoubleSetupControl, ISetupScreenControl
	{
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private SmartCalculatorDropDown _scaleCalculatorDropDown;
		private CaptionLabel _scaleLabel;
		/// <summary>
		/// Set in OnLoad after the facade is initialized; the OwnerTableInfo setter binds only when
		/// this is true.
		/// </summary>
		private bool _loaded;
		/// <summary>
		/// Detail manager over the facade's Custom_Field table; null until BindControls runs.
		/// </summary>
		private CurrencyManager _customFieldBindingManager;
		/// <summary>
		/// List manager over ListFacade's Custom_Field view; its RowFilter is set by UpdateFilter.
		/// </summary>
		private CurrencyManager _customFieldListBindingManager;
		private UltraTextEditor _descriptionUltraTextEditor;
		private CaptionLabel _descriptionLabel;
		private CaptionLabel _typeLabel;
		private CaptionLabel _lengthLabel;
		private CaptionLabel _listLabel;
		private SmartCalculatorDropDown _lengthCalculatorDropDown;
		private UltraTextEditor _listUltraTextEditor;
		private CommonDropDownList _typeDropDownList;
		private Button _listButton;
		private readonly TelveTro.Practice.Core.Facade.CustomFieldSetup _facade;
		private Panel _customFieldPanel;
		private CaptionHeaderLabel _identificationHeaderLabel;
		private CaptionHeaderLabel _customFieldInfoHeaderLabel;
		private Practice.Controls.PracticeErrorProvider _errorProvider;
		private SmartCalculatorDropDown _sortCalculatorDropDown;
		private CaptionLabel _sortLabel;
		/// <summary>
		/// Hidden combo whose items come from the detail manager and whose SelectedValue is bound
		/// to the list's current key. A non-null DataSource is also how the OwnerTableInfo setter
		/// tells that binding has already happened.
		/// </summary>
		private ComboBox _keyComboBox;
		private TableLayoutPanel _tableLayoutPanel;
		/// <summary>
		/// The length (1 to 4000) and scale (0 to 10) limits set here are read back by
		/// PerformTranslation for the label text, which throws if either limit is missing. Rows 5
		/// to 7 of the table layout hold scale, length and list, and SetEditState collapses them to
		/// zero height.
		/// </summary>
		private void InitializeComponent()
		{
			int minimumLength = 1;
			int maximumLength = 4000;
			int maximumScale = 10;
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			_descriptionUltraTextEditor = new UltraTextEditor();
			_descriptionLabel = new CaptionLabel();
			_typeLabel = new CaptionLabel();
			_lengthLabel = new CaptionLabel();
			_listLabel = new CaptionLabel();
			_lengthCalculatorDropDown = new SmartCalculatorDropDown();
			_listUltraTextEditor = new UltraTextEditor();
			_typeDropDownList = new CommonDropDownList();
			_listButton = new Button();
			_customFieldPanel = new Panel();
			_tableLayoutPanel = new TableLayoutPanel();
			_scaleCalculatorDropDown = new SmartCalculatorDropDown();
			_scaleLabel = new CaptionLabel();
			_identificationHeaderLabel = new CaptionHeaderLabel();
			_sortLabel = new CaptionLabel();
			_sortCalculatorDropDown = new SmartCalculatorDropDown();
			_customFieldInfoHeaderLabel = new CaptionHeaderLabel();
			_errorProvider = new Practice.Controls.PracticeErrorProvider();
			_keyComboBox = new ComboBox();
			_detailPanel.SuspendLayout();
			_detailCenterPanel.SuspendLayout();
			_detailBottomPanel.SuspendLayout();
			_detailBorderPanel.SuspendLayout();
			_listPanel.SuspendLayout();
			_listCenterPanel.SuspendLayout();
			((ISupportInitialize)(_listUltraGrid)).BeginInit();
			_listBorderPanel.SuspendLayout();
			((ISupportInitialize)(_descriptionUltraTextEditor)).BeginInit();
			((ISupportInitialize)(_lengthCalculatorDropDown)).BeginInit();
			((ISupportInitialize)(_listUltraTextEditor)).BeginInit();
			((ISupportInitialize)(_typeDropDownList)).BeginInit();
			_customFieldPanel.SuspendLayout();
			_tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(_scaleCalculatorDropDown)).BeginInit();
			((ISupportInitialize)(_sortCalculatorDropDown)).BeginInit();
			((ISupportInitialize)(_errorProvider)).BeginInit();
			SuspendLayout();
			//
			// _detailPanel
			//
			_detailPanel.BackColor = Color.FromArgb(195, 218, 249);
			_detailPanel.Size = new System.Drawing.Size(556, 454);
			//
			// _detailCenterPanel
			//
			_detailCenterPanel.BackColor = SystemColors.ControlLightLight;
			_detailCenterPanel.Controls.Add(_customFieldPanel);
			_detailCenterPanel.Size = new System.Drawing.Size(550, 389);
			//
			// _detailTopPanel
			//
			_detailTopPanel.BackColor = SystemColors.Control;
			_detailTopPanel.Size = new System.Drawing.Size(550, 32);
			_detailTopPanel.Visible = false;
			//
			// _detailBottomPanel
			//
			_detailBottomPanel.Controls.Add(_keyComboBox);
			_detailBottomPanel.Location = new System.Drawing.Point(0, 423);
			_detailBottomPanel.Size = new System.Drawing.Size(552, 31);
			_detailBottomPanel.Controls.SetChildIndex(_keyComboBox, 0);
			//
			// _detailBorderPanel
			//
			_detailBorderPanel.BackColor = Color.FromArgb(0, 45, 150);
			_detailBorderPanel.Size = new System.Drawing.Size(552, 423);
			//
			// _listPanel
			//
			_listPanel.BackColor = Color.FromArgb(195, 218, 249);
			_listPanel.Size = new System.Drawing.Size(212, 454);
			//
			// _listCenterPanel
			//
			_listCenterPanel.BackColor = SystemColors.Control;
			_listCenterPanel.Size = new System.Drawing.Size(210, 392);
			//
			// _listUltraGrid
			//
			_listUltraGrid.Cursor = Cursors.Default;
			_listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
			_listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
			_listUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			_listUltraGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
			_listUltraGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			_listUltraGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			_listUltraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			_listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
			_listUltraGrid.DisplayLayout.Override.NullText = "";
			appearance1.BackColor = SystemColors.Control;
			_listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
			appearance2.BackColor = SystemColors.Window;
			appearance2.BorderColor = SystemColors.ControlDark;
			_listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
			_listUltraGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			_listUltraGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
			_listUltraGrid.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowSelectorsOnly;
			_listUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
			_listUltraGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
			_listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
			_listUltraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
			_listUltraGrid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
			_listUltraGrid.DisplayLayout.ViewStyle = ViewStyle.MultiBand;
			_listUltraGrid.Size = new System.Drawing.Size(210, 392);
			//
			// _listBorderPanel
			//
			_listBorderPanel.BackColor = Color.FromArgb(0, 45, 150);
			_listBorderPanel.Size = new System.Drawing.Size(212, 423);
			//
			// _descriptionUltraTextEditor
			//
			_tableLayoutPanel.SetColumnSpan(_descriptionUltraTextEditor, 3);
			_descriptionUltraTextEditor.Dock = DockStyle.Fill;
			_descriptionUltraTextEditor.Location = new System.Drawing.Point(115, 39);
			_descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			_descriptionUltraTextEditor.Size = new System.Drawing.Size(409, 21);
			_descriptionUltraTextEditor.TabIndex = 2;
			//
			// _descriptionLabel
			//
			_descriptionLabel.AutoSize = true;
			_descriptionLabel.Dock = DockStyle.Fill;
			_descriptionLabel.Location = new System.Drawing.Point(19, 36);
			_descriptionLabel.Name = "_descriptionLabel";
			_descriptionLabel.Size = new System.Drawing.Size(90, 28);
			_descriptionLabel.TabIndex = 1;
			//
			// _typeLabel
			//
			_typeLabel.AutoSize = true;
			_typeLabel.Dock = DockStyle.Fill;
			_typeLabel.Location = new System.Drawing.Point(19, 92);
			_typeLabel.Name = "_typeLabel";
			_typeLabel.Size = new System.Drawing.Size(90, 28);
			_typeLabel.TabIndex = 4;
			//
			// _lengthLabel
			//
			_lengthLabel.AutoSize = true;
			_lengthLabel.Dock = DockStyle.Fill;
			_lengthLabel.Location = new System.Drawing.Point(19, 176);
			_lengthLabel.Name = "_lengthLabel";
			_lengthLabel.Size = new System.Drawing.Size(90, 28);
			_lengthLabel.TabIndex = 6;
			//
			// _listLabel
			//
			_listLabel.AutoSize = true;
			_listLabel.Dock = DockStyle.Fill;
			_listLabel.Location = new System.Drawing.Point(19, 204);
			_listLabel.Name = "_listLabel";
			_listLabel.Size = new System.Drawing.Size(90, 28);
			_listLabel.TabIndex = 10;
			//
			// _lengthCalculatorDropDown
			//
			_lengthCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Numeric;
			_lengthCalculatorDropDown.Dock = DockStyle.Fill;
			_lengthCalculatorDropDown.Location = new System.Drawing.Point(115, 179);
			_lengthCalculatorDropDown.MinValue = minimumLength;
			_lengthCalculatorDropDown.MaxValue = maximumLength;
			_lengthCalculatorDropDown.DecimalDigits = 0;
			_lengthCalculatorDropDown.Name = "_lengthCalculatorDropDown";
			_lengthCalculatorDropDown.Size = new System.Drawing.Size(189, 21);
			_lengthCalculatorDropDown.TabIndex = 7;
			//
			// _listUltraTextEditor
			//
			_tableLayoutPanel.SetColumnSpan(_listUltraTextEditor, 2);
			_listUltraTextEditor.Dock = DockStyle.Fill;
			_listUltraTextEditor.Location = new System.Drawing.Point(115, 207);
			_listUltraTextEditor.Name = "_listUltraTextEditor";
			_listUltraTextEditor.ReadOnly = true;
			_listUltraTextEditor.Size = new System.Drawing.Size(384, 21);
			_listUltraTextEditor.TabIndex = 11;
			_listUltraTextEditor.TabStop = false;
			//
			// _typeDropDownList
			//
			_typeDropDownList.AllowPopupMenu = false;
			_typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			appearance3.BackColor = SystemColors.Control;
			_typeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance3;
			_typeDropDownList.Dock = DockStyle.Fill;
			_typeDropDownList.Location = new System.Drawing.Point(115, 95);
			_typeDropDownList.Name = "_typeDropDownList";
			_typeDropDownList.Size = new System.Drawing.Size(189, 22);
			_typeDropDownList.TabIndex = 5;
			_typeDropDownList.ValueMember = "custom_field_type_KEY";
			_typeDropDownList.InitializeLayout += _typeDropDownList_InitializeLayout;
			_typeDropDownList.ValueChanged += _typeDropDownListEditor_ValueChanged;
			//
			// _listButton
			//
			_listButton.FlatStyle = FlatStyle.System;
			_listButton.Location = new System.Drawing.Point(502, 207);
			_listButton.Margin = new Padding(0, 3, 0, 0);
			_listButton.Name = "_listButton";
			_listButton.Size = new System.Drawing.Size(22, 22);
			_listButton.TabIndex = 10;
			_listButton.Click += _listButton_Click;
			//
			// _customFieldPanel
			//
			_customFieldPanel.Controls.Add(_tableLayoutPanel);
			_customFieldPanel.Dock = DockStyle.Fill;
			_customFieldPanel.Location = new System.Drawing.Point(5, 5);
			_customFieldPanel.Name = "_customFieldPanel";
			_customFieldPanel.Size = new System.Drawing.Size(540, 379);
			_customFieldPanel.TabIndex = 0;
			//
			// _tableLayoutPanel
			//
			_tableLayoutPanel.AutoScroll = true;
			_tableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(410, 179);
			_tableLayoutPanel.AutoSize = true;
			_tableLayoutPanel.ColumnCount = 6;
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 8.0f));
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.AutoSize));
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 50.0f));
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 50.0f));
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 25.0f));
			_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 13.0f));
			_tableLayoutPanel.Controls.Add(_scaleCalculatorDropDown, 2, 5);
			_tableLayoutPanel.Controls.Add(_scaleLabel, 1, 5);
			_tableLayoutPanel.Controls.Add(_identificationHeaderLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_listButton, 4, 7);
			_tableLayoutPanel.Controls.Add(_listUltraTextEditor, 2, 7);
			_tableLayoutPanel.Controls.Add(_listLabel, 1, 7);
			_tableLayoutPanel.Controls.Add(_sortLabel, 1, 4);
			_tableLayoutPanel.Controls.Add(_sortCalculatorDropDown, 2, 4);
			_tableLayoutPanel.Controls.Add(_descriptionLabel, 1, 1);
			_tableLayoutPanel.Controls.Add(_descriptionUltraTextEditor, 2, 1);
			_tableLayoutPanel.Controls.Add(_customFieldInfoHeaderLabel, 0, 2);
			_tableLayoutPanel.Controls.Add(_lengthCalculatorDropDown, 2, 6);
			_tableLayoutPanel.Controls.Add(_typeLabel, 1, 3);
			_tableLayoutPanel.Controls.Add(_typeDropDownList, 2, 3);
			_tableLayoutPanel.Controls.Add(_lengthLabel, 1, 6);
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.Padding = new Padding(8, 8, 0, 0);
			_tableLayoutPanel.RowCount = 9;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28.0f));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 8.0f));
			_tableLayoutPanel.Size = new System.Drawing.Size(540, 379);
			_tableLayoutPanel.TabIndex = 0;
			//
			// _scaleCalculatorDropDown
			//
			_scaleCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Numeric;
			_scaleCalculatorDropDown.DecimalDigits = 0;
			_scaleCalculatorDropDown.Dock = DockStyle.Fill;
			_scaleCalculatorDropDown.Location = new System.Drawing.Point(115, 151);
			_scaleCalculatorDropDown.MaxValue = maximumScale;
			_scaleCalculatorDropDown.MinValue = 0m;
			_scaleCalculatorDropDown.Name = "_scaleCalculatorDropDown";
			_scaleCalculatorDropDown.Size = new System.Drawing.Size(189, 21);
			_scaleCalculatorDropDown.TabIndex = 8;
			//
			// _scaleLabel
			//
			_scaleLabel.AutoSize = true;
			_scaleLabel.Dock = DockStyle.Fill;
			_scaleLabel.Location = new System.Drawing.Point(19, 148);
			_scaleLabel.Name = "_scaleLabel";
			_scaleLabel.Size = new System.Drawing.Size(90, 28);
			_scaleLabel.TabIndex = 9;
			//
			// _identificationHeaderLabel
			//
			_tableLayoutPanel.SetColumnSpan(_identificationHeaderLabel, 6);
			_identificationHeaderLabel.Dock = DockStyle.Fill;
			_identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
			_identificationHeaderLabel.Name = "_identificationHeaderLabel";
			_identificationHeaderLabel.Size = new System.Drawing.Size(526, 28);
			_identificationHeaderLabel.TabIndex = 0;
			//
			// _sortLabel
			//
			_sortLabel.AutoSize = true;
			_sortLabel.Dock = DockStyle.Fill;
			_sortLabel.Location = new System.Drawing.Point(19, 120);
			_sortLabel.Name = "_sortLabel";
			_sortLabel.Size = new System.Drawing.Size(90, 28);
			_sortLabel.TabIndex = 6;
			//
			// _sortCalculatorDropDown
			//
			_sortCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Numeric;
			_sortCalculatorDropDown.DecimalDigits = 0;
			_sortCalculatorDropDown.Dock = DockStyle.Fill;
			_sortCalculatorDropDown.Location = new System.Drawing.Point(115, 123);
			_sortCalculatorDropDown.Name = "_sortCalculatorDropDown";
			_sortCalculatorDropDown.Size = new System.Drawing.Size(189, 21);
			_sortCalculatorDropDown.TabIndex = 7;
			//
			// _customFieldInfoHeaderLabel
			//
			_tableLayoutPanel.SetColumnSpan(_customFieldInfoHeaderLabel, 6);
			_customFieldInfoHeaderLabel.Dock = DockStyle.Fill;
			_customFieldInfoHeaderLabel.Location = new System.Drawing.Point(11, 64);
			_customFieldInfoHeaderLabel.Name = "_customFieldInfoHeaderLabel";
			_customFieldInfoHeaderLabel.Size = new System.Drawing.Size(526, 28);
			_customFieldInfoHeaderLabel.TabIndex = 3;
			//
			// _errorProvider
			//
			_errorProvider.ContainerControl = this;
			_errorProvider.DataMember = "Custom_Field";
			//
			// _keyComboBox
			//
			_keyComboBox.BackColor = Color.Red;
			_keyComboBox.Enabled = false;
			_keyComboBox.Location = new System.Drawing.Point(8, 8);
			_keyComboBox.Name = "_keyComboBox";
			_keyComboBox.Size = new System.Drawing.Size(64, 21);
			_keyComboBox.TabIndex = 74;
			_keyComboBox.TabStop = false;
			//
			// CustomFieldSetupControl
			//
			AutoScaleDimensions = new SizeF(6.0f, 13.0f);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "CustomFieldSetupControl";
			Size = new System.Drawing.Size(768, 480);
			_detailPanel.ResumeLayout(false);
			_detailCenterPanel.ResumeLayout(false);
			_detailBottomPanel.ResumeLayout(false);
			_detailBottomPanel.PerformLayout();
			_detailBorderPanel.ResumeLayout(false);
			_listPanel.ResumeLayout(false);
			_listCenterPanel.ResumeLayout(false);
			((ISupportInitialize)(_listUltraGrid)).EndInit();
			_listBorderPanel.ResumeLayout(false);
			((ISupportInitialize)(_descriptionUltraTextEditor)).EndInit();
			((ISupportInitialize)(_lengthCalculatorDropDown)).EndInit();
			((ISupportInitialize)(_listUltraTextEditor)).EndInit();
			((ISupportInitialize)(_typeDropDownList)).EndInit();
			_customFieldPanel.ResumeLayout(false);
			_customFieldPanel.PerformLayout();
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			((ISupportInitialize)(_scaleCalculatorDropDown)).EndInit();
			((ISupportInitialize)(_sortCalculatorDropDown)).EndInit();
			((ISupportInitialize)(_errorProvider)).EndInit();
			ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Both managers are assigned together in BindControls, so a non-null detail manager
		/// implies the list manager's PositionChanged handler was attached. The facade is created
		/// by this control and is disposed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                this.components?.Dispose();
                if (_customFieldBindingManager != null)
				{
					this._customFieldListBindingManager.PositionChanged -= this._customFieldListBindingManager_PositionChanged;
				}
				_facade.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Construction and Finalization

		/// <summary>
		/// Upper bound for the sort editor and for OnSave's check. GetMaxSortNumber sets it to the
		/// sibling count, and OnAdd raises it by one so a new row can take the next slot.
		/// </summary>
		private int _maxSortValueAllowed = 1;
        private string _category;
        private TableInfo _ownerTableInfo;

        /// <summary>
        /// The facade must exist before the error provider can use it as its data source, which is
        /// why it is created after InitializeComponent.
        /// </summary>
        public CustomFieldSetupControl()
		{
			InitializeComponent();
			this._facade = new TelveTro.Practice.Core.Facade.CustomFieldSetup();
			this._facade.DataSetName = "NewDataSet";
			this._facade.Locale = CultureInfo.InvariantCulture;
			_errorProvider.DataSource = _facade;

			//---- Set Max Lengths ---------
            _descriptionUltraTextEditor.MaxLength = DescriptionColumnDescriptor.MaxLength;

            // Disable tri-state sorting for the list grid
            _listUltraGrid.AllowSortTripleState = false;

            // Overrides the designer's SortSingle so OnSortChanging can add description as a
            // secondary key.
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
		}
		#endregion

		#region Properties


		/// <summary>
		/// Uses reference equality, so assigning a different instance of the same table still
		/// triggers work. When already bound it only refilters; otherwise it binds if OnLoad has
		/// already run, and OnLoad binds if the table arrives first.
		/// </summary>
		[DefaultValue(null), CanBeNull]
		public TableInfo OwnerTableInfo
		{
			get { return _ownerTableInfo; }
			set
			{
				if (!ReferenceEquals(_ownerTableInfo, value))
				{
					_ownerTableInfo = value;

					if (this._keyComboBox.DataSource != null)
					{
						this.UpdateFilter();
					}
					else if (_ownerTableInfo != null && _loaded)
					{
                        BindControls();
                        GetNextSortValue();
                    }
				}
			}
		}

        public string Category
        {
            get { return _category; }
            // A null category is treated as an empty string everywhere it is filtered or stored;
            // UpdateFilter does nothing while no owner table is set.
            set
            {
                if (_category != value)
                {
                    _category = value;
                    UpdateFilter();
                }
            }
        }

		#endregion

		#region Methods

        System.Drawing.Size ISetupScreenControl.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }

		/// <summary>
		/// Refreshes only if the pending save succeeds. It then reloads the list and the sort
		/// limits and, when a detail row is current, reloads that field by key so its groupings and
		/// list text are fresh.
		/// </summary>
		public void RefreshData()
		{
			if (this.Save(true))
			{
				ListFacade.Instance.LoadList("Custom_Field", true);
				GetNextSortValue();

				if (_customFieldBindingManager.Position >= 0)
				{
					var customFieldRowView = (DataRowView)_customFieldBindingManager.Current;
					var customFieldKey = (int)customFieldRowView.Row[CustomFieldEntity.CustomFieldKey];
					_facade.Load(customFieldKey);
					this.RefreshListValues();
				}
			}
		}

        /// <summary>
        /// Passes the active grid row's key, or null when nothing is active.
        /// </summary>
        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            if (_listUltraGrid.ActiveRow == null)
            {
                setupLinkInfo.InitialItemKey = null;
                return;
            }

            setupLinkInfo.InitialItemKey = _listUltraGrid.ActiveRow.Cells[CustomFieldEntity.CustomFieldKey].Value;
        }

        /// <summary>
        /// Linear search by key using object.Equals, so the stored key must be of the same boxed
        /// type as the cell value (a boxed int 5 does not equal a boxed long 5). Without a match it
        /// falls back to the first row, and with no rows it leaves the selection as is.
        /// </summary>
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            foreach (var row in _listUltraGrid.Rows)
            {
                var index = row.Cells[CustomFieldEntity.CustomFieldKey].Value;
                if (index.Equals(setupLinkInfo.InitialItemKey))
                {
                    _listUltraGrid.ActiveRow = row;
                    return;
                }
            }

            if (_listUltraGrid.Rows.Count > 0) _listUltraGrid.ActiveRow = _listUltraGrid.Rows[0];
        }



        public override void PerformTranslation()
		{
			CultureInfo culture = Formatter.CurrentUICulture;

            // The title is empty when no owner table is set; see GetTitle.
            string title = GetTitle(OwnerTableInfo == null ? String.Empty : OwnerTableInfo.Name, this.Category);

			Text = title;
			ListDockText = title;

			_descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Custom_Field", CustomFieldEntity.Description);
            _typeLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Custom_Field", CustomFieldEntity.CustomFieldTypeKey);

			// The length and scale labels show their allowed ranges, so both limits must be
			// configured.
			if (!_lengthCalculatorDropDown.MinValue.HasValue ||
				!_lengthCalculatorDropDown.MaxValue.HasValue ||
				!_scaleCalculatorDropDown.MinValue.HasValue ||
				!_scaleCalculatorDropDown.MaxValue.HasValue)
			{
				throw new InvalidOperationException("Length and scale controls must have MinValue and MaxValue");
			}

			_lengthLabel.Text = StringFormatter.Format(
				Strings.CustomFieldSetupControl_LengthWithSizeLimit,
				DesktopEntityExtensions.GetCaption(culture, "Custom_Field", CustomFieldEntity.Length),
				Formatter.FormatNumber(_lengthCalculatorDropDown.MinValue.Value, Formatter.CurrentCulture, 0),
				Formatter.FormatNumber(_lengthCalculatorDropDown.MaxValue.Value, Formatter.CurrentCulture, 0));

			_scaleLabel.Text = StringFormatter.Format(
				Strings.CustomFieldSetupControl_ScaleWithSizeLimit,
				DesktopEntityExtensions.GetCaption(culture, "Custom_Field", CustomFieldEntity.Scale),
				Formatter.FormatNumber(_scaleCalculatorDropDown.MinValue.Value, Formatter.CurrentCulture, 0),
				Formatter.FormatNumber(_scaleCalculatorDropDown.MaxValue.Value, Formatter.CurrentCulture, 0));

			_listLabel.Text = Strings.CustomFieldSetupControl_ListItems;
			_identificationHeaderLabel.Text = Strings.CustomFieldSetupControl_Identification;

			SetSortLabelText();

			_customFieldInfoHeaderLabel.Text = Strings.CustomFieldSetupControl_CustomFieldInformation;

			_listButton.Text = Strings.Ellipsis;

			DesktopEntityExtensions.SetCaptions(culture, _facade.CustomFieldTable, CustomFieldEntity.Instance);
			DesktopEntityExtensions.SetCaptions(culture, _facade.CustomGroupingTable, CustomGroupingEntity.Instance);

			base.PerformTranslation();
		}

		/// <summary>
		/// Returns an empty string for a null or empty table name.
		/// </summary>
		public static string GetTitle(string tableName, string category)
		{
			var title = String.Empty;
			if (!String.IsNullOrEmpty(tableName))
			{
				var tableNameSingular = GetTableNameSingular(tableName, category);
				title = StringFormatter.Format(Strings.CustomFieldSetupControl_TokenWithCustomFields, tableNameSingular);
			}

			return title;
		}

        /// <summary>
        /// Sheet_Entry and Ledger_Entry have fixed names, Schedule_Item and Interaction are named
        /// by the glossary translation of the category, and any other table uses its caption.
        /// </summary>
        private static string GetTableNameSingular(string ownerTableName, string category)
        {
            switch (ownerTableName)
            {
                case "Sheet_Entry":
                    return SetupStrings.CustomFieldSetupControl_TimeExpenseEntry;
                case "Ledger_Entry":
                    return SetupStrings.CustomFieldSetupControl_ReceiptAdjustmentEntry;
                case "Schedule_Item":
                case "Interaction":
                    return GlossaryTerms.Instance.Translate(category);
                default:
                    return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, ownerTableName);
            }
        }

		protected override string OnGetDeletePrompt()
		{
			return SetupStrings.CustomFieldSetupControl_DeletePrompt;
		}

		protected override string OnGetSavePrompt()
		{
			return SetupStrings.CustomFieldSetupControl_SavePrompt;
		}

		/// <summary>
		/// Prefers the facade's row error. The column error, and then the base prompt, are
		/// consulted only when there is no row error, no error-provider error and no grouping-table
		/// error.
		/// </summary>
		protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
		{
			var errorMessage = _facade.GetRowError();
			if (!(errorMessage.Length > 0 || _errorProvider.HasErrors || CheckForListErrors()))
			{
				errorMessage = _facade.GetColumnError();
				if (errorMessage.Length <= 0)
					errorMessage = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
			}

			return errorMessage;
		}

		/// <summary>
		/// Returns the first non-empty row error in the facade's Custom_Field table, otherwise the
		/// generic delete-failure text.
		/// </summary>
		protected override string OnGetDeleteFailurePrompt()
		{
			DataTable table = _facade.Tables["Custom_Field"];
			if (table.HasErrors)
			{
				var rows = table.GetErrors();
				foreach (var row in rows)
				{
					if (row.RowError.Length > 0)
						return row.RowError;
				}
			}

			return SetupStrings.CustomFieldSetupControl_DeleteFailurePrompt;
		}

		/// <summary>
		/// A custom Yes/No warning, with No as the default, is shown only when the field already
		/// has stored custom values; otherwise the base prompt applies.
		/// </summary>
		protected override bool OnShowDeletePrompt()
		{
            var row = (DataRowView) _customFieldBindingManager.Current;

            if (_facade.HasCustomValue((int)row[CustomFieldEntity.CustomFieldKey]))
			{
				//We must validate the current row so our error is not overwritten by the error on the row.
				if (!this.OnValidateCurrentRow())
				{
					return false;
				}

                var tableName = TableInfo.ForKey((int)row[CustomFieldEntity.TableInformationKey]).Name;

			    // IsDefined matches the enum name exactly while Parse ignores case, so only an
			    // exact match is replaced by the glossary plural.
			    if (Enum.IsDefined(typeof(CustomTerm), tableName))
                {
                    var customTerm = (CustomTerm)Enum.Parse(typeof(CustomTerm), tableName, true);
                    tableName = GlossaryTerms.Instance.GetGlossaryTerm(customTerm).Plural;
                }

                string message = StringFormatter.Format(Strings.CustomFieldSetupControl_DeleteWarningWithConfirmationMessage, row.Row.Field<string>(CustomFieldEntity.Description), tableName);

				DialogResult result = MessageBox.Show(this.FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

				return result == DialogResult.Yes;
			}

			return base.OnShowDeletePrompt();
		}

		/// <summary>
		/// Requires an active grid row. The row to land on after deletion is the one below, else
		/// the one above, else none when this is the only row.
		/// </summary>
		protected override bool OnDelete()
		{
            var rowView = (DataRowView)_customFieldBindingManager.Current;

            int customFieldKey = (int)rowView[CustomFieldEntity.CustomFieldKey];
			UltraGridRow nextRow = null;
			if (_listUltraGrid.ActiveRow.Index < _listUltraGrid.Rows.Count - 1)
				nextRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
			else if (_listUltraGrid.ActiveRow.Index > 0)
				nextRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];

			// Closes the gap before deleting. For example, siblings with sort values 1, 2 and 4
			// around a deleted 3 become 1, 2 and 3 and are saved along with the delete.
			ReorderSortValues(true);
			bool success = false;

			var deleteSuccess = this._facade.Delete(customFieldKey);

			if (deleteSuccess)
			{
				if (nextRow != null)
				{
					_facade.Load((int)nextRow.Cells[CustomFieldEntity.CustomFieldKey].Value);
				}

				// Removes the deleted key from the shared list table at once so the grid drops it
				// before the reload below.
				var rows = ListFacade.Instance.Tables["Custom_Field"].Select(
					String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.CustomFieldKey, customFieldKey));
				foreach (var selectedRow in rows)
					ListFacade.Instance.Tables["Custom_Field"].Rows.Remove(selectedRow);

                nextRow?.Activate();

				success = true;
			}

			// On failure, pending facade changes, including the renumbering, are rolled back and
			// the combo is pointed back at the field that failed to delete.
			if (!success)
			{
				_facade.RejectChanges();
				_keyComboBox.SelectedValue = customFieldKey;
			}

			// Runs on success and failure alike, so the list, the sort limits and the list text
			// always reflect the stored data.
			ListFacade.Instance.LoadList("Custom_Field", true);
			GetNextSortValue();
			this.RefreshListValues();

			return success;
		}

		/// <summary>
		/// SetEditState runs even when editing is disabled so the visible rows still match the
		/// field type.
		/// </summary>
		protected override void OnEditStateChanged(bool enabled)
		{
			bool readOnly = !enabled;

            _descriptionUltraTextEditor.ReadOnly = readOnly;
			_typeDropDownList.ReadOnly = readOnly;
			_lengthCalculatorDropDown.ReadOnly = readOnly;
			_scaleCalculatorDropDown.ReadOnly = readOnly;
			_sortCalculatorDropDown.ReadOnly = readOnly;
			this.SetEditState();

			if (enabled)
			{
                // Focus moves to the first detail tab stop when adding, or when focus is currently
                // outside the detail panel.
                var moveFocus = this.AddingItem || !IsDescendent(_detailCenterPanel, this.ActiveControl);
                if (moveFocus)
                    FindNextTabStop(this, _detailCenterPanel).Focus();
            }

			base.OnEditStateChanged(enabled);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//Move the key combo box off the page.
			this._keyComboBox.Left = -100;

			// Nothing is loaded in design mode. The facade is initialized before _loaded is set,
			// so a later OwnerTableInfo assignment can bind at once.
			if (this.DesignMode == false)
			{
				this.SetItemTableName("Custom_Field");
				ListFacade.Instance.LoadList("Custom_Field", true);

				this._facade.Initialize();
				this._loaded = true;

				if (_ownerTableInfo != null)
				{
                    BindControls();
                    GetNextSortValue();
				}
			}
		}

		/// <summary>
		/// Sort limits are recalculated for each loaded item before the base handling runs.
		/// </summary>
		protected override bool OnLoadItem(int primaryKey, bool showMessage)
		{
			_facade.Load(primaryKey);
			GetNextSortValue();
			return base.OnLoadItem(primaryKey, showMessage);
		}

		/// <summary>
		/// Sort must lie in 1.._maxSortValueAllowed. For example, with four saved siblings plus a
		/// new row the limit is 5, and entering 6 sets a column error and returns false without
		/// saving.
		/// </summary>
		protected override bool OnSave()
		{
			bool success = false;
			var customFieldRowView = (DataRowView)_customFieldBindingManager.Current;

			int sortValue = (int)customFieldRowView[CustomFieldEntity.Sort];
			if (sortValue <= 0 || sortValue > _maxSortValueAllowed)
			{ //invalid sort
				customFieldRowView.Row.SetColumnError(CustomFieldEntity.Sort, StringFormatter.Format(Strings.CustomFieldSetupControl_NumberLimit, Formatter.FormatInteger(this._maxSortValueAllowed, Formatter.CurrentCulture, true)));
				return false;
			}
			// Renumbers the siblings around the edited row's sort value before saving, so they are
			// saved with it.
			ReorderSortValues(false);

			if (_facade.Save())
			{
				_customFieldBindingManager.EndCurrentEdit();
				((DataRowView)_customFieldBindingManager.Current).Row.AcceptChanges();
				ListFacade.Instance.LoadList("Custom_Field", true);

                if (this._listUltraGrid.Rows.Count > 0 &&
					_customFieldBindingManager.Position >= 0 &&
					_listUltraGrid.ActiveRow != null)
				{
					var rowView = ((DataRowView)_listUltraGrid.ActiveRow.ListObject);

					// If the reload left the active grid row detached, it is removed from the
					// grid.
					if ( rowView.Row.RowState == DataRowState.Detached )
					{
						_listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index].Delete(false);
					}
				}

				((DataRowView)_customFieldListBindingManager.Current).Row.AcceptChanges();
				GetNextSortValue();
				success = true;
			}
			// Runs whether or not the save succeeded.
			this.RefreshListValues();

			return success;
		}

		/// <summary>
		/// Loads every custom field from the data service and keeps the siblings: same owner table
		/// and category, excluding the edited row, ordered by sort and then description. Nothing is
		/// renumbered when the data set or owner table is missing.
		/// </summary>
		private void ReorderSortValues(bool deleting)
		{
			var rowView = ((DataRowView)_customFieldBindingManager.Current);
			var editedRowKey = (int)rowView[CustomFieldEntity.CustomFieldKey];
			var editedRowSortValue = (int)rowView[CustomFieldEntity.Sort];

			var dataSet = ServiceManager.CurrentDataService.Get("Custom_Field");

			if (dataSet != null && OwnerTableInfo != null)
			{
				var customFields = dataSet.Tables["Custom_Field"].AsEnumerable()
					.Cast<DataRow>()
					.Where(row => row.Field<int>(CustomFieldEntity.TableInformationKey) == OwnerTableInfo.TableInformationKey && row.Field<string>(CustomFieldEntity.Category) == (this._category ?? string.Empty) && row.Field<int>(CustomFieldEntity.CustomFieldKey) != editedRowKey)
					.OrderBy(row => row.Field<int>(CustomFieldEntity.Sort))
					.ThenBy(row => row.Field<string>(CustomFieldEntity.Description)) as IEnumerable<DataRow>;

				// The query is deferred, so ToArray below runs it again after renumbering. It
				// still selects the same rows because the filter does not involve the sort value.
				int offset = 1;

				// When deleting, siblings are packed into 1..n.
				if (deleting) //make sure no gaps.
				{
					foreach (var row in customFields)
					{
						if ((int)row[CustomFieldEntity.Sort] != offset)
							row[CustomFieldEntity.Sort] = offset++;
						else
							offset++;
					}
				}
				else //  (!deleting)
				{
					foreach (var row in customFields)
					{
						if (offset == editedRowSortValue)
							offset++;

						if ((int)row[CustomFieldEntity.Sort] != offset)
							row[CustomFieldEntity.Sort] = offset++;
						else
							offset++;
					}
				}

				// The renumbered rows are merged into the facade so its Save writes them.
				_facade.Merge(customFields.ToArray());
			}
		}

		protected override bool OnUndo()
		{
			SetSortLabelText();
			_facade.Undo();
			this.RefreshListValues();

			return base.OnUndo();
		}

		/// <summary>
		/// Fails when either manager has no current row or the two current rows carry different
		/// keys. It then shows a message and calls RefreshData.
		/// </summary>
		protected override bool OnValidateCurrentRow()
		{
			DataRowView listRow = null;
			if (_customFieldListBindingManager.Position >= 0)
				listRow = _customFieldListBindingManager.Current as DataRowView;

			DataRowView row = null;
			if (_customFieldBindingManager.Position >= 0)
				row = _customFieldBindingManager.Current as DataRowView;

			if (listRow == null || (row == null || (!listRow[CustomFieldEntity.CustomFieldKey].Equals(
				row[CustomFieldEntity.CustomFieldKey]))))
			{
				MessageBox.Show(this.FindForm(), SetupStrings.CustomFieldSetupControl_CustomFieldNotAvailable,
								BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
				this.RefreshData();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Does nothing more, and returns false, when base.OnAdd fails or no owner table is set.
		/// </summary>
		protected override bool OnAdd()
		{
			if (base.OnAdd() && OwnerTableInfo != null)
			{
				_listUltraTextEditor.Text = String.Empty;
				// Refreshes the sibling count so the new row gets the next sort value; with three
				// siblings it gets 4, and the limit becomes 4.
				GetMaxSortNumber();

				var idKey = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(CustomFieldEntity.Instance);

				//Fill in add default values.
				var rowView = ((DataRowView)_customFieldBindingManager.Current);
				rowView[CustomFieldEntity.CustomFieldKey] = idKey;
				rowView[CustomFieldEntity.TableInformationKey] = OwnerTableInfo.TableInformationKey;
                rowView[CustomFieldEntity.Sort] = (++this._maxSortValueAllowed);
				rowView[CustomFieldEntity.Scale] = 2;
				rowView[CustomFieldEntity.Category] = this._category ?? string.Empty;
				rowView.EndEdit();

				// The list row gets the same key, owner table and category, but a null sort.
				rowView = ((DataRowView)_customFieldListBindingManager.Current);
				rowView[CustomFieldEntity.CustomFieldKey] = idKey;
				rowView[CustomFieldEntity.TableInformationKey] = OwnerTableInfo.TableInformationKey;
                rowView[CustomFieldEntity.Sort] = DBNull.Value;
				rowView[CustomFieldEntity.Category] = this._category ?? string.Empty;

				SetSortLabelText();

				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts rows in the grid's whole Custom_Field table that match the owner table and
		/// category, not only the rows visible through the filter. It gives 0 when the list is
		/// empty or no owner table is set.
		/// </summary>
		private void GetMaxSortNumber()
		{
			if (_customFieldListBindingManager.Count > 0 && _ownerTableInfo != null)
			{
				var source = _listUltraGrid.DataSource as DataSet;
				DataTable table = source.Tables["Custom_Field"];
				_maxSortValueAllowed = table.AsEnumerable().Count(r => r.Field<int>(CustomFieldEntity.TableInformationKey) == _ownerTableInfo.TableInformationKey && r.Field<string>(CustomFieldEntity.Category) == (_category ?? string.Empty));
			}
			else
				_maxSortValueAllowed = 0;
		}

		/// <summary>
		/// Keeps description as the secondary sort key. If the requested sort lacks it, the request
		/// is cancelled and re-issued with description appended, passing the negation of the last
		/// sort column's descending flag (false when there is none).
		/// </summary>
		protected override void OnSortChanging(SortChangingEventArgs e)
		{
			if (e.SortSpecification.All(element => element.Key != CustomFieldEntity.Description))
			{
				e.Cancel = true;
				var isDescending = e.SortSpecification.Where(y => y.Key == CustomFieldEntity.Sort).Select(y => !y.IsAscending).LastOrDefault();
				var elements = e.SortSpecification.Concat(
					new[] { new SortElement(CustomFieldEntity.Description, !isDescending) });
				// BeginInvoke delays the new sort until the current sort-changing event has
				// finished.
				BeginInvoke(new Func<IEnumerable<SortElement>, bool>(this.Sort), elements);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Grid settings are cleared during layout and rebuilt afterwards from the parent's name,
		/// so a parent must be present. Only sort and description are shown, with sort first.
		/// </summary>
		protected override void ListInitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			_listUltraGrid.GridSettings = null;

			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			foreach (var column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == "description")
				{
					column.SortIndicator = SortIndicator.Ascending;
					column.Header.VisiblePosition = 1;
				}
				else if (column.Key == "sort")
				{
					column.SortIndicator = SortIndicator.Ascending;
					column.Header.VisiblePosition = 0;
				}
				else
					column.Hidden = true;
			}

			_listUltraGrid.GridSettings = new CommonGridSettings(this.Parent.Name);
		}

		private void _customFieldListBindingManager_PositionChanged(object sender, EventArgs e)
		{
			this.RefreshListValues();
		}

		#endregion

		#region Facade Event Handlers

		/// <summary>
		/// Mirrors the facade's dirty flag onto the screen.
		/// </summary>
		private void _facade_IsDirtyChanged(object sender, EventArgs e)
		{
			this.SetDirty(_facade.IsDirty);
		}

		#endregion

		/// <summary>
		/// Pending edits are committed first so the current key is final. The dialog shares the
		/// facade and is read-only whenever the description editor is.
		/// </summary>
		private void _listButton_Click(object sender, EventArgs e)
		{
			_customFieldBindingManager.EndCurrentEdit();
			var curRow = ((DataRowView)_customFieldBindingManager.Current);
			var currCustomFieldKey = (int)curRow[CustomFieldEntity.CustomFieldKey];
			using (CustomFieldGroupingSetupForm form = new CustomFieldGroupingSetupForm(_facade, currCustomFieldKey, _descriptionUltraTextEditor.ReadOnly))
			{
                form.ShowDialog(this.FindForm());
			}
			this.RefreshListValues();
		}

		private void _typeDropDownListEditor_ValueChanged(object sender, EventArgs e)
		{
			this.SetEditState();
		}

		private void _typeDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.Bands[0].ColHeadersVisible = false;

			foreach (var column in e.Layout.Bands[0].Columns)
			{
				if (column.Key != CustomFieldTypeEntity.Description.ColumnName)
				{
					column.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Editing is always switched off after refiltering, even when the list manager is not yet
		/// bound.
		/// </summary>
		private void UpdateFilter()
		{
			if (this._ownerTableInfo == null)
                return;

	        if (this._customFieldListBindingManager != null)
	        {
                ((DataView)this._customFieldListBindingManager.List).RowFilter = string.Format(new DataSetExpressionFormatter(),
                                                            "table_information_KEY = {0} and category = {1}",
                                                            _ownerTableInfo.TableInformationKey,
                                                            this._category ?? string.Empty);
	        }

	        OnEditStateChanged(false);
        }

        /// <summary>
        /// Builds the list text from the current field's grouping rows, ordered by description. The
        /// first item uses its own format, and later items use the regular one.
        /// </summary>
        private void RefreshListValues()
		{
			StringBuilder builder = new StringBuilder();

			if (_customFieldBindingManager != null && _customFieldBindingManager.Count > 0)
			{
				var drv = _customFieldBindingManager.Current as DataRowView;
				if (drv != null)
				{
					int customFieldKey = drv.Row.Field<int>(CustomFieldEntity.CustomFieldKey);

					var first = false;
					// Preallocates space in proportion to the number of grouping rows.
					builder.Capacity = 43 * _facade.CustomGroupingTable.Rows.Count;
					foreach (var row in _facade.CustomGroupingTable.Select(
						String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomGroupingEntity.CustomFieldKey,
							customFieldKey),
						CustomGroupingEntity.Description))
					{
						if (first)    //Only enter in the comma if there are more than 1
						{
							builder.AppendFormat(SetupStrings.CustomFieldSetupControl_CustomGrouping_ListItem,
								row[CustomGroupingEntity.Description], row[CustomGroupingEntity.CustomGroupingId]);
						}
						else
						{
							builder.AppendFormat(SetupStrings.CustomFieldSetupControl_CustomGrouping_ListItemFirst,
								row[CustomGroupingEntity.Description], row[CustomGroupingEntity.CustomGroupingId]);
							first = true;
						}

						// Stops reading rows once the text passes 15997 characters; the cut below
						// brings it to 15997 plus "...", so at most 16000 characters.
						if (builder.Length > 15997)
							break;
					}

					// Grouping-table errors are shown on the list editor and cleared when none
					// remain.
					if (CheckForListErrors())
					{
						_errorProvider.SetError(_listUltraTextEditor,
							StringFormatter.Format(Strings.CustomFieldSetupControl_ErrorMessage, Strings.CustomFieldSetupControl_ListItems));
					}
					else
						_errorProvider.SetError(_listUltraTextEditor, String.Empty);
				}
			}

			if (builder.Length > 15997)
            {
                builder.Length = 15997; // substring(0, 15997) would return a string, and then we couldn't append "...".
                builder.Append("...");
            }

            // With no current detail row the builder is empty, so the text is cleared.
            _listUltraTextEditor.Text = builder.ToString();
		}

		/// <summary>
		/// Checks for list errors.
		/// </summary>
		private bool CheckForListErrors()
		{
			// False when the facade has no Custom_Grouping table.
			var hasErrors = false;
			if (_facade.Tables.Contains("Custom_Grouping"))
			{
				hasErrors = _facade.Tables["Custom_Grouping"].HasErrors;
			}
			return hasErrors;
		}

		/// <summary>
		/// Number shows scale, Text shows length, List shows list, and a null or DBNull type hides
		/// all three.
		/// </summary>
		private void SetEditState()
		{
			bool usingScale = false;
			bool usingLength = false;
			bool usingList = false;

			if ((_typeDropDownList.Value != null) && _typeDropDownList.Value != DBNull.Value)
			{
				Enumerations.CustomFieldType cfDataType = (Enumerations.CustomFieldType)_typeDropDownList.Value;
				usingScale = cfDataType == Enumerations.CustomFieldType.Number;
				usingLength = cfDataType == Enumerations.CustomFieldType.Text;
				usingList = cfDataType == Enumerations.CustomFieldType.List;
			}

			// Hidden rows collapse to zero height and shown rows reuse the sort row's height (28).
			var rowHeight = this._tableLayoutPanel.RowStyles[this._tableLayoutPanel.GetRow(this._sortCalculatorDropDown)].Height;

			var tableForeColor = this._sortLabel.ForeColor;

			// Labels are hidden by painting their text in the background colour rather than by
			// changing Visible.
			this._lengthLabel.ForeColor = usingLength ? tableForeColor : this._lengthLabel.BackColor;
			this._lengthCalculatorDropDown.Visible = usingLength;
			_tableLayoutPanel.RowStyles[_tableLayoutPanel.GetRow(this._lengthCalculatorDropDown)].Height = usingLength ? rowHeight : 0;

			this._scaleLabel.ForeColor = usingScale ? tableForeColor : this._scaleLabel.BackColor;
			this._scaleCalculatorDropDown.Visible = usingScale;
			_tableLayoutPanel.RowStyles[_tableLayoutPanel.GetRow(this._scaleCalculatorDropDown)].Height = usingScale ? rowHeight : 0;

			this._listLabel.ForeColor = usingList ? tableForeColor : this._listLabel.BackColor;
			this._listUltraTextEditor.Visible = usingList;
			this._listButton.Visible = usingList;
			_tableLayoutPanel.RowStyles[_tableLayoutPanel.GetRow(this._listUltraTextEditor)].Height = usingList ? rowHeight : 0;
		}

		/// <summary>
		/// Requires _ownerTableInfo. It loads the first field matching the owner table and category
		/// so the detail has a row, then wires up every binding and event. The OwnerTableInfo
		/// setter's DataSource check keeps it from binding twice.
		/// </summary>
		private void BindControls()
		{
            var row = ListFacade.Instance.Tables["Custom_Field"].Rows
                .Cast<DataRow>()
                .FirstOrDefault(r => r.Field<int>(CustomFieldEntity.TableInformationKey) == _ownerTableInfo.TableInformationKey && r.Field<string>(CustomFieldEntity.Category) == (this._category ?? string.Empty));

            if (row != null)
			{
				_facade.Load((int)row[CustomFieldEntity.CustomFieldKey]);
			}

			string property;
			DropDownListManagerBase.Instance.Configure(_typeDropDownList, "Custom_Field_Type");

			_typeDropDownList.DataBindings.Add("Value", _facade, StringFormatter.Format("{0}.{1}", "Custom_Field", CustomFieldEntity.CustomFieldTypeKey));

            property = "Custom_Field";
            // Both managers share the property name but use different sources, so they are
            // separate currency managers.
            _customFieldBindingManager = (CurrencyManager)this.BindingContext[_facade, property];
            _customFieldListBindingManager = (CurrencyManager)this.BindingContext[ListFacade.Instance, property];

            // Filters the list before the managers are registered with the base.
            this.UpdateFilter();

            this.ListBindingManagers.Add(this._customFieldListBindingManager);
            this.DataBindingManagers.Add(this._customFieldBindingManager);

            property += ".";
			_descriptionUltraTextEditor.DataBindings.Add("Text", _facade, property + CustomFieldEntity.Description);
			_lengthCalculatorDropDown.DataBindings.Add("Value", _facade, property + CustomFieldEntity.Length);
			_scaleCalculatorDropDown.DataBindings.Add("Value", _facade, property + CustomFieldEntity.Scale);

			_keyComboBox.DisplayMember = CustomFieldEntity.CustomFieldKey;
			_keyComboBox.ValueMember = CustomFieldEntity.CustomFieldKey;
			// Assigning DataSource here is the marker OwnerTableInfo checks to avoid binding
			// again.
			_keyComboBox.DataSource = new CurrencyManagerListSource(_customFieldBindingManager);
			_keyComboBox.DataBindings.Add(new Binding("SelectedValue", ListFacade.Instance, StringFormatter.Format("{0}.{1}", "Custom_Field", CustomFieldEntity.CustomFieldKey)));

			_sortCalculatorDropDown.DataBindings.Add("Value", _facade, property + CustomFieldEntity.Sort);

			// DataMember is set before DataSource so the grid binds straight to the Custom_Field
			// table.
			_listUltraGrid.DataMember = "Custom_Field";
			_listUltraGrid.DataSource = ListFacade.Instance;

			_facade.IsDirtyChanged += _facade_IsDirtyChanged;
			this._customFieldListBindingManager.PositionChanged += this._customFieldListBindingManager_PositionChanged;
		}
		/// <summary>
		/// Always recomputes the limit before updating the sort editor and label, since the label
		/// shows the limit.
		/// </summary>
		private void GetNextSortValue()
		{
			GetMaxSortNumber();
			SetSortLabelText();
		}
		/// <summary>
		/// The editor range becomes 1.._maxSortValueAllowed, and the label shows the same range
		/// formatted for the current culture.
		/// </summary>
		private void SetSortLabelText()
		{
			int minValue = 1;

            _sortCalculatorDropDown.MinValue = minValue;
            _sortCalculatorDropDown.MaxValue = this._maxSortValueAllowed;

            _sortLabel.Text = StringFormatter.Format(Strings.CustomFieldSetupControl_SortLimit,
				DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Custom_Field", CustomFieldEntity.Sort),
				Formatter.FormatNumber(_sortCalculatorDropDown.MinValue.Value, Formatter.CurrentCulture, 0),
				Formatter.FormatNumber(_sortCalculatorDropDown.MaxValue.Value, Formatter.CurrentCulture, 0));
		}
	}
}
