using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Images;

namespace TelveTro.Practice.Presentation.Setup {
	/// <summary>Provides the means by which project extensions can be managed.</summary>
	/// <remarks>This is largely hand-coded because the configured setup screen does not provide adequate
	/// integration between control types.</remarks>
	public class ProjectExtensionSetupScreen : ApplicationScreenBase {
		private System.ComponentModel.IContainer components;

		/// <summary>Indicates the ProjectExtension DataRelation name in the ProjectEntity.</summary>
		public const string ProjectExtensionDataMember = "Project.FK_Project_Extension__Project";

		private TelveTro.Practice.Core.Facade.GroupingSetupFacade _localDataSource;
		private System.Data.DataRow _localCurrentDataRow;
		private System.Data.DataRow _addedRow;
		private System.Data.DataSet _dataSource;
		private System.String _dataMember;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
		private TelveTro.Common.Controls.DropDownCalendar _dueDateDropDownCalendar;
		private TelveTro.Common.Controls.CaptionLabel _dueDateLabel;
		private TelveTro.Common.Controls.CaptionLabel _extensionNumberLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _extensionNumberUltraTextEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _notExtendedUltraTextEditor;
		private TableLayoutPanel tableLayoutPanel1;
		private FlowLayoutPanel flowLayoutPanel1;

