#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
	public class EngagementSetupControl : UserControl, ITranslator
	{
		public EngagementSetupControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the set of locked engagements, i.e. engagements that are locked to prevent changing the office through the MOSR privilege.
		/// </summary>
		[CanBeNull]
		public HashSet<int> LockedEngagements { get; private set; }

		public void PerformTranslation()
		{
			if (_listUltraGrid.DataSource != null)
			{
				_listUltraGrid.DisplayLayout.Bands[0].Columns[EngagementEntity.EngagementTemplateKey].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Plural;
			}
			_addButton.Text = ControlStrings.SetupView_Add_Button;
			_deleteButton.Text = ControlStrings.SetupView_Delete_Button;
			_engagementControl.PerformTranslation();

			if (_onLoadHasFired)
			{
				// The resize is deferred so it runs after the new captions have resized the
				// auto-sized buttons, giving a preferred width based on the translated text.
				BeginInvoke(new Action(SetListPanelPreferredSize));
			}
		}

		public void RefreshData()
		{
			_engagementControl.RefreshData();
		}

		public void AddNewEngagement(int clientPrimaryKey)
		{
			_engagementControl.AddDefaultEngagements(clientPrimaryKey);
		}

		/// <summary>
		///     End any edits that are in process with controls on this form.
		/// </summary>
		public void EndCurrentEdit()
		{
			_engagementControl.EndCurrentEdit();
		}

		/// <summary>
		///     Cancel any edits that are in process with controls on this form.
		/// </summary>
		public void CancelCurrentEdit()
		{
			_engagementControl.CancelCurrentEdit();
		}

		public void SetErrors()
		{
			_engagementControl.SetErrors();
		}

		public void SettingsRestore()
		{
			// The splitter is restored once only, after load. The null check stops a second call
			// from subscribing SplitterMoved again.
			if (!DesignMode && _onLoadHasFired && _splitterSettings == null)
			{
				// Grid layout is restored in the Initialize Layout event

				_splitterSettings = new CommonSplitterSettings("ClientSetupScreen.Engagements");
				_splitterSettings.Restore(_splitter);
				SetListPanelPreferredSize();
				_splitter.SplitterMoved += new SplitterEventHandler(Splitter_SplitterMoved);
			}
		}

		/// <summary>
		///     Returns the current value of the specified
		///     Engagement in the grid.
		/// </summary>
		public object GetCurrentValueFromList(string columnName)
		{
			// This returns null when every row is filtered out or no row is active.
			if (_listUltraGrid.Rows.FilteredInRowCount > 0 && _listUltraGrid.ActiveRow != null)
			{
				return _listUltraGrid.ActiveRow.Cells[columnName].Value;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		///     Activate the row in the grid that has the given item value in
		///     the given column
		/// </summary>
		/// <param name="columnName">
		///     Name of the column to look at
		///     for the value.
		/// </param>
		/// <param name="itemValue">
		///     Item Value to look for.
		/// </param>
		public void ActivateRow(string columnName, object itemValue)
		{
			// Default to the active row in case we can't find one in the
			// grid
			var row = _listUltraGrid.ActiveRow;

			// Only search if we have an item value to look for
			if (itemValue != null)
			{
				foreach (UltraGridRow gridRow in _listUltraGrid.Rows)
				{
					// Both sides are compared as strings in the current culture. This lets an int
					// key match an item value passed as text, and the first matching row wins.
					if (string.Compare(Convert.ToString(gridRow.Cells[columnName].Value, Formatter.CurrentCulture), Convert.ToString(itemValue, Formatter.CurrentCulture), Formatter.CurrentCulture, CompareOptions.None) == 0)
					{
						row = gridRow;
						break;
					}
				}
			}

			// As long as we found a row to activate, go ahead and do it
			if (row != null)
			{
				// Clear the active row so that the activate will always fire even if
				// the row is the active row already, i.e. on a new ADD when no row is active
				_listUltraGrid.ActiveRow = null;

				row.Activate();
			}
		}

		/// <summary>
		///     Suspends the automatic synchronization through data binding.
		/// </summary>
		public void SuspendBinding()
		{
			if (_listBindingManager != null)
			{
				// This is meant to be paired with ResumeBinding. Each resume adds one
				// CurrentChanged handler.
				_listBindingManager.CurrentChanged -= _listBindingManager_CurrentChanged;
			}
		}

		/// <summary>
		///     Resumes the automatic synchronization through data binding.
		/// </summary>
		public void ResumeBinding()
		{
			if (_listBindingManager != null)
			{
				_listBindingManager.CurrentChanged += _listBindingManager_CurrentChanged;
			}
		}

		/// <summary>
		///     The root binding context. When set, the binding context
		///     is resolved for the detail panel and all child controls.
		/// </summary>
		public override BindingContext BindingContext
		{
			get { return base.BindingContext; }
			set
			{
				base.BindingContext = value;

				//Pass the binding context to the engagement control
				_engagementControl.BindingContext = value;
			}
		}

		/// <summary>
		///     Indicates that the data can be viewed but not changed.
		/// </summary>
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					OnReadOnlyChanged();
					// The detail panel stays read-only when the list has no rows, even if the
					// screen itself is editable.
					_engagementControl.ReadOnly = value || !(_listUltraGrid.Rows.Count > 0);
				}
			}
		}

		/// <summary>
		///     The data source for the control.
		/// </summary>
		[DefaultValue(null)]
		public DataSet DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_dataSource != value)
				{
					_dataSource = value;
					OnBindingChanged();
					_engagementControl.DataSource = value;
				}
			}
		}

		/// <summary>
		///     The data member for the Engagement list box.
		/// </summary>
		[DefaultValue("")]
		public string EngagementMember
		{
			get { return _engagementMember; }
			set
			{
				if (value != _engagementMember)
				{
					_engagementMember = value;
					_engagementControl.EngagementMember = value;
					OnBindingChanged();
				}
			}
		}

		public bool HasErrors => _engagementControl.HasErrors;

		public bool HasErrorsPreventingSave => _engagementControl.HasErrorsPreventingSave;

		public event EventHandler<EventArgs> LockedEngagementsChanged;

		/// <summary>
		/// This adds the key to or removes it from LockedEngagements, and raises
		/// LockedEngagementsChanged only when the set changes.
		/// </summary>
		private void LockEngagement(int key, bool lockEngagement)
		{
			// The set is created lazily, so LockedEngagements stays null until the first lock or
			// unlock request.
			if (LockedEngagements == null)
			{
				LockedEngagements = new HashSet<int>();
			}

            // HashSet Add and Remove return false when the key is already present or absent. The
            // event therefore fires only on a real change, and locking the same key twice raises
            // it once.
            var changed = lockEngagement ? LockedEngagements.Add(key) : LockedEngagements.Remove(key);

			if (changed && LockedEngagementsChanged != null)
			{
				LockedEngagementsChanged(this, EventArgs.Empty);
			}
		}

		public void UnlockAllEngagements()
		{
			if (LockedEngagements != null)
			{
				// The count is captured before Clear, so the event is raised only if something was
				// actually unlocked.
				var changed = LockedEngagements.Count > 0;
				LockedEngagements.Clear();

				if (changed && LockedEngagementsChanged != null)
				{
					LockedEngagementsChanged(this, EventArgs.Empty);
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_onLoadHasFired = true;
			OnBindingChanged();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (_onLoadHasFired)
			{
				// Selection is resynchronised whenever visibility changes after load. A call made
				// before load would use up the first-time skip.
				_listUltraGrid_AfterRowActivate(this, e);
			}
		}

		#region Private Methods

		private void OnReadOnlyChanged()
		{
			_addButton.Enabled = !_readOnly;
			_deleteButton.Enabled = !_readOnly && _listUltraGrid.Rows.Count > 1;
		}

		private void OnBindingChanged()
		{
			if (_dataSource != null && _onLoadHasFired)
			{
				// Binding needs the Engagement table. Without it this throws instead of showing an
				// empty list.
				if (!_dataSource.Tables.Contains("Engagement"))
				{
					throw new Exception("The data source does not contain one of the required table for the display.");
				}

				// Binding waits until both the data source and the member are set, and the control
				// has loaded. Setting them in either order is fine.
				if (_engagementMember.Length > 0)
				{
					//Bind the controls
					BindControls();
				}
			}
		}

		private void BindControls()
		{
			if (!DesignMode)
			{
				//Bind The list box
				_listUltraGrid.DataMember = _engagementMember;
				_listUltraGrid.DataSource = _dataSource;

				//Build the objects we need to sync up the current record
				_listBindingManager = (CurrencyManager) BindingContext[_dataSource, _engagementMember];
				_listBindingManager.ItemChanged += _listBindingManager_ItemChanged;
				_listBindingManager.CurrentChanged += _listBindingManager_CurrentChanged;
				_listBindingManager.ListChanged += _listBindingManager_ListChanged;

				//Set controls that need setting after data binding

				//Since data binding seems to go all out of whack on the Client Code, I needed to assign it manually
				_deleteButton.Enabled = !_readOnly && _listUltraGrid.Rows.Count > 1;
				_engagementControl.ReadOnly = _readOnly || !(_listUltraGrid.Rows.Count > 0);
			}
		}

		/// <summary>
		/// Show the delete engagement prompt, validating whether projects exist.
		/// </summary>
		/// <param name="owner">The parent owner for the Message Box.</param>
		/// <param name="engagementKey">The engagement being deleted.</param>
		/// <param name="engagementDescription">The description of the engagement being deleted (for display purposes.)</param>
		/// <param name="dataSet">Data set containing possible projects to join with.</param>
		/// <returns>DialogResult indicating the result of the user's choice.</returns>
		private static DialogResult DeletePrompt(IWin32Window owner, int engagementKey, string engagementDescription, DataSet dataSet)
		{
			var engagementText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
			string projectsPrompt;
			if (EngagementSetupFacade.HasProjects(engagementKey, dataSet))
			{
				var projectText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural;
				projectsPrompt = string.Format(Formatter.CurrentCulture, SetupStrings.EngagementSetupControl_DeleteEngagementHasProjectsMessage, engagementText, engagementDescription, projectText) + Environment.NewLine;
			}
			else
			{
				projectsPrompt = string.Empty;
			}

			var dr = MessageBox.Show(owner, projectsPrompt + string.Format(Formatter.CurrentCulture, SetupStrings.EngagementSetupControl_ConfirmDeletePrompt, engagementText, engagementDescription), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);
			return dr;
		}

		/// <summary>
		/// If we find a DataRowView in _listBindingManager.Current, we need to check for a changing office key.
		/// </summary>
		/// <param name="e">CancelEventArgs.</param>
		private void ValidateEngagement(CancelEventArgs e)
		{
			// A negative Position means there is no current engagement. Read-only screens cannot
			// change the office, so there is nothing to check.
			if (_listBindingManager.Position < 0 || ReadOnly)
			{
				return;
			}

			var dataService = ServiceManager.CurrentDataService;
			var privileges = dataService.Authorization.Privileges;
			var engagementRow = _listBindingManager.Current as DataRowView;
			// Rows in the Added state have no Original version, and reading it below would throw.
			// New engagements therefore skip the office rights check.
			if (engagementRow != null && engagementRow.Row.RowState != DataRowState.Added)
			{
				if (privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Edit) || privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit))
				{
					var engagementKey = (int) engagementRow[EngagementEntity.EngagementKey];
					// This reads the office as it was when the row was loaded or last accepted,
					// not the value from an earlier edit in this session. A null office yields a
					// null int? rather than a cast failure.
					var originalOffice = engagementRow.Row[EngagementEntity.OfficeKey, DataRowVersion.Original] as int?;
					var newOffice = _engagementControl.SelectedOfficeKey;
					var hasOriginalProjectOffice = Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_SchItem_Project_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Edit_MOSO, () => originalOffice);
					var hasOriginalTaskOffice = Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO, () => originalOffice);
					var hasNewProjectOffice = Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_SchItem_Project_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Edit_MOSO, () => newOffice);
					var hasNewTaskOffice = Staff.HasOfficeRights(dataService.Authorization, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO, () => newOffice);
					// Only a real office change matters. If the user holds the same project and
					// task office rights under both offices, the engagement falls through and is
					// unlocked below.
					if (!Equals(originalOffice, newOffice))
					{
						// The rights differ between the two offices, so the change affects whether
						// this user may edit the engagement's projects or tasks. The change is
						// then either blocked or the engagement is locked.
						if (hasOriginalProjectOffice != hasNewProjectOffice || hasOriginalTaskOffice != hasNewTaskOffice)
						{
							// If there are pending project or task edits, the change is refused
							// and validation is cancelled, which keeps focus on the office
							// control. The engagement is not locked in this case.
							if (Project.CheckForProjectTaskChanges(_dataSource, null, false))
							{
								MessageBox.Show(FindForm(), string.Format(Formatter.CurrentCulture, SetupStrings.EngagementSetupControl_CannotChangeOfficeBecauseOfProjectPrivilegesError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular), dataService.Authorization.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								e.Cancel = true;
								return;
							}
							MessageBox.Show(FindForm(), string.Format(Formatter.CurrentCulture, SetupStrings.EngagementSetupControl_ChangingOfficeLockedProjectsPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural), dataService.Authorization.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
							// The change is accepted but the engagement is locked.
							// LockedEngagementsChanged tells listeners that its projects can no
							// longer be edited through the MOSR privilege.
							LockEngagement(engagementKey, true);
							return;
						}
					}
					// This is reached when the office is unchanged or the rights match. Any
					// earlier lock on this engagement is lifted, so switching back to the original
					// office unlocks it.
					LockEngagement(engagementKey, false);
				}
			}
		}

		/// <summary>
		///     Sets the minimum width of the splitter and list panel to the size required to fit the buttons.
		/// </summary>
		private void SetListPanelPreferredSize()
		{
			var bottomPanelPreferredSize = _listBottomPanel.GetPreferredSize(new Size(0, 0));
			// This keeps the buttons visible. For example, a preferred width of 120 with the split
			// at 100 moves the split to 120, and the splitter can no longer be dragged below 120.
			if (_splitter.SplitPosition < bottomPanelPreferredSize.Width)
			{
				_splitter.SplitPosition = bottomPanelPreferredSize.Width;
			}

			_splitter.MinSize = bottomPanelPreferredSize.Width;
		}
		#endregion

		#region Control Event Handlers
		private void _listUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Saved settings would otherwise be applied while columns are still being set up.
			// Assigning new settings afterwards reapplies the saved layout, keyed by the parent's
			// name.
			_listUltraGrid.GridSettings = null; // temporarily clear grid settings to set visibility and position of columns

			//Set up and initialize column info
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			// Only the template column is shown, in first position. Every other bound column is
			// hidden.
			foreach (var column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == EngagementEntity.EngagementTemplateKey)
				{
					column.Header.VisiblePosition = 0;
					column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Plural;
					column.CellActivation = Activation.NoEdit;
					column.SortIndicator = SortIndicator.None;
					CommonDropDownList engTempDD = new CommonDropDownList
					{
						DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList,
						Visible = false
					};

					TelveTro.Common.Controls.SmartControls.Combo.DropDownListManagerBase.Instance.Configure(engTempDD, "Engagement_Template", true);

					engTempDD.DisplayMember = EngagementTemplateEntity.EngagementTemplateId;
					_listUltraGrid.Controls.Add(engTempDD);

					// Binding directly to the key and we'll use the DropDownList data manager
					// to 'map' the key from one DataTable into a different DataTable's value.
					// The do so requires a overruling data source.
					engTempDD.DataBindings.Add("Value", ListFacade.Instance, _engagementMember + "." + EngagementEntity.EngagementTemplateKey);
					column.EditorComponent = engTempDD;
				}
				else
				{
					column.Hidden = true;
				}
			}

			_listUltraGrid.GridSettings = new CommonGridSettings(Parent.Name);
		}

		private void _listUltraGrid_AfterRowActivate(object sender, EventArgs e)
		{
			// The first time we get here, the SkinManager is applying the
			// style to the grid and changing the selected row.
			// We don't want this so we just skip the first time
			// the row changes
			if (_firstTime)
			{
				_firstTime = false;
				return;
			}

			// There seems to be a bug in the grid that on INSERT for the first row
			// the grid doesn't sync up the selected row (even though we go through
			// all this activate code)
			if (_listUltraGrid.ActiveRow != null)
			{
				_listUltraGrid.ActiveRow.Selected = true;
			}
		}

		private void _listBindingManager_ItemChanged(object sender, ItemChangedEventArgs e)
		{
			_listUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
		}

		private void _listBindingManager_CurrentChanged(object sender, EventArgs e)
		{
			// The grid row with the same engagement key is activated, which keeps the grid's
			// active row in step with the binding position.
			if (_listBindingManager.Position >= 0)
			{
				var current = _listBindingManager.Current as DataRowView;
				if (current != null)
				{
					var key = current[EngagementEntity.EngagementKey];
					foreach (UltraGridRow row in _listUltraGrid.Rows)
					{
						if (key.Equals(row.Cells[EngagementEntity.EngagementKey].Value))
						{
							row.Activate();
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Anytime the list is changed (usually this will mean adding or deleting an engagement),
		/// we need to recheck the read only status of the engagement control.  If there are no
		/// engagements, it needs to be read only for button validation.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _listBindingManager_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Adding or deleting can take the list to or from zero rows, so the detail read-only
			// state is recomputed here.
			_engagementControl.ReadOnly = _readOnly || !(_listUltraGrid.Rows.Count > 0);
		}

		private void _addButton_Click(object sender, EventArgs e)
		{
			//Get the Client Key
			var clientCM = BindingContext[DataSource, "Client"];
			// Nothing is added when no client is current. The delete button state is still
			// refreshed.
			if (clientCM.Position >= 0)
			{
				var current = (DataRowView) clientCM.Current;
				var clientKey = (int) current["client_KEY"];
				_engagementControl.AddNewEngagement(clientKey, true);
			}

			_deleteButton.Enabled = !_readOnly && _listUltraGrid.Rows.Count > 1;
		}

		private void _deleteButton_Click(object sender, EventArgs e)
		{
			if (_listBindingManager.Position >= 0)
			{
				UltraGridRow row = null;
				var activeRow = _listUltraGrid.ActiveRow;
				if (activeRow != null)
				{
					// This picks the row to activate once the delete finishes. It takes the next
					// row, or the previous one when the active row is last. For example, with 3
					// rows and index 2 active, row 1 is chosen. With a single row nothing is
					// chosen.
					if (activeRow.Index >= _listUltraGrid.Rows.Count - 1)
					{
						if (activeRow.Index > 0)
						{
							row = _listUltraGrid.Rows[activeRow.Index - 1];
						}
					}
					else
					{
						row = _listUltraGrid.Rows[activeRow.Index + 1];
					}
				}

				// The neighbour row is chosen before the delete, because deleting changes the
				// grid's indexes.
				var current = _listBindingManager.Current as DataRowView;
				if (current == null)
				{
					return;
				}

				var result = DialogResult.No;
				var engagementKey = (int) current[EngagementEntity.EngagementKey];
				var engagementDescription = (string) current[EngagementEntity.Description];
				var ds = ServiceManager.CurrentDataService.GetUsage("Engagement", engagementKey);
				var usage = ds.Tables["Usage"];
				// An engagement referenced elsewhere is never deleted. The result stays No, so the
				// delete block below is skipped.
				if (usage != null && usage.Rows.Count > 0)
				{
					MessageBox.Show(FindForm(), string.Format(Formatter.CurrentCulture, SetupStrings.EngagementSetupControl_DeleteFailurePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, engagementDescription), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
				}
				else
				{
					result = DeletePrompt(FindForm(), engagementKey, engagementDescription, _dataSource);
				}

				if (result == DialogResult.Yes)
				{
					//Delete related schedule items before deleting the engagement
					foreach (var item in current.Row.GetChildRows("FK_Schedule_Item__Engagement"))
					{
						if (item.RowState != DataRowState.Deleted)
						{
							item.Delete();
						}
					}

					current.Row.Delete();

					// The last remaining engagement cannot be deleted, so the button needs more
					// than one row. This same rule is applied after every add, delete, bind and
					// read-only change.
					_deleteButton.Enabled = !_readOnly && _listUltraGrid.Rows.Count > 1;

					// Now activate the new _listUltraGrid.ActiveRow if it's not null.
					// This activate will cause the control to go grab the engagement control work
					if (row != null)
					{
						row.Activate();
					}
				}
			}
		}

		private void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			_splitterSettings.Save("SplitPosition", _splitter);
		}

		private void _engagementControl_OfficeControlValidating(object sender, CancelEventArgs e)
		{
			// Office validation is skipped while the detail panel is read-only, including when the
			// list is empty.
			if (_engagementControl.ReadOnly)
			{
				return;
			}
			ValidateEngagement(e);
		}
		#endregion

		#region Private Members

		private Container components;

		private CurrencyManager _listBindingManager;

		private bool _onLoadHasFired;

		private string _engagementMember = string.Empty;

		private CommonSplitterSettings _splitterSettings;

		private Panel _listPanel;
		private Splitter _splitter;
		private FlowLayoutPanel _listBottomPanel;
		private Panel _listBorderPanel;
		private Button _deleteButton;
		private Button _addButton;
		private NaturalOrderGrid _listUltraGrid;
		private bool _firstTime = true;

		private EngagementControl _engagementControl;
		private Panel _detailBorderPanel;
		private Panel _detailPanel;
		private bool _readOnly = false;

		private DataSet _dataSource;

		#region Designer Required Code

		/// <summary>
		///     Required method for Designer support -
		///     do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_listPanel = new Panel();
			_listBorderPanel = new Panel();
			_listUltraGrid = new NaturalOrderGrid();
			_listBottomPanel = new FlowLayoutPanel();
			_deleteButton = new Button();
			_addButton = new Button();
			_detailBorderPanel = new Panel();
			_detailPanel = new Panel();
			_engagementControl = new EngagementControl();
			_splitter = new Splitter();
			_listPanel.SuspendLayout();
			_listBorderPanel.SuspendLayout();
			((ISupportInitialize)_listUltraGrid).BeginInit();
			_listBottomPanel.SuspendLayout();
			_detailBorderPanel.SuspendLayout();
			_detailPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _listPanel
			// 
			_listPanel.Controls.Add(_listBorderPanel);
			_listPanel.Controls.Add(_listBottomPanel);
			_listPanel.Dock = DockStyle.Left;
			_listPanel.Location = new System.Drawing.Point(0, 0);
			_listPanel.Name = "_listPanel";
			_listPanel.Size = new System.Drawing.Size(100, 416);
			_listPanel.TabIndex = 0;
			// 
			// _listBorderPanel
			// 
			_listBorderPanel.Controls.Add(_listUltraGrid);
			_listBorderPanel.Dock = DockStyle.Fill;
			_listBorderPanel.Location = new System.Drawing.Point(0, 0);
			_listBorderPanel.Name = "_listBorderPanel";
			_listBorderPanel.Padding = new Padding(1);
			_listBorderPanel.Size = new System.Drawing.Size(100, 386);
			_listBorderPanel.TabIndex = 1;
			// 
			// _listUltraGrid
			// 
			_listUltraGrid.Cursor = Cursors.Default;
			_listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
			_listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
			_listUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			_listUltraGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
			_listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			_listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			_listUltraGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			_listUltraGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
			_listUltraGrid.DisplayLayout.Override.NullText = "";
			_listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			_listUltraGrid.DisplayLayout.Override.RowSizingArea = RowSizingArea.EntireRow;
			_listUltraGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
			_listUltraGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
			_listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
			_listUltraGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
			_listUltraGrid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
			_listUltraGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
			_listUltraGrid.Dock = DockStyle.Fill;
			_listUltraGrid.Location = new System.Drawing.Point(1, 1);
			_listUltraGrid.Name = "_listUltraGrid";
			_listUltraGrid.Size = new System.Drawing.Size(98, 384);
			_listUltraGrid.TabIndex = 1;
			_listUltraGrid.InitializeLayout += _listUltraGrid_InitializeLayout;
			_listUltraGrid.AfterRowActivate += _listUltraGrid_AfterRowActivate;
			// 
			// _listBottomPanel
			// 
			_listBottomPanel.Controls.Add(_addButton);
			_listBottomPanel.Controls.Add(_deleteButton);
			_listBottomPanel.Dock = DockStyle.Bottom;
			_listBottomPanel.Location = new System.Drawing.Point(0, 386);
			_listBottomPanel.Name = "_listBottomPanel";
			_listBottomPanel.Size = new System.Drawing.Size(100, 30);
			_listBottomPanel.TabIndex = 0;
			_listBottomPanel.WrapContents = false;
			// 
			// _deleteButton
			// 
			_deleteButton.AutoSize = true;
			_deleteButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_deleteButton.FlatStyle = FlatStyle.System;
			_deleteButton.Location = new System.Drawing.Point(52, 3);
			_deleteButton.MinimumSize = new System.Drawing.Size(51, 23);
			_deleteButton.Name = "_deleteButton";
			_deleteButton.Size = new System.Drawing.Size(51, 23);
			_deleteButton.TabIndex = 8;
			_deleteButton.Click += _deleteButton_Click;
			// 
			// _addButton
			// 
			_addButton.AutoSize = true;
			_addButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_addButton.FlatStyle = FlatStyle.System;
			_addButton.Location = new System.Drawing.Point(2, 3);
			_addButton.MinimumSize = new System.Drawing.Size(40, 23);
			_addButton.Name = "_addButton";
			_addButton.Size = new System.Drawing.Size(40, 23);
			_addButton.TabIndex = 7;
			_addButton.Click += _addButton_Click;
			// 
			// _detailBorderPanel
			// 
			_detailBorderPanel.Controls.Add(_detailPanel);
			_detailBorderPanel.Dock = DockStyle.Fill;
			_detailBorderPanel.Location = new System.Drawing.Point(104, 0);
			_detailBorderPanel.Name = "_detailBorderPanel";
			_detailBorderPanel.Padding = new Padding(1);
			_detailBorderPanel.Size = new System.Drawing.Size(432, 416);
			_detailBorderPanel.TabIndex = 1;
			// 
			// _detailPanel
			// 
			_detailPanel.Controls.Add(_engagementControl);
			_detailPanel.Dock = DockStyle.Fill;
			_detailPanel.Location = new System.Drawing.Point(1, 1);
			_detailPanel.Name = "_detailPanel";
			_detailPanel.Size = new System.Drawing.Size(430, 414);
			_detailPanel.TabIndex = 6;
			// 
			// _engagementControl
			// 
			_engagementControl.AutoScroll = true;
			_engagementControl.Dock = DockStyle.Fill;
			_engagementControl.IsTemplate = false;
			_engagementControl.Location = new System.Drawing.Point(0, 0);
			_engagementControl.Name = "_engagementControl";
			_engagementControl.Padding = new Padding(4);
			_engagementControl.ReadOnly = true;
			_engagementControl.Size = new System.Drawing.Size(430, 414);
			_engagementControl.TabIndex = 0;
			_engagementControl.OfficeControlValidating += _engagementControl_OfficeControlValidating;
			// 
			// _splitter
			// 
			_splitter.Location = new System.Drawing.Point(100, 0);
			_splitter.MinSize = 100;
			_splitter.Name = "_splitter";
			_splitter.Size = new System.Drawing.Size(4, 416);
			_splitter.TabIndex = 5;
			_splitter.TabStop = false;
			// 
			// EngagementSetupControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_detailBorderPanel);
			Controls.Add(_splitter);
			Controls.Add(_listPanel);
			Name = "EngagementSetupControl";
			Size = new System.Drawing.Size(536, 416);
			_listPanel.ResumeLayout(false);
			_listBorderPanel.ResumeLayout(false);
			((ISupportInitialize)_listUltraGrid).EndInit();
			_listBottomPanel.ResumeLayout(false);
			_listBottomPanel.PerformLayout();
			_detailBorderPanel.ResumeLayout(false);
			_detailPanel.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				if (_engagementControl != null)
				{
					_engagementControl.Dispose();
					// The field is cleared so that a second Dispose call does not dispose the
					// control again.
					_engagementControl = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
