/*
 * Wraps a ProjectSetupScreen in a modal dialog and provides static entry points that check
 * privileges, load a project by schedule item key, and show it for viewing, adding, editing or
 * deleting. OpenProject checks the mode with GetCanOpen and loads the project, its tasks and its
 * extensions into a ProjectSetupFacade. ShowProjectForm binds that facade, wires the save
 * handlers, runs the dialog and reads the result key from the facade's last project row. The
 * screen's Saving and Save events are raised again as the form's own events only while the form is
 * not read-only. Closing without OK on a dirty screen asks whether to save, discard or stay.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// The form holds no data of its own: keys, read-only state, the model and the open-after-close
	/// flag all live in the hosted screen, and the properties below only forward to it.
	/// </summary>
	[NoZenlelixHelp("Handled by screen")]
	public class ProjectSetupForm : JalsaLiaForm
	{
		#region Events
		/// <summary>
		/// Handlers receive the screen as sender and the screen's own CancelEventArgs, so any
		/// Cancel they set is seen by the screen.
		/// </summary>
		[Category("Action")]
		public event CancelEventHandler Save;
		[Category("Action")]
		public event CancelEventHandler Saving;
		[Category("Action")]
		public event CancelEventHandler TaskSave;
		[Category("Action")]
		public event CancelEventHandler TaskUndo;
		#endregion

		#region Declarations
		private IContainer components;
		/// <summary>
		/// The one child screen. It is created in InitializeComponent, lives as long as the form
		/// does, and is disposed in Dispose.
		/// </summary>
		private ProjectSetupScreen _projectSetupScreen;
		#endregion

		#region Constructor, dispose
		#region Initialize component
		/// <summary>
		/// Keys start out null. IsDirtyChanged is wired here, and the save and task events are
		/// wired by the constructor after this returns.
		/// </summary>
		private void InitializeComponent()
		{
			_projectSetupScreen = new ProjectSetupScreen();
			SuspendLayout();
			// 
			// _projectSetupScreen
			// 
			_projectSetupScreen.ClientKey = null;
			_projectSetupScreen.Dock = DockStyle.Fill;
			_projectSetupScreen.EngagementKey = null;
			_projectSetupScreen.Location = new System.Drawing.Point(0, 0);
			_projectSetupScreen.Name = "_projectSetupScreen";
			_projectSetupScreen.Padding = new System.Windows.Forms.Padding(3, 3, 1, 0);
			_projectSetupScreen.ProjectKey = null;
			_projectSetupScreen.Size = new System.Drawing.Size(768, 736);
			_projectSetupScreen.TabIndex = 0;
			_projectSetupScreen.IsDirtyChanged += ProjectSetupScreen_IsDirtyChanged;
			// 
			// ProjectSetupForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(768, 736);
			Controls.Add(_projectSetupScreen);
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(768, 624);
			Name = "ProjectSetupForm";
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

			Controls.SetChildIndex(_projectSetupScreen, 0);
			ResumeLayout(false);
		}
		#endregion Initialize component
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if disposing; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Detaches the form from the screen's Save and Saving events before the screen is
                // disposed.
                _projectSetupScreen.Save -= ProjectSetupScreenSave;
                _projectSetupScreen.Saving -= ProjectSetupScreenSaving;
                _projectSetupScreen.Dispose();
            }

            base.Dispose(disposing);
        }
		public ProjectSetupForm()
		{
			InitializeComponent();
			// The screen's Saving feeds the form's Saving event and its Save feeds the form's Save
			// event, each through the read-only check in OnSaveValidating and OnSaving.
			_projectSetupScreen.Saving += ProjectSetupScreenSaving;
			_projectSetupScreen.Save += ProjectSetupScreenSave;
			_projectSetupScreen.TaskSave += ProjectSetupScreen_TaskSave;
			_projectSetupScreen.TaskUndo += ProjectSetupScreen_TaskUndo;

		}

		#endregion

        /// <summary>
        /// ShowProjectForm sets this for an existing project and calls AddNewProject instead when
        /// there is no key.
        /// </summary>
        [Browsable(false)]
		public object ProjectKey
		{
			get
			{
				return _projectSetupScreen.ProjectKey;
			}
			set
			{
				_projectSetupScreen.ProjectKey = value;
			}
		}

		public object ClientKey
		{
			get
			{
				return _projectSetupScreen.ClientKey;
			}
			set
			{
				_projectSetupScreen.ClientKey = value;
			}
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return _projectSetupScreen.ReadOnly;
			}
			set
			{
				_projectSetupScreen.ReadOnly = value;
			}
		}

		public TelveTro.PracticeSchema.TableModules.Models.ProjectModel ProjectModel
		{
			get
			{
				return _projectSetupScreen.ProjectModel;
			}
		}

		/// <summary>
		/// A null argument is rejected before it reaches the screen. ShowProjectForm passes its
		/// ProjectSetupFacade in as this DataSet.
		/// </summary>
		public void BindData(System.Data.DataSet dataSource)
		{
			if (dataSource == null)
			{
				throw new ArgumentNullException("dataSource");
			}
			_projectSetupScreen.BindData(dataSource);
		}

		public object AddNewProject()
		{
			return _projectSetupScreen.AddNewProject();
		}

		/// <summary>
		/// The window title becomes the singular glossary term for projects. It is set after the
		/// base translation has run.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			// see Glossary Terms in Custom section
			this.Text = TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Project).Singular;
		}

		/// <summary>
		/// The result column passed is ScheduleItemKey, so this returns the schedule item key from
		/// the last project row, or null.
		/// </summary>
		public static int? OpenProject(IWin32Window owner,
		  TelveTro.Practice.Presentation.Setup.ScheduleItems.OpenScheduleItemArgs openScheduleItemArgs)
		{
			return ProjectSetupForm.OpenProject(owner, openScheduleItemArgs, TelveTro.PracticeSchema.ProjectEntity.ScheduleItemKey);
		}

		public static int? OpenProject(IWin32Window owner,
		  TelveTro.Practice.Presentation.Setup.ScheduleItems.OpenScheduleItemArgs openScheduleItemArgs,
		  string resultKeyMember)
		{
			var scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;
			var openMode = openScheduleItemArgs.DetermineOpenMode;

			// GetCanOpen throws if the key's presence does not fit the mode: Add needs a null key,
			// and every other mode needs a key.
			if (ProjectSetupForm.GetCanOpen(openMode, scheduleItemKey))
			{
				var projectKey = (int?)null;
				var projectSetupFacade = new TelveTro.Practice.Core.Facade.ProjectSetupFacade();
				projectSetupFacade.Initialize();
				var projectTable = projectSetupFacade.ProjectTable;

				// For any mode except Add, the project is looked up by schedule item key and only
				// the first matching row is used. Its tasks and extensions are loaded only when
				// that row has a project key.
				if (openMode != TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Add)
				{
					if (!scheduleItemKey.HasValue)
					{
						throw new ArgumentException("ScheduleItemKey can only be null for OpenMode.Add");
					}

					projectSetupFacade.LoadProjects(
					  TelveTro.PracticeSchema.Fields.ScheduleItemKey == scheduleItemKey.Value,
					  useTemporaryTable: false);

					if (projectTable.Rows.Count > 0)
					{
						var projectRow = projectTable.Rows[0];

						projectKey = projectRow[TelveTro.PracticeSchema.ProjectEntity.ProjectKey] as int?;
						if (projectKey.HasValue)
						{
							projectSetupFacade.LoadTasksForProject(projectKey.Value);
							projectSetupFacade.LoadExtensionsForProjects(new[] { projectKey.Value });
						}
					}
				}

				// The dialog opens for Add, or when a project was found. If a key was given but no
				// row matched, nothing is shown and null is returned without a message.
				if (!scheduleItemKey.HasValue ||
					projectKey.HasValue)
				{
					return ProjectSetupForm.ShowProjectForm(
					owner,
					openScheduleItemArgs,
					openMode,
					scheduleItemKey,
					projectSetupFacade,
					projectKey,
					resultKeyMember);
				}

			}
			else
			{
				// A missing privilege or an expired license shows a warning that names the project
				// term, and null is returned.
				var message = TelveTro.Common.StringFormatter.Format(
				  SetupStrings.ProjectSetupForm_InvalidSecurityErrorMessage,
				  new string[] { TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Project).Singular });

				MessageBox.Show(
					owner,
					message,
					TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			return (int?)null;
		}

		/// <summary>
		/// The value returned is read from the facade after the dialog closes, not from the form:
		/// it is the resultKeyMember column of the last project row.
		/// </summary>
		private static int? ShowProjectForm(IWin32Window owner, TelveTro.Practice.Presentation.Setup.ScheduleItems.OpenScheduleItemArgs openScheduleItemArgs,
		  TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode openMode,
		  int? scheduleItemKey,
		  TelveTro.Practice.Core.Facade.ProjectSetupFacade projectSetupFacade,
		  int? projectKey,
		  string resultKeyMember)
		{
			DialogResult dialogResult;
			int? result;
			ProjectSetupForm form = new ProjectSetupForm();
            // The using block disposes the form on every return path, including the early returns
            // below.
            using (form)
			{
				form.HideSchedulingButton = openScheduleItemArgs.HideScheduleButton;
				//
				// bind data
				//
				form.BindData(projectSetupFacade);
				if (projectKey.HasValue)
				{
					form.ProjectKey = projectKey;
				}
				else
				{
					// For a new project the screen first creates the entry, then AddOnTheFlyData,
					// when present, fills the ProjectModel with data supplied by the caller.
					form.AddNewProject();
					// if a new entry was being added and some data was passed in, populate the data using the CallBack function registered 
					if (openScheduleItemArgs.AddOnTheFlyData != null)
					{
						openScheduleItemArgs.AddOnTheFlyData.GetData(form.ProjectModel);
					}
				}
				form.StartPosition = FormStartPosition.CenterParent;
				//
				// set up form
				//
				form.Saving += delegate(object sender, CancelEventArgs e)
				{
					e.Cancel = !TelveTro.Practice.Presentation.Setup.ManageProjects.ProjectTargetDatesDialogs.CheckForConflictingTargetDates(form, form.ProjectModel);
				};
				// The sender is the screen, passed through OnSaving, so the facade is reached
				// through its DataSource. A failed facade save sets Cancel.
				form.Save += delegate(object sender, CancelEventArgs e)
				{
					ProjectSetupScreen projectSetupScreen = sender as ProjectSetupScreen;
					if (projectSetupScreen != null)
					{
						TelveTro.Practice.Core.Facade.ProjectSetupFacade projectSetupFacade2 = projectSetupScreen.DataSource as TelveTro.Practice.Core.Facade.ProjectSetupFacade;
						if (projectSetupFacade2 != null)
						{
							e.Cancel = !projectSetupFacade2.Save();
						}
					}
				};
				// This must be false, or OnSaving and OnSaveValidating would skip raising Save and
				// Saving.
				form.ReadOnly = false;
				if (openMode == TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Delete)
				{
					// In Delete mode the confirmation appears once the dialog first activates, and
					// the answer sets DialogResult, which closes the dialog.
					form.Activated += form.form_ActivatedForDelete;
				}
				dialogResult = form.ShowDialog(owner);
				// Cancel covers a declined delete as well as a close without saving, and neither
				// returns a key.
				if (dialogResult == DialogResult.Cancel)
				{
					result = null;
					return result;
				}

				// The last row is read: with three rows in ProjectTable, row index 2 supplies the
				// key.
				int? newProjectKey = null;
				if (projectSetupFacade.ProjectTable.Rows.Count > 0)
				{
					var row = projectSetupFacade.ProjectTable.Rows[projectSetupFacade.ProjectTable.Rows.Count - 1];
					newProjectKey = row[resultKeyMember] as int?;

					// A new project takes its schedule item key from that row, which the
					// OpenAfterClose check below needs.
					scheduleItemKey = scheduleItemKey.HasValue ? scheduleItemKey :
					  row[TelveTro.PracticeSchema.ProjectEntity.ScheduleItemKey] as int?;

					// If the recurrence prompt answers false, the delete stops before the row is
					// touched. Otherwise the row is deleted and saved, and a failed save shows the
					// first error, translated through the glossary, and returns null.
					if (openMode == TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Delete)
					{
						if (newProjectKey.HasValue &&
							!ProjectOnTheFlyControl.PromptTurnoffProjectRecurrenceOnDeleteItem(
								 TelveTro.PracticeSchema.ServiceManager.CurrentDataService, owner, newProjectKey.Value, row.Table.DataSet))
						{
							result = null;
							return result;
						}

						row.Delete();
						if (!projectSetupFacade.Save())
						{
							var message = TelveTro.Common.DataSetTools.GetFirstError(projectSetupFacade);
							message = TelveTro.Common.Glossary.GlossaryTerms.Instance.Translate(message);
							MessageBox.Show(
								owner,
								message,
								TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture),
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
							result = null;
							return result;
						}
					}
				}
				// Opens the same item again in Edit mode in a new dialog. The nested call's result
				// is discarded, and this dialog's key is returned.
				if (form.OpenAfterClose && scheduleItemKey.HasValue)
				{
					var newOpenScheduleItemArgs = openScheduleItemArgs.Clone();
					newOpenScheduleItemArgs.ScheduleItemKey = scheduleItemKey;
					newOpenScheduleItemArgs.OpenMode = TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Edit;

					ProjectSetupForm.OpenProject(owner, newOpenScheduleItemArgs, resultKeyMember);
				}
				result = newProjectKey;


			}
			return result;


		}

		/// <summary>
		/// ShowProjectForm reads this after ShowDialog returns, while the form is still inside its
		/// using block.
		/// </summary>
		public bool OpenAfterClose
		{
			get { return _projectSetupScreen.OpenAfterClose; }
		}

		[DefaultValue(false)]
		public bool HideSchedulingButton
		{
			get { return _projectSetupScreen.HideSchedulingButton; }
			set { _projectSetupScreen.HideSchedulingButton = value; }
		}


		/// <summary>
		/// The size is saved on every close attempt, even one that ends up cancelled. The base runs
		/// first so Closing handlers can cancel; only a close that is still going ahead and is not
		/// OK is checked for unsaved changes.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			new TelveTro.Common.Controls.PracticeFormSettings().Save("Size", this);

			base.OnClosing(e);

			if (!e.Cancel && this.DialogResult != DialogResult.OK)
			{
				if (this.IsDirty)
				{
					// see Glossary Terms in Custom section
					string glossaryTerm = TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Project).Singular;

					DialogResult messageBoxResult = MessageBox.Show(
					  this,
					  TelveTro.Common.StringFormatter.Format(SetupStrings.ProjectSetupForm_DoYouWantToSaveChangesPrompt, new string[] { glossaryTerm }),
					  TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture),
					  MessageBoxButtons.YesNoCancel,
					  MessageBoxIcon.Question);

					switch (messageBoxResult)
					{
						case DialogResult.Yes:
							// Yes closes with OK only if validation and the screen's save both
							// succeed; otherwise the form stays open.
							if (this.Validate() && _projectSetupScreen.SaveChanges())
							{
								this.DialogResult = DialogResult.OK;
							}
							else
							{
								e.Cancel = true;
							}
							break;
						case DialogResult.No:
							_projectSetupScreen.Undo();
							this.DialogResult = DialogResult.Cancel;
							break;
						// Cancel, or any other answer, keeps the form open.
						default:
							e.Cancel = true;
							break;
					}

				}
				else
				{
					// When nothing is dirty, any changes are still undone and the result is forced
					// to Cancel.
					_projectSetupScreen.Undo();
					this.DialogResult = DialogResult.Cancel;
				}
			}
		}

		/// <summary>
		/// Restores the saved form settings after the base load, then clears any DialogResult and
		/// the dirty flag, so setup done before showing neither closes the form nor counts as an
		/// edit.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			new TelveTro.Common.Controls.PracticeFormSettings().Restore(this);
			//
			// remove return value
			//
			this.DialogResult = DialogResult.None;
			//
			// clear changes to form after draw
			//
			this.IsDirty = false;
		}
		/// <summary>
		/// Raises the form's Save with the screen as sender. It is skipped when read-only or when
		/// nothing is subscribed, which leaves e.Cancel as the screen set it.
		/// </summary>
		private void OnSaving(object originalSender, CancelEventArgs e)
		{
			if (!ReadOnly & !(Save is null))
			{
				Save(originalSender, e);
			}
		}

		private void OnSaveValidating(object originalSender, CancelEventArgs e)
		{
			if (!ReadOnly & !(Saving is null))
			{
				Saving(originalSender, e);
			}
		}

		/// <summary>
		/// Add needs an unexpired project-management license and the add role. Delete needs the
		/// same license, the delete role and the per-office check. View and Edit use only the
		/// per-office check with the View privileges, and any other mode gives false. The key check
		/// runs after these, so a mismatched key throws whatever the privileges allow.
		/// </summary>
		private static bool GetCanOpen(TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode openMode, int? scheduleItemKey)
		{
			var dataService = TelveTro.PracticeSchema.ServiceManager.CurrentDataService;
			var privileges = dataService.Authorization.Privileges;
			var isLicenseExpired = dataService.License.IsProjectManagementExpired;

			var result = false;
			var requiresScheduleItemKey = true;
			switch (openMode)
			{
				case TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.View:
					result = TelveTro.PracticeSchema.TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(
						dataService,
						scheduleItemKey,
						TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View_MOSS,
						TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View_MOSO);

					break;
				case TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Add:
					result = !isLicenseExpired &&
						privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_Add);
					requiresScheduleItemKey = false;
					break;
				case TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Edit:
					result = TelveTro.PracticeSchema.TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(
						dataService,
						scheduleItemKey,
						TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View_MOSS,
						TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View_MOSO);
					break;
				case TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm.OpenMode.Delete:
					result = !isLicenseExpired &&
						privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_Delete) &&
						TelveTro.PracticeSchema.TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(
							dataService,
							scheduleItemKey,
							TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View_MOSS,
							TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View_MOSO);
					break;
			}

			if (requiresScheduleItemKey)
			{
				if (!scheduleItemKey.HasValue)
				{
					throw new ArgumentException("scheduleItemKey is required for the given openMode.");
				}
			}
			else if (scheduleItemKey.HasValue)
			{
				throw new ArgumentException("scheduleItemKey must be null for the given openMode.");
			}
			return result;
		}
		/// <summary>
		/// Copies the screen's dirty flag onto the form, where OnClosing reads it.
		/// </summary>
		private void ProjectSetupScreen_IsDirtyChanged(object sender, EventArgs e)
		{
			this.IsDirty = _projectSetupScreen.IsDirty;
		}

		private void ProjectSetupScreenSave(object sender, CancelEventArgs e)
		{
			OnSaving(sender, e);
		}

		private void ProjectSetupScreenSaving(object sender, CancelEventArgs e)
		{
			OnSaveValidating(sender, e);
		}

		/// <summary>
		/// Copying the delegate to a local keeps the null check and the call on the same handler
		/// list.
		/// </summary>
		private void ProjectSetupScreen_TaskSave(object sender, CancelEventArgs e)
		{
			var handler = TaskSave;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		private void ProjectSetupScreen_TaskUndo(object sender, CancelEventArgs e)
		{
			var handler = TaskUndo;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// Unsubscribing first means the prompt runs only on the first activation, even when
		/// closing the message box activates the form again.
		/// </summary>
		private void form_ActivatedForDelete(object sender, EventArgs e)
		{
			var glossaryTerms = TelveTro.Common.Glossary.GlossaryTerms.Instance;

			// Get around using Timer or Application.DoEvents()
			this.Activated -= form_ActivatedForDelete;
			string message = TelveTro.Common.StringFormatter.Format(SetupStrings.ProjectSetupForm_ConfirmDeletePrompt, new string[] { glossaryTerms.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Project).Singular });
			DialogResult messageBoxResult = MessageBox.Show(this, message,
				TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture), MessageBoxButtons.YesNo);

			// Yes sets OK, which ShowProjectForm treats as confirmation to delete. No sets Cancel,
			// which makes it return null.
			if (messageBoxResult == DialogResult.Yes)
			{
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// The query limits tasks to the given schedule item, joins them to projects on ProjectKey
		/// and keeps only the project's ScheduleItemKey. So projectKey holds a schedule item key
		/// and is passed on as one. No match returns null without showing anything.
		/// </summary>
		public static int? OpenTasksProject(IWin32Window owner, int taskScheduleItemKey)
		{
			var projectKey = TelveTro.PracticeSchema.ServiceManager.CurrentDataService.QueryScalar(
				TelveTro.PracticeSchema.Entities.Task
					.Restrict(TelveTro.PracticeSchema.Fields.ScheduleItemKey == taskScheduleItemKey)
					.DropAllBut(TelveTro.PracticeSchema.Fields.ProjectKey)
					.Join(
						TelveTro.PracticeSchema.Entities.Project.DropAllBut(TelveTro.PracticeSchema.Fields.ScheduleItemKey, TelveTro.PracticeSchema.Fields.ProjectKey),
						TelveTro.PracticeSchema.Fields.ProjectKey)
					.DropAllBut(TelveTro.PracticeSchema.Fields.ScheduleItemKey)) as int?;

			if (projectKey.HasValue)
			{
				var args = new TelveTro.Practice.Presentation.Setup.ScheduleItems.OpenScheduleItemArgs
				{
					ScheduleItemKey = projectKey.Value,
				};

				return ProjectSetupForm.OpenProject(owner, args);
			}

			return (int?)null;
		}
	}
}