		private void InitializeComponent() {
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
			this._dueDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this._dueDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._extensionNumberLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._extensionNumberUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._notExtendedUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dueDateDropDownCalendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._extensionNumberUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._notExtendedUltraTextEditor)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cancelButton
			// 
			this._cancelButton.AutoSize = true;
			this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(410, 3);
			this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
			this._cancelButton.MinimumSize = new System.Drawing.Size(64, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(64, 23);
			this._cancelButton.TabIndex = 18;
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// _okButton
			// 
			this._okButton.AutoSize = true;
			this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okButton.Location = new System.Drawing.Point(332, 3);
			this._okButton.MinimumSize = new System.Drawing.Size(72, 23);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(72, 23);
			this._okButton.TabIndex = 17;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _dueDateDropDownCalendar
			// 
			this._dueDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dueDateDropDownCalendar.Location = new System.Drawing.Point(356, 11);
			this._dueDateDropDownCalendar.MinimumSize = new System.Drawing.Size(118, 21);
			this._dueDateDropDownCalendar.Name = "_dueDateDropDownCalendar";
			this._dueDateDropDownCalendar.NonAutoSizeHeight = 21;
			this._dueDateDropDownCalendar.Size = new System.Drawing.Size(118, 21);
			this._dueDateDropDownCalendar.TabIndex = 22;
			this._dueDateDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
			// 
			// _dueDateLabel
			// 
			this._dueDateLabel.AutoSize = true;
			this._dueDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dueDateLabel.Location = new System.Drawing.Point(270, 8);
			this._dueDateLabel.Name = "_dueDateLabel";
			this._dueDateLabel.Size = new System.Drawing.Size(80, 27);
			this._dueDateLabel.TabIndex = 21;
			// 
			// _extensionNumberLabel
			// 
			this._extensionNumberLabel.AutoSize = true;
			this._extensionNumberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._extensionNumberLabel.Location = new System.Drawing.Point(11, 8);
			this._extensionNumberLabel.Name = "_extensionNumberLabel";
			this._extensionNumberLabel.Size = new System.Drawing.Size(121, 27);
			this._extensionNumberLabel.TabIndex = 19;
			// 
			// _extensionNumberUltraTextEditor
			// 
			this._extensionNumberUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._extensionNumberUltraTextEditor.Location = new System.Drawing.Point(138, 11);
			this._extensionNumberUltraTextEditor.MaxLength = 9;
			this._extensionNumberUltraTextEditor.Name = "_extensionNumberUltraTextEditor";
			this._extensionNumberUltraTextEditor.Size = new System.Drawing.Size(118, 21);
			this._extensionNumberUltraTextEditor.TabIndex = 1;
			this._extensionNumberUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._extensionNumberUltraTextEditor_Validating);
			// 
			// _notExtendedUltraTextEditor
			// 
			this._notExtendedUltraTextEditor.Location = new System.Drawing.Point(262, 11);
			this._notExtendedUltraTextEditor.Name = "_notExtendedUltraTextEditor";
			this._notExtendedUltraTextEditor.ReadOnly = true;
			this._notExtendedUltraTextEditor.Size = new System.Drawing.Size(2, 21);
			this._notExtendedUltraTextEditor.TabIndex = 1;
			this._notExtendedUltraTextEditor.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 7;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
			this.tableLayoutPanel1.Controls.Add(this._extensionNumberUltraTextEditor, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this._dueDateDropDownCalendar, 5, 1);
			this.tableLayoutPanel1.Controls.Add(this._extensionNumberLabel, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._notExtendedUltraTextEditor, 3, 1);
			this.tableLayoutPanel1.Controls.Add(this._dueDateLabel, 4, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(490, 39);
			this.tableLayoutPanel1.TabIndex = 23;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this._cancelButton);
			this.flowLayoutPanel1.Controls.Add(this._okButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 39);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 14, 8);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(490, 33);
			this.flowLayoutPanel1.TabIndex = 23;
			// 
			// ProjectExtensionSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "ProjectExtensionSetupScreen";
			this.Size = new System.Drawing.Size(490, 72);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dueDateDropDownCalendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._extensionNumberUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._notExtendedUltraTextEditor)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}
				// The handler is removed before disposing so the facade cannot call back into a
				// screen that has been disposed.
				if ( _localDataSource != null ) {
					_localDataSource.IsDirtyChanged -= new System.EventHandler( GroupingSetupFacade_IsDirtyChanged );
					_localDataSource.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>Initializes a new instance of the <see cref="ProjectExtensionSetupScreen"/> class.</summary>
		public ProjectExtensionSetupScreen() {
			InitializeComponent();
		}

		#region Properties
		private bool _readOnly;
		/// <summary>Gets or sets whether the extension columns can be edited in the project extension setup screen.</summary>
		/// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
		/// <c>true</c> if read only; otherwise, <c>false</c>.
		[DefaultValue( false )]
		public bool ReadOnly {
			get {
				return _readOnly;
			}
			set {
				if ( _readOnly != value ) {
					_readOnly = value;
					OnReadOnlyChanged();
				}
			}
		}

		private object _projectExtensionKey;
		/// <summary>Gets or sets the project extension key that determines which project extension will appear in this screen.</summary>
		/// <value>The project extension key.</value>
		[DefaultValue( 0 ), Browsable( false )]
		public object ProjectExtensionKey {
			get {
				return _projectExtensionKey;
			}
			set {
				if ( value != _projectExtensionKey ) {
					_projectExtensionKey = value;
					OnProjectExtensionKeyChanged();
				}
			}
		}
		#endregion

		#region Events
		/// <summary>Occurs before the data set changes are saved.</summary>
		[Category( "Action" )]
		public event CancelEventHandler Saving;

		/// <summary>Occurs before the data set changes are undone.</summary>
		[Category( "Action" )]
		public event CancelEventHandler Undoing;
		#endregion

		#region Methods
		/// <summary>Adds a new extension for the current project.</summary>
		/// <returns>The new project extension key or <see cref="DBNull.Value"/> on failure.</returns>
		/// <remarks>The view is placed in edit mode when this method is called.</remarks>
		public object AddNewExtension() {
			BindingManagerBase bindingManagerBase = BindingContext[ _dataSource, _dataMember ];
			bindingManagerBase.AddNew();
			// A negative position means the add produced no current row, and the method then
			// returns the key unchanged.
			if ( bindingManagerBase.Position >= 0 ) {
				_addedRow = ( (DataRowView)bindingManagerBase.Current ).Row;
				// Calculate the default extension number and due date.
				int nextExtensionNumber;
				DateTime nextDueDate;
				GetDefaultExtensionInfo( _addedRow[ ProjectExtensionEntity.ProjectKey ], out nextExtensionNumber, out nextDueDate );
				// Set the default extension number.
				if ( _addedRow.IsNull( ProjectExtensionEntity.ProjectKey ) ) {
					_addedRow[ ProjectExtensionEntity.ProjectKey ] = -1;
				}
				else {
					_addedRow[ ProjectExtensionEntity.DueDate ] = nextDueDate;
				}
				_addedRow[ ProjectExtensionEntity.ExtensionNumber ] = nextExtensionNumber;

				// Save the new extension and associate the new row with the extension setup screen.
				bindingManagerBase.EndCurrentEdit();
				// Setting the key loads this row into the local data source, and BindData must
				// already have been called or this throws.
				ProjectExtensionKey = _addedRow[ ProjectExtensionEntity.ProjectExtensionKey ];
			}

			return ProjectExtensionKey;
		}

		/// <summary>Cancels any outstanding edits for the project extension.</summary>
		/// <remarks>
		/// Allows external events to cancel the edits for the extension. This method will
		/// also reset the <see cref="ProjectExtensionKey"/> to its default value.
		/// </remarks>
		public void CancelCurrentEdit() {
			// Cancel any outstanding changes.
			if ( _localDataSource != null ) {
				BindingManagerBase bindingManagerBase = BindingContext[ _localDataSource, "Project_Extension" ];
				bindingManagerBase.CancelCurrentEdit();
			}
			// Turn off the dirty flag.
			SetDirty( false );
		}

		/// <summary>Ends any edit of the current row through the binding managers.</summary>
		public void EndCurrentEdit() {
			// End any edit of the current row through the binding managers.
			if ( _localDataSource != null ) {
				BindingManagerBase bindingManagerBase = BindingContext[ _localDataSource, "Project_Extension" ];
				bindingManagerBase.EndCurrentEdit();
			}
			// Turn off the dirty flag.
			SetDirty( false );
		}

		/// <summary>Saves any changes to entity within the bound data source.</summary>
		/// <remarks>Expects the derived class to raise the ListChanged event appropriately.</remarks>
		public virtual bool Save() {
			// Update the data using the binding manager.
			EndCurrentEdit();
			bool hasErrors = false;
			DataSetTools.ClearErrors( _dataSource );
			DataSetTools.ClearErrors( _localDataSource );
			TelveTro.PracticeSchema.TableModules.ProjectExtension table = new TelveTro.PracticeSchema.TableModules.ProjectExtension( _localDataSource, ServiceManager.CurrentDataService );
			// With no row loaded there is nothing to validate, so the merge goes ahead.
			if ( _localCurrentDataRow != null ) {
				hasErrors = !table.DataValidation( _localCurrentDataRow );
				// The |= keeps the result of the first check, and both checks always run so every
				// column error is shown together.
				hasErrors |= !ValidateExtensionNumber( _localCurrentDataRow );
			}
			if ( !hasErrors ) {
				// Changes reach the caller's data only after both checks pass. The Saving event is
				// raised after the merge, so handlers see the merged data.
				_dataSource.Merge( _localDataSource );
				CancelEventArgs e = new CancelEventArgs( false );
				OnSaving( e );
				if ( !e.Cancel ) {
					SetDirty( false );
					_addedRow = null;
					return true;
				}
				// When a handler cancels the save, errors it set on the caller's data are copied
				// back into the local copy so the editors can show them.
				DataSetTools.CopyErrors( _dataSource, _localDataSource, new RowErrorCopier( DataSetTools.CopyRowErrors ), ServiceManager.CurrentDataService.LanguageProvider.Language );
			}
			// A message box appears only when no error is already marked beside a control, so the
			// same error is not shown twice.
			if ( !_errorProvider.HasErrors ) {
				string prompt = OnGetSaveFailurePrompt();
				prompt = GlossaryTerms.Instance.Translate( prompt );
				if ( prompt.Length > 0 ) {
					MessageBox.Show( this, prompt, BrandManager.GetProductName( Formatter.CurrentUICulture ), MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
				}
			}

			return false;
		}

		/// <summary>Undoes any changes to the entity within the bound data source.</summary>
		/// <remarks>Expects the derived class to raise the ListChanged event appropriately.</remarks>
		public virtual bool Undo() {
			CancelEventArgs e = new CancelEventArgs();
			OnUndoing( e );
			if ( !e.Cancel ) {
				CancelCurrentEdit();
				// Only a row this screen added and never saved is removed on undo. Rows that were
				// already there are left as they are.
				if ( _addedRow != null && _addedRow.RowState == DataRowState.Added ) {
					_addedRow.Delete();
				}
				_addedRow = null;
				SetDirty( false );
				return true;
			}
			return false;
		}

		/// <summary>Binds the edit screen to an existing dataset and table.</summary>
		/// <param name="dataSource">The data source.</param>
		/// <param name="dataMember">The data member.</param>
		public void BindData( DataSet dataSource, String dataMember ) {
			if ( dataSource == null ) {
				throw new ArgumentNullException( "dataSource" );
			}
			_dataMember = dataMember;
			// Rebinding to the same data set does nothing, so the bindings in OnBindingChanged are
			// added only once for each new data set.
			if ( _dataSource != dataSource ) {
				_dataSource = dataSource;
				OnBindingChanged();
			}
		}

		/// <summary>Informs the control that the underlying data for the list of projects has changed.</summary>
		public static void RefreshListData() {
			// Nothing to do.
		}
		#endregion

		#region Event Overrides
		/// <summary>Raises the <see cref="Control.Load"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );
			// In design mode there is no form or data, so focus setup and the Enter and Esc
			// buttons are skipped.
			if ( !DesignMode ) {
				_dueDateDropDownCalendar.Select();
				Form container = FindForm();
				if ( container != null ) {
					container.CancelButton = _cancelButton;
					container.AcceptButton = _okButton;
				}
				SetDirty( false );
			}
		}

		/// <summary>
		/// Performs translation for each control based upon the current language setting.
		/// </summary>
		public override void PerformTranslation() {
			base.PerformTranslation();

			// Translate common fields.
			_extensionNumberLabel.Text = SetupStrings.ProjectExtensionSetupScreen_ExtensionNumberLabelText;
			_dueDateLabel.Text = SetupStrings.ProjectExtensionSetupScreen_DueDateLabelText;
			_okButton.Text = Strings.OK;
			_cancelButton.Text = Strings.Cancel;
			string s = SetupStrings.ProjectExtensionSetupScreen_NotExtendedUltraTextEditorText;
			_notExtendedUltraTextEditor.Text = s;
			using ( Graphics graphics = this.CreateGraphics() ) {
				// The read-only box is sized to fit its translated text, which varies with the
				// language.
				int width = (int)Math.Ceiling( graphics.MeasureString( s, Font ).Width );
				_notExtendedUltraTextEditor.MinimumSize = new Size( width, 0 );
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>Applies the <see cref="ReadOnly"/> setting to the editors.</summary>
		private void OnReadOnlyChanged() {
			_extensionNumberUltraTextEditor.ReadOnly = _readOnly;
			_dueDateDropDownCalendar.ReadOnly = _readOnly;
		}

		/// <summary>Loads the extension identified by <see cref="ProjectExtensionKey"/> into the local data source.</summary>
		private void OnProjectExtensionKeyChanged() {
			if ( _dataSource == null ) {
				throw new ApplicationException( "Binding must be done before project extension key may be set." );
			}
			// Clear the local data source.
			DataSetTools.Clear( _localDataSource );
			// Refresh the local data source from the bound data source.
			String filter = String.Format( new DataSetExpressionFormatter(), "{0:@} = {1}",
				ProjectExtensionEntity.ProjectExtensionKey, _projectExtensionKey );
			DataRow[] rows = _dataSource.Tables[ "Project_Extension" ].Select( filter );
			if ( rows.Length > 0 ) {
				_localDataSource.Merge( rows );
				_localCurrentDataRow = _localDataSource.Tables[ "Project_Extension" ].Rows[ 0 ];
				// An extension number of 0 marks the base deadline. Its number is shown as
				// read-only text in the number editor's cell and cannot be edited.
				bool isNotExtended = _localCurrentDataRow.Field<int>( ProjectExtensionEntity.ExtensionNumber ) == 0;
				_extensionNumberUltraTextEditor.Visible = !isNotExtended;
				_extensionNumberUltraTextEditor.TabStop = _extensionNumberUltraTextEditor.Visible;
				_notExtendedUltraTextEditor.Visible = isNotExtended;
				if ( isNotExtended ) {
					tableLayoutPanel1.SetCellPosition( _notExtendedUltraTextEditor, new TableLayoutPanelCellPosition( 2, 1 ) );
					_notExtendedUltraTextEditor.Dock = DockStyle.Fill;
				}
			}
			else {
				_localCurrentDataRow = null;
			}
		}

		/// <summary>Creates the local data source if needed and binds the editors to it.</summary>
		private void OnBindingChanged() {
			if ( _localDataSource == null ) {
				_localDataSource = new GroupingSetupFacade();
				_localDataSource.BusinessEntity = ProjectExtensionEntity.Instance;
				_localDataSource.Initialize();
				_localDataSource.IsDirtyChanged += new System.EventHandler( GroupingSetupFacade_IsDirtyChanged );
			}
			if ( _dataSource != null ) {
				_extensionNumberUltraTextEditor.DataBindings.Add( "Value", _localDataSource, "Project_Extension." + ProjectExtensionEntity.ExtensionNumber );
				_dueDateDropDownCalendar.DataBindings.Add( "Value", _localDataSource, "Project_Extension." + ProjectExtensionEntity.DueDate );
				_errorProvider.DataMember = "Project_Extension";
				_errorProvider.DataSource = _localDataSource;
			}
		}
		#endregion

		#region Helper Methods
		private void GetDefaultExtensionInfo( object projectKey, out int nextExtensionNumber, out DateTime nextDueDate ) {
			// Get uncommitted extensions using a data view sorted by the extension number in descending order.
			String filter = projectKey is Int32 ? String.Format( new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectExtensionEntity.ProjectKey, projectKey ) : String.Empty;
			DataTable projectExtensionTable = _dataSource.Tables[ "Project_Extension" ];
			DataRow[] rows = projectExtensionTable.Select( filter, ProjectExtensionEntity.ExtensionNumber + " DESC" );
			// If no uncommited records exist, assume the extension number is 0 and then get the current date.
			if ( rows.Length > 0 ) {
				// The highest existing number comes first because of the DESC sort, so the
				// suggestion is one above it. For example, a highest number of 3 due on 10 May
				// suggests 4 due on 11 May.
				nextExtensionNumber = (int)rows[ 0 ][ ProjectExtensionEntity.ExtensionNumber ] + 1;
				nextDueDate = ( (DateTime)rows[ 0 ][ ProjectExtensionEntity.DueDate ] ).AddDays( 1 );
			}
			else {
				// With no earlier extension the suggestion is number 0, and that row is later
				// shown as "not extended" instead of with a number.
				nextExtensionNumber = 0;
				nextDueDate = DateTime.Today.AddDays( 1 );
			}
		}

		private bool ValidateExtensionNumber( DataRow row ) {
			DataColumn extensionNumberColumn = row.Table.Columns[ ProjectExtensionEntity.ExtensionNumber ];
			Object value = row[ extensionNumberColumn ];
			// A null or non-integer value skips the uniqueness check, because a duplicate cannot
			// be looked up without a number. DataValidation in Save handles those values.
			if ( value is int ) {
				// Looks for another row of the same project that already uses this number. The key
				// inequality keeps the row from matching itself, since the bound source already
				// holds a copy of it.
				String filter = String.Format( new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3} AND {4:@} <> {5}",
					ProjectExtensionEntity.ProjectKey, row[ ProjectExtensionEntity.ProjectKey ],
					ProjectExtensionEntity.ExtensionNumber, value,
					ProjectExtensionEntity.ProjectExtensionKey, row[ ProjectExtensionEntity.ProjectExtensionKey ] );
				DataTable projectExtensionTable = _dataSource.Tables[ "Project_Extension" ];
				DataRow[] rows = projectExtensionTable.Select( filter );
				if ( rows.Length > 0 ) {
					IDataService dataService = ServiceManager.CurrentDataService;
					row.SetColumnError( extensionNumberColumn, TableModuleData.GetColumnMustBeUniqueError( "Project_Extension", ProjectExtensionEntity.ExtensionNumber, dataService, row ) );
					return false;
				}
			}
			return true;
		}
		#endregion

		#region Raising Events
		/// <summary>Raises the <see cref="Saving"/> event.</summary>
		/// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected virtual void OnSaving( CancelEventArgs e ) {
			if ( Saving != null ) {
				Saving( this, e );
			}
		}

		/// <summary>Raises the <see cref="Undoing"/> event.</summary>
		/// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected virtual void OnUndoing( CancelEventArgs e ) {
			if ( Undoing != null ) {
				Undoing( this, e );
			}
		}

		/// <summary>Gets the save failure prompt.</summary>
		/// <returns>The message box text or <see cref="String.Empty"/> if no message should occur.</returns>
		protected virtual string OnGetSaveFailurePrompt() {
			String errorText = DataSetTools.GetFirstRowError( _localDataSource );
			if ( errorText.Length <= 0 ) {
				if ( _errorProvider.CheckForErrors( this ) ) {
					return errorText;
				}

				errorText = DataSetTools.GetFirstColumnError( _localDataSource );
				if ( errorText.Length <= 0 ) {
					errorText = TelveTro.Common.Controls.ControlStrings.SetupView_UnableToSavePrompt;
				}
			}
			return errorText;
		}

		private void _okButton_Click( object sender, EventArgs e ) {
			BindingManagerBase currentManager = BindingContext[ _localDataSource, "Project_Extension" ];
			// The position is remembered so that after a failed save the binding goes back to the
			// row being edited.
			int lastGoodPosition = currentManager.Position;
			if ( Save() ) {
				Form container = FindForm();
				if ( container != null ) {
					container.DialogResult = DialogResult.OK;
				}
			}
			else {
				currentManager.Position = lastGoodPosition;
			}
		}

		private void _cancelButton_Click( object sender, EventArgs e ) {
			CancelCurrentEdit();
			// Test result of undo to correlate data source's dirty state to control's dirty state, otherwise always exit.
			if ( Undo() ) {
				Form container = FindForm();
				if ( container != null ) {
					container.DialogResult = DialogResult.Cancel;
				}
			}
		}

		private void GroupingSetupFacade_IsDirtyChanged( object sender, EventArgs e ) {
			SetDirty( _localDataSource.IsDirty );
		}
		#endregion

		private void _extensionNumberUltraTextEditor_Validating( object sender, CancelEventArgs e ) {
			UltraTextEditor control = sender as UltraTextEditor;
			if ( control != null ) {
				// Nine digits at most matches the editor's MaxLength of 9 and keeps the value
				// below int.MaxValue, so any text that passes also fits the integer column.
				// Surrounding whitespace is trimmed before the test, so " 3 " passes and "-1",
				// "1.5" and an empty box fail.
				Regex regex = new Regex( @"^\d{1,9}$" );
				if ( !regex.IsMatch( control.Text.Trim() ) ) {
					// Earlier errors are cleared first so only this message shows. Cancelling the
					// event keeps focus in the editor until the text is a whole number.
					DataSetTools.ClearErrors( _localDataSource );
					_localDataSource.Tables[ 0 ].Rows[ 0 ].SetColumnError( ProjectExtensionEntity.ExtensionNumber, SetupStrings.ProjectExtensionSetupScreen_ExtensionNumberMustBePositiveError );
					e.Cancel = true;
				}
			}
		}
	}
}
