/*
 * Shows a client's interactions in a grid with a single-line filter, a "last 30 days" check box
 * and a result-limit bar, and turns user actions into requests for the host to reload the data.
 * The control never queries the list itself: filter changes, sort changes, the check box, the
 * result-limit bar and closing the column chooser all raise InteractionFilterChanged, and the host
 * answers by calling SetInteractionBinding with fresh data. The linkInfo object is the shared
 * state across reloads and navigation, holding the active and selected interaction keys, the
 * result limit, the 30-day flag and filter data. Grid events keep it current, and
 * SetInteractionBinding reads it back to restore the selection after each rebind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Images;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Common.Settings;
using Cs = TelveTro.Common.Settings.Client;
using JetBrains.Annotations;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	/// <summary>
	/// Grid based user control that allows viewing and editing interactions with clients.
	/// </summary>
	public partial class InteractionView : UserControl, TelveTro.Common.Glossary.ITranslator
	{
		/// <summary>
		/// Key of an unbound column added to the band at layout time; each row's cell shows the
		/// icon and tooltip for its interaction type.
		/// </summary>
		private const string ImageColumn = "interaction_type_image";

		/// <summary>
		/// Passed unchanged to InteractionSetupScreen.AddOnTheFly when an Add menu item is used; it
		/// has only a setter.
		/// </summary>
		private IAddOnTheFlyData addOnTheFlyData;

		/// <summary>
		/// State kept across rebinds and restored by OnLoad and OnVisibleChanged: active and
		/// selected keys, result limit, 30-day flag and filter data.
		/// </summary>
		private InteractionViewLinkInfo linkInfo;

		/// <summary>
		/// Last arguments received from the filter; RefreshInteractions re-raises these, so before
		/// the first filter event it passes null.
		/// </summary>
		private ApplyFilterEventArgs currentFilter;
		private CheckBox recentOnlyCheckBox;

		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionView"/> class.
		/// </summary>
		public InteractionView()
		{
			// The code below overrides some designer settings, for example row selection becomes
			// Extended instead of Single so several rows can be selected for deletion.
			InitializeComponent();

			this.interactionGrid.DisplayLayout.ApplyColumnChooserEffect();
			// Closing the column chooser asks the host to reload, so newly shown columns get data.
			this.interactionGrid.ApplyColumnChooserOnCloseEffect(RefreshInteractions);
			this.linkInfo = new InteractionViewLinkInfo();
			this.interactionMenu.ShowImageMargin = false;
			this.interactionGrid.Dock = DockStyle.Fill;
			this.interactionGrid.InitializeLayout += new InitializeLayoutEventHandler(interactionGrid_InitializeLayout);
			this.interactionGrid.InitializeRow += new InitializeRowEventHandler(interactionGrid_InitializeRow);
			this.interactionGrid.BeforeRowsDeleted += new BeforeRowsDeletedEventHandler(interactionGrid_BeforeRowsDeleted);
			this.interactionGrid.DoubleClickRow += new DoubleClickRowEventHandler(interactionGrid_DoubleClickRow);
			this.interactionGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
			this.interactionGrid.AfterSortChange += InteractionGridAfterSortChange;

			// Moves the check box between rows when the panel width changes; see _topPanel_Resize.
			_tableLayoutPanel.Resize += _topPanel_Resize;
		}

		/// <summary>
		/// Read when the grid layout is initialised and in OnLoad for the filter settings, so a new
		/// value must be set before those run to affect them.
		/// </summary>
		private string _iteractionGridSettingsKey = "InteractionView.Interactions";

		/// <summary>
		/// Gets or sets the grid settings key.
		/// </summary>
		/// <value>The grid settings key.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string GridSettingsKey
		{
			get { return this._iteractionGridSettingsKey; }
			set { this._iteractionGridSettingsKey = value; }
		}

		/// <summary>
		/// Gets the underlying <see cref="CommonAccessGrid"/>.
		/// </summary>
		/// <value>The grid.</value>
		public CommonAccessGrid Grid
		{
			get { return this.interactionGrid; }
		}

		/// <summary>
		/// Gets or sets the interaction grid text. This appears above the interaction grid.
		/// </summary>
		/// <value>The interaction grid text.</value>
		[DefaultValue(null)]
		public string InteractionGridText
		{
			get { return this.interactionGrid.Text; }
			set { this.interactionGrid.Text = value; }
		}

		/// <summary>
		/// The bar raises its limit; the new value is stored in linkInfo before the reload request
		/// so the host can query with it.
		/// </summary>
		private void ResultLimitIncreased(object sender, EventArgs e)
		{
			linkInfo.InteractionGridLinkInfo.ResultLimit = _resultLimitPanel.ResultLimit;

			RefreshInteractions();
		}

		/// <summary>
		/// Sorting is external (see InitializeInteractionBand), so a sort change only reorders
		/// after the host reloads.
		/// </summary>
		private void InteractionGridAfterSortChange(object sender, BandEventArgs e)
		{
			RefreshInteractions();
		}

		#region Event Handlers

		private void interactionGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			// Group-by rows and empty space are ignored.
			if (e.Row == null || !e.Row.IsDataRow)
			{
				return;
			}

			// if it is a file transfer, we'll need to
			// select the messages tab and highlight the file transfer
			if ((InteractionType)e.Row.Cells[InteractionSubtypeEntity.InteractionTypeKey].Value == InteractionType.FileTransfer)
			{
				// Holds the file transfer event key and is then overwritten with the file transfer
				// key read from the database, or null if the lookup returns nothing.
				int? fileTransferEventKey = e.Row.Cells[InteractionEntity.FileTransferEventKey].Value as int?;
				if (fileTransferEventKey.HasValue)
				{
					var query = Entities.FileTransferEvent
						.Restrict(Fields.FileTransferEventKey == fileTransferEventKey.Value)
						.DropAllBut(Fields.FileTransferKey);
					fileTransferEventKey = ServiceManager.CurrentDataService.QueryScalar(query) as int?;
				}

				// Navigates to tab 3 of the client management screen with the transfer selected;
				// with no screen container the double-click does nothing.
				var myScreenContainer = ScreenContainerPanel.GetMyScreenContainer(this);

				if (myScreenContainer != null)
				{
					myScreenContainer.DoLink(
						myScreenContainer.CurrentScreen,
						new ManageClientsLinkInfo
							{
								SelectedTabIndex = 3,
								FileTransferLinkInfo = new FileTransferLinkInfo { SelectedFileTransferKey = fileTransferEventKey }
							});
				}
			}
			else
			{
				// Other types open the editor, with the permission check done by the called
				// helper.
				ClientManagementEditOnTheFly.ShowInteractionWithPermission(this, e.Row);
			}
		}

		/// <summary>
		/// The grid's own delete is always cancelled; without the delete role nothing is deleted
		/// and no message is shown.
		/// </summary>
		private void interactionGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			// cancel the base action - we are going to handle the deletion ourselves
			e.Cancel = true;

			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Delete))
			{
				DeleteRows(e.Rows);
			}
		}

		/// <summary>
		/// Used by both the Delete key path and the context menu; deletes non-email interactions
		/// one at a time and then asks the host to reload once.
		/// </summary>
		private void DeleteRows(IEnumerable<UltraGridRow> rows)
		{
			// Group-by rows are dropped; type and key are read up front so later steps do not
			// depend on the grid rows.
			var interactions = rows
				.Where(row => !row.IsGroupByRow)
				.Select(
					selectedRow => new
									{
										InteractionType = (InteractionType)selectedRow.Cells["interaction_type_KEY"].Value,
										InteractionKey = selectedRow.Cells["interaction_KEY"].Value
									})
				.ToList();

			// The confirmation is asked only if at least one row is deletable; a selection of only
			// email rows deletes nothing, prompts nothing and does not reload.
			if (interactions.Any(interaction => interaction.InteractionType != InteractionType.Email))
			{
				string message = SetupStrings.InteractionView_DeleteItemsConfirmation;

				// 11-17-2010:  UWP-511:  Changed the buttons to Yes/No to avoid contradicting our glossary terms.
				DialogResult answer = MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

				if (answer == DialogResult.No)
				{
					return;
				}
			}

			// delete the rows
			bool interactionDeleted = false;
			// Set for email rows, which are never deleted here.
			bool fileTransferEventsSkipped = false;

			foreach (var interaction in interactions)
			{
				var interactionType = interaction.InteractionType;

				if (interactionType != InteractionType.Email)
				{
					InteractionSetupScreen.DeleteOnTheFly(this, interactionType, "interaction_KEY", interaction.InteractionKey);
					interactionDeleted = true;
				}
				else
				{
					fileTransferEventsSkipped = true;
				}
			}

			// The warning about skipped email rows is shown only for a mixed selection, i.e. when
			// some rows were deleted and some were skipped.
			if (fileTransferEventsSkipped && interactionDeleted)
			{
				MessageBox.Show(
					StringFormatter.Format(
						SetupStrings.InteractionView_DeleteEmailError,
						GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Interaction).Plural,
						BrandManager.GetProductName(Formatter.CurrentUICulture)),
					BrandManager.GetProductName(Formatter.CurrentUICulture));
			}

			// Reload only when something was deleted.
			if (interactionDeleted)
			{
				RefreshInteractions();
			}
		}

		/// <summary>
		/// Runs whenever the grid builds its layout, which happens on each new data binding.
		/// </summary>
		private void interactionGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			CommonAccessGrid grid = sender as CommonAccessGrid;

			// new rows are really activations, not creations
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
			e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
			e.Layout.TabNavigation = TabNavigation.NextControl;
			e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;
			e.Layout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
			e.Layout.Override.SelectTypeCell = SelectType.None;
			e.Layout.ViewStyle = ViewStyle.SingleBand;

			// Add the Interaction Type Image column
			UltraGridBand interactionBand = e.Layout.Bands[0];
			// Checked first because the layout can be initialised more than once and a second Add
			// with the same key would clash.
			if (!interactionBand.Columns.Exists(ImageColumn))
			{
				interactionBand.Columns.Add(ImageColumn);
			}

			InitializeInteractionBand();

			if (grid != null)
			{
				// Saved grid settings are applied under the current settings key.
				grid.GridSettings = new Cs.CommonGridSettings(this._iteractionGridSettingsKey);

				// With no saved sort, the band is sorted ascending by the OfList column (the
				// second argument is the descending flag).
				if (grid.DisplayLayout.Bands[0].SortedColumns.Count == 0)
				{
					// sort by client (alphabetically)
					grid.DisplayLayout.Bands[0].SortedColumns.Add(InteractionEntity.OfList, false);
				}

				UltraGridBand interactionsBand = this.interactionGrid.DisplayLayout.Bands["Interaction"];

				if (interactionsBand.Columns.Exists(InteractionEntity.EntryDateUtc))
				{
					UltraGridColumn entryDateColumn = interactionsBand.Columns[InteractionEntity.EntryDateUtc];
					// Groups by entry date in date ranges when the user groups on that column.
					entryDateColumn.GroupByMode = GroupByMode.OutlookDate;
				}
			}
		}

		/// <summary>
		/// Sets the type icon and its translated tooltip on each row's image cell; skipped while
		/// nothing is bound.
		/// </summary>
		private void interactionGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			if (this.interactionGrid.DataSource == null)
			{
				return;
			}

			InteractionType interactionType = (InteractionType)e.Row.Cells["interaction_type_KEY"].Value;

			UltraGridCell imageCell = e.Row.Cells[ImageColumn];
			imageCell.Appearance.Image = InteractionIcons.GetImage(interactionType);
			imageCell.ToolTipText = EnumCache.GetTranslatedEnumDescription(interactionType);

		}

		/// <summary>
		/// Shows, orders and captions the columns listed in InteractionViewInfo.Columns and hides
		/// every other column.
		/// </summary>
		private void InitializeInteractionBand()
		{
			if (this.interactionGrid.DataSource == null)
			{
				return;
			}

			UltraGridBand band = this.interactionGrid.DisplayLayout.Bands["Interaction"];

			// sorting is done by the query, so header clicks only record the sort order
			band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

			// explicitly set the column captions
			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

			// Positions follow the band's column order, not the descriptor order; if three columns
			// match they get 0, 1 and 2 and the image column gets 3.
			int cellVisiblePosition = 0;
			foreach (UltraGridColumn col in band.Columns)
			{
				// Matching uses an ordinal, case-sensitive comparison of the column key.
				var columnDescriptor =
					InteractionViewInfo.Columns.FirstOrDefault(
						d => d.DataColumnDescriptor.ColumnName.Equals(col.Key, StringComparison.Ordinal));

				if (columnDescriptor != null)
				{
					col.Header.Caption = glossaryTerms.Translate(columnDescriptor.Label);
					col.Header.VisiblePosition = cellVisiblePosition++;
					col.Hidden = false;
					col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;

					// subtypes need enum filtering
					if (col.Key == InteractionEntity.InteractionSubtypeKey)
					{
						// The subtype column holds enum values; the data filter shows them as type
						// descriptions.
						col.EditorComponent = new UltraTextEditor
						{
							DataFilter = new EnumToTypeDescriptionDataFilter<InteractionSubtype>()
						};
					}
				}
				else
				{
					col.Hidden = true;

					CustomFieldValueColumn customFieldColumn = CustomFieldInfo.Columns[col.Key, false];
					// Hidden columns stay in the column chooser only if they are custom field
					// columns that are not marked invisible.
					if (customFieldColumn == null || customFieldColumn.Invisible)
					{
						// try to avoid showing this column to the user, since it won't be useful
						col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
					}
				}
			}

			// initialize the custom field columns
			band.InitializeCustomFieldColumns(CustomFieldInfo);
			// Custom field columns follow the loop, so their visible state is set after the loop
			// has hidden all unlisted columns.
			band.AddMissingCustomFieldColumns(CustomFieldInfo);
			band.ApplyBooleanCheckImageColumnEffect();

			// special case for our image column
			UltraGridColumn imageColumn = band.Columns[ImageColumn];
			imageColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Interaction", InteractionEntity.InteractionTypeKey);
			imageColumn.Header.VisiblePosition = cellVisiblePosition++;
			imageColumn.Hidden = false;
			imageColumn.CellAppearance.ImageHAlign = HAlign.Center;
			imageColumn.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
			// Sorting the icon column compares the underlying interaction type key, not images.
			imageColumn.SortComparer = new InteractionTypeComparer("interaction_type_KEY");
			imageColumn.Width = 50;

			var entryDateColumn = band.Columns["entry_date_utc"];
			// Entry dates are stored in UTC and shown in local time with the general short date
			// and time format.
			GridEffects.SetDateTimeUtcToLocalTimeDataFilter(entryDateColumn, "g");
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public InteractionViewLinkInfo LinkInfo
		{
			get
			{
				return this.linkInfo;
			}
			// The setter dereferences the new value, so it must not be null; the bar is reset when
			// the stored limit has no value.
			set
			{
				this.linkInfo = value;
				
				if (linkInfo.InteractionGridLinkInfo.ResultLimit.HasValue)
				{
					_resultLimitPanel.RestoreResultLimit(linkInfo.InteractionGridLinkInfo.ResultLimit.Value);
				}
				else
				{
					_resultLimitPanel.ResetResultLimit();
				}
			}
		}

		/// <summary>
		/// Sets the data source, data member and results info for displaying interactions in
		/// the grid.
		/// </summary>
		/// <param name="dataSource">The dataset containing interaction records.</param>
		/// <param name="dataMember">The data member on the dataset to use.</param>
		/// <param name="customFieldInfo">Controls the display of custom field columns in the grid.</param>
		public void SetInteractionBinding(DataSet dataSource, string dataMember, CustomFieldValueQueryReference customFieldInfo)
		{
			// Full rebind: refreshes the filter, restores the selection and updates the
			// result-limit bar.
			SetInteractionBinding(dataSource, dataMember, customFieldInfo, false);
		}

		/// <summary>
		/// Set on every binding; TranslateInteractionHeaders and InitializeInteractionBand read it.
		/// </summary>
		private CustomFieldValueQueryReference CustomFieldInfo { get; set; } 

		/// <summary>
		/// When gridOnly is true only the data is rebound; the filter, the selection and the
		/// result-limit bar are left alone.
		/// </summary>
		public void SetInteractionBinding(DataSet dataSource, string dataMember, CustomFieldValueQueryReference customFieldInfo, bool gridOnly)
		{
			this.CustomFieldInfo = customFieldInfo;
			// maintain the active row if available
			int? activeRowKey = linkInfo.InteractionGridLinkInfo.Active;

			// The active key is added to the saved selection so the active row is also reselected
			// after the rebind.
			if (activeRowKey.HasValue && !this.linkInfo.InteractionGridLinkInfo.Selected.Contains(activeRowKey.Value))
			{
				/* we want to make sure that the active row is also selected at the
				 * end of the data bind operation since the DataGrid.DataSource assignment
				 * will wipe out the grid rows */
				this.linkInfo.InteractionGridLinkInfo.Selected.Add(activeRowKey.Value);
			}

			// The keys are copied before binding because the selection handler clears and refills
			// linkInfo's Selected list whenever the grid selection changes.
			int[] selectedInteractions = new int[this.linkInfo.InteractionGridLinkInfo.Selected.Count];
			if (selectedInteractions.Length != 0)
			{
				this.linkInfo.InteractionGridLinkInfo.Selected.CopyTo(selectedInteractions, 0);
			}

			this.interactionGrid.SetDataBinding(dataSource, dataMember);

			if (!gridOnly)
			{
				this.interactionFilter.RefreshFilter();
			}

			// A null data source still clears the grid and refreshes the filter, but there is
			// nothing to select.
			if (dataSource == null)
			{
				return;
			}

			if (gridOnly)
			{
				return;
			}

			SelectInteractionRows(selectedInteractions, activeRowKey, "interaction_KEY");

			// With no recorded selection the first row is selected, so a selection exists after
			// most loads.
			if (this.linkInfo.InteractionGridLinkInfo.Selected.Count == 0)
			{
				SelectTopRow();
			}

			// The bar shows when the row count reaches the limit; with a limit of 500, 500 rows
			// shows it and 499 hides it.
			_resultLimitContainerPanel.Visible = interactionGrid.Rows.Count >= _resultLimitPanel.ResultLimit;
		}

		/// <summary>
		/// Selects and activates only the first row, and only if it is a data row; when the first
		/// row is a group-by row the selection stays cleared.
		/// </summary>
		private void SelectTopRow()
		{
			if (this.interactionGrid.DataSource == null)
			{
				return;
			}

			// select the top grid row
			if (this.interactionGrid.Rows.Count > 0)
			{
				this.interactionGrid.Selected.Rows.Clear();
				UltraGridRow row = this.interactionGrid.Rows[0];

				if (row.IsDataRow)
				{
					row.Selected = true;
					row.Activate();
				}
			}
		}

		public ApplyFilterEventArgs CurrentFilter
		{
			get { return this.currentFilter; }
		}

		/// <summary>
		/// Builds the 30-day condition; it is static and takes the column name, so it does not
		/// depend on this control's state.
		/// </summary>
		public static Expression GetInteractionFilterExpression(string entryDateColumnName)
		{
			// Local midnight today, converted to UTC so it can be compared with the UTC entry
			// dates.
			DateTime today = DateTime.Today.ToUniversalTime();
			// Live report cards get their start date 31 days in the past from today for 
			// their statistic roll-ups
			DateTime lastThirtyDays = today.Subtract(TimeSpan.FromDays(31));
			DateTime tomorrow = today.AddDays(1);

			// select interactions within the time range
			FieldReference entryDateField = new FieldReference(entryDateColumnName);
			// Both bounds are exclusive: with today's midnight at T, entries strictly after T
			// minus 31 days and strictly before T plus 1 day match, so all of today is included.
			return Expression.And(entryDateField > lastThirtyDays, entryDateField < tomorrow);
		}

		/// <summary>
		/// Gets a value indicating whether the 'Recent Only' checkbox is checked.
		/// </summary>
		/// <returns>True if the 'Recent Only' checkbox is checked, otherwise false.</returns>
		public bool RecentOnlyChecked
		{
			// Exposes the check box state to code outside the control.
			get { return this.recentOnlyCheckBox.Checked; }
		}

		/// <summary>
		/// Raised for each change that needs new data; the argument is the current filter, which
		/// may be null before the filter has been applied.
		/// </summary>
		public event EventHandler<ApplyFilterEventArgs> InteractionFilterChanged;

		/// <summary>
		/// Performs the translation.
		/// </summary>
		public void PerformTranslation()
		{
			// Menu texts are built from glossary terms; the variable named interaction below holds
			// the Note term.
			this.recentOnlyCheckBox.Text = Strings.InteractionView_Show_last_30_days_only;

			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
			string interactionSingular = glossaryTerms.GetGlossaryTerm(CustomTerm.Interaction).Singular;
			string interactionPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Interaction).Plural;
			this.editInteractionMenuItem.Text = StringFormatter.Format(Strings.InteractionView_Edit_Interaction, interactionSingular);
			this.deleteInteractionMenuItem.Text = StringFormatter.Format(Strings.InteractionView_Delete_Selected_Interactions, interactionPlural);

			string interaction = glossaryTerms.GetGlossaryTerm(CustomTerm.Note).Singular;
			string phoneCall = glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneCall).Singular;
			string phoneMessage = glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular;

			this.addNoteMenuItem.Text = StringFormatter.Format(Strings.InteractionView_Add_Interaction, interaction);
			this.addPhoneCallMenuItem.Text = StringFormatter.Format(Strings.InteractionView_Add_Phone_Call, phoneCall);
			this.addPhoneMessageMenuItem.Text = StringFormatter.Format(Strings.InteractionView_Add_Phone_Message, phoneMessage);
			this.addEmailMenuItem.Text = Strings.InteractionView_Add_E_mail;

			this.printGridMenuItem.Text = Strings.InteractionView_Print_Grid;

			// Headers are updated only when data is bound.
			TranslateInteractionHeaders();

			interactionFilter.PerformTranslation();
		}

		/// <summary>
		/// Reapplies translated captions to the listed columns, the image column and custom field
		/// columns; requires CustomFieldInfo to have been set by a binding.
		/// </summary>
		private void TranslateInteractionHeaders()
		{
			if (this.interactionGrid.DataSource == null)
			{
				return;
			}

			UltraGridBand band = this.interactionGrid.DisplayLayout.Bands["Interaction"];

			// explicitly set the column captions
			foreach (var inf in InteractionViewInfo.Columns)
			{
				band.Columns[inf.DataColumnDescriptor.ColumnName].Header.Caption =
					GlossaryTerms.Instance.Translate(inf.Label);
			}

			if (band.Columns.Exists(ImageColumn))
			{
				UltraGridColumn imageColumn = band.Columns[ImageColumn];
				imageColumn.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Interaction", InteractionEntity.InteractionTypeKey);
			}

			// Custom columns are captioned only when they have a display name and exist in the
			// band.
			foreach (CustomFieldValueColumn cfColumn in this.CustomFieldInfo.Columns)
			{
				if (cfColumn.DisplayName != null && band.Columns.Exists(cfColumn.ColumnName))
				{
					band.Columns[cfColumn.ColumnName].Header.Caption = GlossaryTerms.Instance.Translate(cfColumn.DisplayName);
				}
			}
		}

		/// <summary>
		/// Sets the add on the fly data.
		/// </summary>
		/// <value>The add on the fly data.</value>
		public IAddOnTheFlyData AddOnTheFlyData
		{
			set { this.addOnTheFlyData = value; }
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <param name="interactionKey">The interaction key.</param>
		/// <param name="interactionModel">The interaction model.</param>
		/// <returns></returns>
		public static bool GetData(int interactionKey, InteractionModel interactionModel)
		{
			InteractionModel model = InteractionSetupPresenter.LoadModel(interactionKey);

			if (model != null)
			{
				interactionModel.ContactContactKEY = model.ContactContactKEY;
				// The target's subtype decides this: a new note never receives phone fields.
				if (interactionModel.InteractionSubtypeKEY != (int)InteractionSubtype.Note) // don't copy blank fields
				{
					// Phone fields are copied only when the source has something other than the
					// default, either a phone type other than Home or a number or extension.
					if (model.ContactPhoneTypeKEY != ContactPhoneType.Home ||
						model.PhoneNumber.Length > 0 ||
						model.Extension.Length > 0)
					{
						interactionModel.ContactPhoneTypeKEY = model.ContactPhoneTypeKEY;
						interactionModel.PhoneNumber = model.PhoneNumber;
						interactionModel.Extension = model.Extension;
					}
				}

				interactionModel.PriorityKEY = model.PriorityKEY;
				interactionModel.OfContactKEY = model.OfContactKEY;
				interactionModel.Subject = model.Subject;

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the selected interaction information.
		/// </summary>
		/// <param name="interactionModel">The interaction model.</param>
		/// <returns></returns>
		public bool GetData(InteractionModel interactionModel)
		{
			if (this.interactionGrid.ActiveRow != null && this.interactionGrid.ActiveRow.IsDataRow)
			{
				// since we are using a tab controller and pass the DataRowView in ULinkedPresenter, we have to use Cells[].Value
				// instead of using the UltraGridCell passed in cellChanged.

				// retrieve the data for the new interaction dependent on whether or not this is a copy or a new instance
				Object iKey = this.interactionGrid.ActiveRow.Cells[InteractionEntity.InteractionKey].Value;

				return GetData((int)iKey, interactionModel);
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region Forms Events

		/// <summary>
		/// With no selected rows nothing happens; delete permission is handled by the menu's
		/// visibility rules.
		/// </summary>
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SelectedRowsCollection selectedRows = interactionGrid.Selected.Rows;
			int selectedRowsCount = selectedRows.Count;
			if (selectedRowsCount > 0)
			{
				DeleteRows(selectedRows.Cast<UltraGridRow>());
			}
		}

		private void editToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ClientManagementEditOnTheFly.ShowInteractionActiveRow(this, this.interactionGrid);
		}

		/// <summary>
		/// Stores the flag in linkInfo so it survives navigation, then asks the host to reload with
		/// the new range.
		/// </summary>
		private void recentOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.linkInfo.LastThirtyDaysOnly = this.recentOnlyCheckBox.Checked;

			RefreshInteractions();
		}

		/// <summary>
		/// Re-raises the last filter so the host reloads with the current settings.
		/// </summary>
		private void RefreshInteractions()
		{
			if (InteractionFilterChanged != null)
			{
				InteractionFilterChanged(this, this.currentFilter);
			}
		}

		/// <summary>
		/// Stores the filter first so that later refreshes reuse it.
		/// </summary>
		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			this.currentFilter = e;

			if (InteractionFilterChanged != null)
			{
				InteractionFilterChanged(this, e);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Skipped in the designer, where there are no data services.
			if (ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			if (this.interactionFilter == null)
			{
				return;
			}

			// Load the filter information
			var args = new LoadFilterArgs
						{
							FilterListName = "Interaction",
							ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
							FilterSettings = new Cs.CommonFilterSettings(this._iteractionGridSettingsKey),
							AdditionalSearchFields = InteractionViewInfo.Columns
						};

			// Loads the saved filter settings under the grid settings key.
			this.interactionFilter.LoadFilter(args);

			// Force the filter event to fire off so that our SetInteractionBinding() function is executed with the proper
			// initial filter
			this.interactionFilter.FireRaiseApplyFilterEvent(true);

			// restore the state of the grid
			if (this.linkInfo != null)
			{
				// Restored after the initial filter event; setting Checked raises CheckedChanged
				// only if the value changes, which then requests another reload.
				this.recentOnlyCheckBox.Checked = this.linkInfo.LastThirtyDaysOnly;

				if (this.linkInfo.FilterData != null)
				{
					this.interactionFilter.Value = this.linkInfo.FilterData;
				}
			}
		}

		/// <summary>
		/// Restores the check box and filter text whenever visibility changes, so they match
		/// linkInfo when the user returns.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// restore the state of the grid
			if (this.linkInfo != null)
			{
				this.recentOnlyCheckBox.Checked = this.linkInfo.LastThirtyDaysOnly;

				if (this.linkInfo.FilterData != null)
				{
					this.interactionFilter.Value = this.linkInfo.FilterData;
				}
			}
		}

		private void interactionGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// Row movement is done with the Shift and Control state so extended selection works
			// with the keyboard; marking the key handled stops the grid's default key handling.
			CommonAccessGrid grid = (CommonAccessGrid)sender;

			switch (e.KeyCode)
			{
				case Keys.Up:
					// If the Up Arrow is pressed, move the focus up a row.
					grid.PerformAction(UltraGridAction.AboveRow, e.Shift, e.Control);
					e.Handled = true;
					break;

				case Keys.Down:
					// If the Down Arrow is pressed, move the focus down a row.
					grid.PerformAction(UltraGridAction.BelowRow, e.Shift, e.Control);
					e.Handled = true;
					break;

				case Keys.PageUp:
					// If the Page Up is pressed, move the row focus up one page.
					grid.PerformAction(UltraGridAction.PageUpRow, e.Shift, e.Control);
					e.Handled = true;
					break;

				case Keys.PageDown:
					// If the Page Down is pressed, move the row focus down one page.
					grid.PerformAction(UltraGridAction.PageDownRow, e.Shift, e.Control);
					e.Handled = true;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// A right-click focuses the grid, updates the selection under the pointer and makes that
		/// row active before the context menu opens.
		/// </summary>
		private void interactionGrid_MouseDown(object sender, MouseEventArgs e)
		{
			CommonAccessGrid grid = (CommonAccessGrid)sender;

			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			grid.Focus();

			UltraGridRow row = null;

			// determine the element under the mouse pointer
			UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

			if (element != null)
			{
				// get the grid row from the element
				row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
				grid.ContextMenuStrip = this.interactionMenu;
				// Clicking a selected row keeps the multi-row selection; clicking an unselected
				// data row selects only it; clicking elsewhere clears the selection.
				if (row == null || !row.IsDataRow)
				{
					grid.Selected.Rows.Clear();
				}
				else if (!row.Selected)
				{
					grid.Selected.Rows.Clear();
					row.Selected = true;
				}
			}

			// Set even when no row was hit, which leaves the grid with no active row.
			grid.ActiveRow = row;
		}

		private void interactionGrid_AfterRowActivate(object sender, EventArgs e)
		{
			CommonAccessGrid grid = (CommonAccessGrid)sender;

			// Cleared first so a group-by row or no row leaves no stale active key.
			this.linkInfo.InteractionGridLinkInfo.Active = null;

			UltraGridRow row = grid.ActiveRow;
			if (row != null && row.IsDataRow)
			{
				this.linkInfo.InteractionGridLinkInfo.Active = (int?) row.Cells["interaction_KEY"].Value;
			}
		}

		private void interactionGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			CommonAccessGrid grid = (CommonAccessGrid)sender;

			// Rebuilds the saved keys from the grid selection, skipping group-by rows.
			this.linkInfo.InteractionGridLinkInfo.Selected.Clear();

			foreach (UltraGridRow row in grid.Selected.Rows)
			{
				if (row.IsDataRow)
				{
					this.linkInfo.InteractionGridLinkInfo.Selected.Add((int)row.Cells["interaction_KEY"].Value);
				}
			}
		}

		/// <summary>
		/// Restores the selection by key after a rebind and activates the row whose key equals
		/// activeRowKey.
		/// </summary>
		private void SelectInteractionRows(int[] interactionKeys, int? activeRowKey, string columnKey)
		{
			if (interactionKeys != null && interactionKeys.Length != 0)
			{
				// sorted for the binary search below
				Array.Sort(interactionKeys);

				UltraGridBand band = this.interactionGrid.DisplayLayout.Bands["Interaction"];

				this.interactionGrid.Selected.Rows.Clear();

				System.Collections.IEnumerable rows = band.GetRowEnumerator(GridRowType.DataRow);

				var rowsToSelect = new List<UltraGridRow>(interactionKeys.Length);

				foreach (UltraGridRow row in rows)
				{
					object rowKey = row.Cells[columnKey].Value;

					// Each data row's key is looked up in the sorted array, so the cost is one
					// binary search per row rather than a scan of all keys.
					bool found = Array.BinarySearch(interactionKeys, rowKey) >= 0;

					if (found)
					{
						rowsToSelect.Add(row);
					}

					// A null activeRowKey matches no row, so no row is activated.
					if (rowKey.Equals(activeRowKey))
					{
						row.Activate();
					}
				}

				// Rows are selected together after the loop instead of one at a time inside it.
				this.interactionGrid.Selected.Rows.AddRange(rowsToSelect.ToArray());
			}
		}

		private void newEmailToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddInteraction(InteractionType.Email, string.Empty);
		}

		private void newNoteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddInteraction(InteractionType.Note, string.Empty);
		}

		private void newPhoneCallToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddInteraction(InteractionType.PhoneCall, string.Empty);
		}

		private void newPhoneMessageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AddInteraction(InteractionType.PhoneMessage, string.Empty);
		}

		private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PrintInteractionGrid();
		}

		private void interactionGrid_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e)
		{
			// Margins are in hundredths of an inch, so 50 is half an inch on each side.
			e.PrintDocument.DefaultPageSettings.Landscape = true;
			e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
		}

		private void interactionContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The full item list is rebuilt in a fixed order each time before visibility is set.
			ContextMenuStrip contextMenuStrip = (ContextMenuStrip)sender;

			contextMenuStrip.Items.Clear();
			contextMenuStrip.Items.AddRange(new ToolStripItem[]
												{
														editInteractionMenuItem, 
														deleteInteractionMenuItem, 
														_interactionSeparator, 
														addNoteMenuItem, 
														addPhoneCallMenuItem,
														addPhoneMessageMenuItem,
														addEmailMenuItem,
														_addSeparator,
														printGridMenuItem
												});

			bool fileTransfer = false;
			bool haveInteraction = false;

			UltraGridRow row = interactionGrid.ActiveRow;
			if (row != null)
			{
				haveInteraction = row.IsDataRow;
				if (haveInteraction)
				{
					InteractionType interactionType = (InteractionType)row.Cells["interaction_type_KEY"].Value;

					if (interactionType == InteractionType.Email)
					{
						// Email rows set the flag that hides Delete, matching DeleteRows, which
						// skips them.
						fileTransfer = true;
					}
				}
			}

			bool isLicenseExpired = ServiceManager.CurrentDataService.License.IsClientManagementExpired;
			// Add and Delete also require an unexpired client management license; Edit needs only
			// a data row and the edit permission.
			bool hasInteractionAddPermission = !isLicenseExpired && ClientManagementPermissions.HasInteractionAddPermission();
			bool hasInteractionDeletePermission = !fileTransfer && haveInteraction && !isLicenseExpired && ClientManagementPermissions.HasInteractionDeletePermission();
			bool hasInteractionEditPermission = haveInteraction && ClientManagementPermissions.HasInteractionEditPermission();

			this.deleteInteractionMenuItem.Visible = hasInteractionDeletePermission;
			this.editInteractionMenuItem.Visible = hasInteractionEditPermission;
			// Each separator shows only if an item above it is visible.
			this._interactionSeparator.Visible = hasInteractionDeletePermission || hasInteractionEditPermission;
			this.addEmailMenuItem.Visible = hasInteractionAddPermission;
			this.addNoteMenuItem.Visible = hasInteractionAddPermission;
			this.addPhoneMessageMenuItem.Visible = hasInteractionAddPermission;
			this.addPhoneCallMenuItem.Visible = hasInteractionAddPermission;
			this._addSeparator.Visible = hasInteractionAddPermission;
		}

		private void AddInteraction(InteractionType type, string newItem)
		{
			InteractionSetupScreen.AddOnTheFly(this, type, newItem, this.addOnTheFlyData);
		}

		#endregion

		private void PrintInteractionGrid()
		{
			// Prints every row property category.
			this.interactionGrid.PrintPreviewSafely(RowPropertyCategories.All);
		}

		/// <summary>
		/// Translates the grid's sort columns for the host's query; the unbound image column is
		/// mapped to the interaction type key column.
		/// </summary>
		public IEnumerable<SortElement> SortedElements
		{
			get
			{
				var sortedColumns = this.interactionGrid.DisplayLayout.Bands["Interaction"].SortedColumns;
				return
					sortedColumns.GetSortElements(
						column => column == ImageColumn ? InteractionEntity.InteractionTypeKey : column,
						null, InteractionEntity.InteractionKey.ColumnName);
			}
		}

		public IEnumerable<string> VisibleColumnNames
		{
			get
			{
				return this.interactionGrid.DisplayLayout.Bands["Interaction"].GetVisibleColumnNames();
			}
		}

		public int ResultLimit
		{
			get { return this._resultLimitPanel.ResultLimit; }
		}

		public bool LoadingIndicatorVisible
		{
			get { return this.interactionGrid.LoadingIndicatorVisible; }
			set { this.interactionGrid.LoadingIndicatorVisible = value; }
		}

		/// <summary>
		/// Any key pressed in the grid moves focus to the filter; letters and digits are also
		/// passed on as the start of a search.
		/// </summary>
		private void interactionGrid_KeyPress(object sender, KeyPressEventArgs e)
		{
			interactionFilter.Focus();
			string text = e.KeyChar.ToString(Formatter.CurrentCulture);
			if (text.Length == 1 && char.IsLetterOrDigit(e.KeyChar))
			{
				interactionFilter.DefaultSearchText(text);
			}
		}

		/// <summary>
		/// With the check box at its designer width of 15, the threshold is 640 + 15 + 10 = 665, so
		/// the designer's 474-wide panel puts the check box in row 1 across both columns; once it
		/// is at least 665 wide it returns beside the filter.
		/// </summary>
		private void _topPanel_Resize(object sender, EventArgs e)
		{
			// 640 is the desired minimum width of the panel (640) + room for the checkbox
			if (_tableLayoutPanel.Width < interactionFilter.MinimumSize.Width + recentOnlyCheckBox.Width + 10)
			{
				// The row test makes each move happen only once per crossing of the threshold.
				if (_tableLayoutPanel.GetRow(recentOnlyCheckBox) == 0)
				{
					_tableLayoutPanel.Controls.Remove(recentOnlyCheckBox);
					_tableLayoutPanel.Controls.Add(recentOnlyCheckBox, 0, 1);
					_tableLayoutPanel.SetColumnSpan(recentOnlyCheckBox, 2);
				}
			}
			else
			{
				if (_tableLayoutPanel.GetRow(recentOnlyCheckBox) == 1)
				{
					_tableLayoutPanel.Controls.Remove(recentOnlyCheckBox);
					_tableLayoutPanel.Controls.Add(recentOnlyCheckBox, 1, 0);
					_tableLayoutPanel.SetColumnSpan(recentOnlyCheckBox, 1);
				}
			}
		}

		/// <summary>
		/// A deferred query: it reads the selection each time it is enumerated and skips group-by
		/// rows.
		/// </summary>
		[NotNull]
		public IEnumerable<int> SelectedInteractions
		{
			get
			{
				return from gridRow in interactionGrid.Selected.Rows.Cast<UltraGridRow>()
					   where gridRow.IsDataRow
					   select (int)gridRow.Cells[InteractionEntity.InteractionKey].Value;
			}
		}

		/// <summary>
		/// Forwards handlers straight to the grid's AfterSelectChange event.
		/// </summary>
		public event AfterSelectChangeEventHandler SelectionChanged
		{
			add { interactionGrid.AfterSelectChange += value; }
			remove { interactionGrid.AfterSelectChange -= value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowFilter
		{
			get
			{
				return interactionFilter.Visible;
			}
			set
			{
				interactionFilter.Visible = value;
			}
		}

	}
}
