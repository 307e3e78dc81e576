/*
 * Event handlers for a project template setup screen. They build the extension and task grids'
 * right-click menus from whatever is under the cursor, and shape the task grid's columns and
 * per-row derived cells. They also keep the budgeted amount editor and the calculate-amount
 * checkbox consistent, link entities, edit the recurrence series on a copy, and run the import
 * dialog. Task buttons, double-click and menu items all route into the shared AddTask, EditTask
 * and DeleteTask. Whether _enterButton is enabled decides editing against view-only in the task
 * menu, the entity link and the recurrence dialog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ProjectTemplateImport;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
	{
		/// <summary>
		/// Rebuilds the menu on every popup from the cell or row under the cursor. Delete is
		/// offered only for editable rows of the "Project_Template_Extension" band. Because each
		/// item is inserted at index 0, the final order is the editor's items, then the separator,
		/// then Delete. For example, editor items A and B give A, B, separator, Delete.
		/// </summary>
		private void ProjectTemplateExtensionContextMenu_Popup(object sender, EventArgs e)
		{
			// Clearing first drops items from the previous popup, so the menu ends up empty when
			// the cursor is not over an editable extension row.
			_projectTemplateExtensionContextMenu.MenuItems.Clear();
			if (_projectTemplateExtensionGrid.DataSource != null)
			{
				// Cursor.Position is in screen coordinates, so it is converted to grid client
				// coordinates before hit-testing the layout.
				var uiElement = _projectTemplateExtensionGrid.DisplayLayout.UIElement.ElementFromPoint(_projectTemplateExtensionGrid.PointToClient(new Point(Cursor.Position.X, Cursor.Position.Y)));
				if (uiElement != null)
				{
					if (uiElement.GetContext(typeof(UltraGridCell)) is UltraGridCell ultraGridCell)
					{
						// Activating the cell makes its row the ActiveRow that
						// DeleteMenuItem_Click later deletes.
						ultraGridCell.Activate();
						_projectTemplateExtensionGrid.PerformAction(UltraGridAction.EnterEditMode);

						// ReSharper disable once PossibleNullReferenceException
						if (ultraGridCell.Row.Band.Key == "Project_Template_Extension")
						{
							if (ultraGridCell.Row.Activation != Activation.NoEdit)
							{
								_projectTemplateExtensionContextMenu.MenuItems.Add(0, _deleteMenuItem);
								if (ultraGridCell.EditorComponentResolved is IContextMenu cm)
								{
									cm.PrepareContextMenu(ultraGridCell);
									var menu = cm.ContextMenu;
									if (menu.MenuItems.Count > 0)
									{
										_projectTemplateExtensionContextMenu.MenuItems.Add(0, _separatorMenuItem);
										for (var item = 0; item < menu.MenuItems.Count; item++)
										{
											// Cloning puts copies into this menu and leaves the
											// editor's own menu items untouched.
											_projectTemplateExtensionContextMenu.MenuItems.Add(item, menu.MenuItems[item].CloneMenu());
										}
									}
								}
							}
						}
					}
					else if (uiElement.GetContext(typeof(UltraGridRow)) is UltraGridRow tempUltraGridRow)
					{
						// A hit on the row but outside any cell, such as the row selector, still
						// activates that row, but only Delete is offered.
						tempUltraGridRow.Activate();
						if (tempUltraGridRow.Band.Key == "Project_Template_Extension")
						{
							if (tempUltraGridRow.Activation != Activation.NoEdit)
							{
								_projectTemplateExtensionContextMenu.MenuItems.Add(0, _deleteMenuItem);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes the active row, or its parent when the active row is a child-band row, so the
		/// whole parent record goes. The true argument asks the grid to show its delete prompt.
		/// </summary>
		private void DeleteMenuItem_Click(object sender, EventArgs e)
		{
			var row = _projectTemplateExtensionGrid.ActiveRow;
			if (row != null)
			{
				if (row.HasParent())
				{
					row.ParentRow.Delete(true);
				}
				else
				{
					row.Delete(true);
				}
			}
		}

		private void TaskTemplateGrid_AfterRowActivate(object sender, EventArgs e)
		{
			if (_taskTemplateGrid.ActiveRow != null)
			{
				// Selecting the newly activated row keeps selection and activation in step before
				// the task buttons are re-evaluated.
				_taskTemplateGrid.ActiveRow.Selected = true;
				UpdateTaskButtons();
			}
		}

		private void TaskTemplateGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			_taskTemplateGrid.GridSettings = null;
			var band = e.Layout.Bands[0];
			var gt = GlossaryTerms.Instance;
			// These two unbound columns are filled per row in TaskTemplateGrid_InitializeRow. The
			// Contains checks stop a repeated layout pass from adding them a second time.
			if (!band.Columns.Contains(StaffDescriptionTranslated))
			{
				band.Columns.Add(StaffDescriptionTranslated);
			}
			if (!band.Columns.Contains(InWorkQueue))
			{
				var column = band.Columns.Add(InWorkQueue);
				column.DataType = typeof(bool);
			}
			// Only the keys matched below stay visible; every other column, including any new data
			// column, falls to the final else and is hidden.
			using (var columnsEnumerator = band.Columns.GetEnumerator())
			{
				while (columnsEnumerator.MoveNext())
				{
					var column = columnsEnumerator.Current;
					if (column.Key == "completion_order")
					{
						column.Header.VisiblePosition = 0;
						column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_OrderColumn;
						column.CellAppearance.TextHAlign = HAlign.Center;
						column.SortIndicator = SortIndicator.Ascending;
						column.Width = 50;
					}
					else if (column.Key == "description")
					{
						column.Header.VisiblePosition = 1;
						column.Header.Caption = SetupStrings.ManageTasksView_TaskDescriptionColumnHeader;
						column.Width = 74;
					}
					else if (column.Key == "activity__description")
					{
						column.Header.VisiblePosition = 2;
						column.Header.Caption = gt.GetGlossaryTerm(CustomTerm.Activity).Singular;
						column.Width = 74;
					}
					else if (column.Key == StaffDescriptionTranslated)
					{
						column.Header.VisiblePosition = 2;
						column.Header.Caption = gt.GetGlossaryTerm(CustomTerm.Staff).Singular;
						column.Width = 74;
					}
					else if (column.Key == InWorkQueue)
					{
						column.Header.VisiblePosition = 3;
						column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_InWorkQueueColumn;
						column.Width = 90;
					}
					else if (column.Key == TaskTemplateEntity.StaffQualificationsFilterKey)
					{
						column.Header.VisiblePosition = 4;
						// The caption is a format string filled with the singular glossary term
						// for staff qualification.
						column.Header.Caption = StringFormatter.Format(Strings.ProjectTemplateSetupControl_TaskTemplateGrid_StaffQualificationsColumn, new[] { gt.GetGlossaryTerm(CustomTerm.StaffQualification).Singular });
						column.EditorComponent = _staffQualificationDescriptionEditor;
						column.Width = 105;
					}
					else if (column.Key == "target_complete_month")
					{
						column.Header.VisiblePosition = 5;
						column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedMonthColumn;
						column.CellAppearance.TextHAlign = HAlign.Center;
						column.Width = 74;
					}
					else if (column.Key == "target_complete_day")
					{
						column.Header.VisiblePosition = 6;
						column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedDayColumn;
						column.CellAppearance.TextHAlign = HAlign.Center;
						column.Width = 74;
					}
					else if (column.Key == "tracking_description_KEY")
					{
						column.Header.VisiblePosition = 7;
						column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_TrackingDescriptionColumn;
						column.EditorComponent = _trackingDescriptionIdEditor;
						column.Width = 74;
					}
					else
					{
						column.Hidden = true;
					}
				}
			}

			// Apply checkbox icon instead of true/false to boolean columns
			GridEffects.ApplyBooleanCheckImageColumnEffect(band);

			// Set grid settings after the customization or it will be lost
			_taskTemplateGrid.GridSettings = new CommonGridSettings(Parent.Name);
		}

		/// <summary>
		/// Fills the two unbound cells for each row as it is initialized. The staff description is
		/// passed through the glossary translation. InWorkQueue is true only when
		/// staff_assignment_method_KEY holds the int 2.
		/// </summary>
		private void TaskTemplateGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			const int workQueueAssignmentMethod = 2;
			var taskGlossaryTerm = GlossaryTerms.Instance;
			// A DBNull cell value becomes an empty string through ToString before translation.
			var staffDescription = e.Row.Cells["staff__description"].Value.ToString();
			e.Row.Cells[StaffDescriptionTranslated].Value = taskGlossaryTerm.Translate(staffDescription);

			// int.Equals(object) needs a boxed int of the same value. A cell holding int 2 gives
			// true, while 1, DBNull or a boxed long 2 all give false.
			e.Row.Cells[InWorkQueue].Value = workQueueAssignmentMethod.Equals(e.Row.Cells["staff_assignment_method_KEY"].Value);
		}

		private void EditTaskButton_Click(object sender, EventArgs e)
		{
			EditTask();
		}

		private void AddTaskButton_Click(object sender, EventArgs e)
		{
			AddTask();
		}

		private void DeleteTaskButton_Click(object sender, EventArgs e)
		{
			DeleteTask();
		}

		/// <summary>
		/// Budget controls are refreshed on return to the main tab, except while a new template is
		/// being added.
		/// </summary>
		private void ProjectTemplateTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_projectTemplateTabControl.SelectedTab != null)
			{
				if (_projectTemplateTabControl.SelectedTab == _mainTabPage && !InAdd)
				{
					UpdateBudgetedControls();
				}
			}
		}

		private void TaskTemplateGrid_DoubleClick(object sender, EventArgs e)
		{
			var inUltraGridUIElement = _taskTemplateGrid.MainUIElement;
			var inUIElement = inUltraGridUIElement.ElementFromPoint(_taskTemplateGrid.PointToClient(Cursor.Position));
			if (inUIElement != null)
			{
				// Only a double-click on a row starts editing; headers or empty grid space do
				// nothing. Going through the button's PerformClick reuses the same path as
				// clicking Edit.
				if (inUIElement.GetContext(typeof(UltraGridRow)) is UltraGridRow taskTemplateUltraGridRow)
				{
					_editTaskButton.PerformClick();
				}
			}
		}

		/// <summary>
		/// While adding, the short description is copied into the long description only if the long
		/// one is still empty, so text the user already typed there is kept.
		/// </summary>
		private void DescriptionUltraTextEditor_Validated(object sender, EventArgs e)
		{
			if (AddingItem)
			{
				var variableIndex = _longDescriptionVariableTextEditorControl.Value as string;
				if (string.IsNullOrEmpty(variableIndex))
				{
					_longDescriptionVariableTextEditorControl.Value = _descriptionUltraTextEditor.Value;
				}
			}
		}

		/// <summary>
		/// Rebuilds the task menu on each popup. "Add Task" needs only _enterButton enabled, so it
		/// appears even over empty grid space. "Edit" needs a row under the cursor, and "Delete"
		/// needs both a row and _enterButton enabled.
		/// </summary>
		private void TaskContextMenu_Popup(object sender, EventArgs e)
		{
			_taskContextMenu.MenuItems.Clear();

			var mousePointLocation = Cursor.Position;

			if (!_taskTemplateGrid.ContextMenu.SourceControl.ClientRectangle.Contains(
				_taskTemplateGrid.PointToClient(mousePointLocation)))
			{
				// if we're not in the grid return
				return;
			}

			if (_taskTemplateGrid.DataSource != null)
			{
				var uiElement = _taskTemplateGrid.DisplayLayout.UIElement.ElementFromPoint(
					_taskTemplateGrid.PointToClient(mousePointLocation));
				if (uiElement != null)
				{
					// GetContext returns null when no row is under the cursor. ActiveRow is then
					// set to null, leaving no row active before the menu is built.
					var gridRow = (UltraGridRow)uiElement.GetContext(typeof(UltraGridRow));

					// Clear any selected rows in the grid
					_taskTemplateGrid.Selected.Rows.Clear();

					// Set the right click as the active item
					_taskTemplateGrid.ActiveRow = gridRow;

					if (_enterButton.Enabled)
					{
						// Add "Add Task" menu item
						_taskContextMenu.MenuItems.Add(_menuItemAddTask);
					}

					if (gridRow != null)
					{
						// Add selected task
						gridRow.Selected = true;

						// Add "Edit" menu item
						_taskContextMenu.MenuItems.Add(_menuItemEditTask);

						if (_enterButton.Enabled)
						{
							// Add "Delete" menu item
							_taskContextMenu.MenuItems.Add(_menuItemDeleteTask);
						}
					}
				}
			}
		}

		private void MenuItemAddTask_Click(object sender, EventArgs e)
		{
			AddTask();
		}

		private void MenuItemEditTask_Click(object sender, EventArgs e)
		{
			EditTask();
		}

		private void MenuItemDeleteTask_Click(object sender, EventArgs e)
		{
			DeleteTask();
		}

		/// <summary>
		/// Shows the linked text box's own error, then writes the current selection into the
		/// Project_Template_Entity link table for the current template's key.
		/// </summary>
		private void EntitiesLinkedTextBox_Validated(object sender, EventArgs e)
		{
			var error = _entitiesLinkedTextBox.GetError();
			_projectTemplateErrorProvider.SetError(_entitiesLinkedTextBox, error);
			// Only a non-empty error marks the control dirty; an empty error leaves the dirty flag
			// unchanged.
			if (error.Length > 0)
			{
				SetDirty(true);
			}
			var pt = CurrentProjectDataRowView;

			if (pt != null)
			{
				var projectTemplateKey = pt[ProjectTemplateEntity.ProjectTemplateKey];

				DoubleSelectionSetupForm.UpdateSelected(ProjectTemplateEntityEntity.ProjectTemplateKey, projectTemplateKey, EntityEntity.EntityKey, ProjectTemplateEntityEntity.EntityKey, _entitiesLinkedTextBox.GetSelected(), _projectTemplateSetupFacade.Tables["Project_Template_Entity"]);
			}
		}

		private void EntitiesLinkedTextBox_SelectionChanged(object sender, EventArgs e)
		{
			_projectTemplateErrorProvider.SetError(_entitiesLinkedTextBox, string.Empty);
		}

		private void EntitiesLinkedTextBox_LinkDoubleClicked(object sender, LinkedTextBox.LinkDoubleClickedEventArgs args)
		{
			// ReSharper disable once UseNullPropagation
			if (args.Item is DataRowView obj)
			{
				// The double-clicked linked entity opens in the client entity setup screen. It is
				// editable when _enterButton is enabled and view-only otherwise.
				var entityKey = obj[EntityEntity.EntityKey];
				var starter = new OnTheFlyStarter(typeof(ClientEntitySetupScreen));
				starter.OnTheFlyControlCreated += OnTheFlyStarter_OnTheFlyControlCreated;

				if (_enterButton.Enabled)
				{
					starter.EditOnTheFly(this, EntityEntity.EntityKey, entityKey);
				}
				else
				{
					starter.ViewOnTheFly(this, EntityEntity.EntityKey, entityKey);
				}
			}
		}

		/// <summary>
		/// Static handler that gives a created GroupingSetupControl the EntityEntity instance as
		/// its business entity; other control types are left alone.
		/// </summary>
		private static void OnTheFlyStarter_OnTheFlyControlCreated(object sender,
			OnTheFlyControlCreatedEventArgs args)
		{
			if (args.OnTheFlyControl is GroupingSetupControl gsc)
			{
				gsc.BusinessEntity = EntityEntity.Instance;
			}
		}

		private void ProjectTemplatesImportLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (var import = new ProjectTemplateImportForm())
			{
				import.StartPosition = FormStartPosition.CenterParent;
				import.ShowDialog(FindForm());
				// Data is reloaded after the modal import closes, whatever the dialog result.
				RefreshData();
			}
		}

		private void _calculateAmountUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
		{
			if (_calculateAmountUltraCheckEditor.Checked)
			{
				// BeginInvoke posts the reset to the message queue, so the amount becomes 0 only
				// after this CheckedChanged handler has returned.
				BeginInvoke(new MethodInvoker(() => { _budgetedAmountCurrencyEditor.Value = 0.0M; }));
			}
		}

		private void _budgetedAmountCurrencyEditor_Validating(object sender, CancelEventArgs e)
		{
			// A cleared amount switches back to calculated mode and stores 0, so the editor never
			// keeps a null value.
			if (_budgetedAmountCurrencyEditor.Value == null)
			{
				_calculateAmountUltraCheckEditor.Checked = true;
				_budgetedAmountCurrencyEditor.Value = 0.0M;
			}
		}

		/// <summary>
		/// Reads the stored BudgetedAmount from the bound row, not the editor. A positive value
		/// such as 150.00 unchecks calculate-amount, while 0 leaves the checkbox as it is.
		/// </summary>
		private void _budgetedAmountCurrencyEditor_Validated(object sender, EventArgs e)
		{
			var pt = CurrentProjectDataRowView;
			if (pt != null && !_budgetedAmountCurrencyEditor.ReadOnly)
			{
				var budgetedAmount = ((decimal)pt[ProjectTemplateEntity.BudgetedAmount]);
				if (budgetedAmount > 0.0M)
				{
					_calculateAmountUltraCheckEditor.Checked = false;
				}
			}
		}

		private void _budgetedAmountCurrencyEditor_DeleteOverrideSelected(object sender, EventArgs e)
		{
			// Choosing the editor's delete-override option returns the template to calculated
			// mode.
			_calculateAmountUltraCheckEditor.Checked = true;
		}

		private void RecurrenceButton_Click(object sender, EventArgs e)
		{
			var pt = CurrentProjectDataRowView;
			if (pt != null)
			{
				// The series row is reached as the template row's parent through the named
				// relation. Without a series row, the button does nothing.
				var scheduleItemSeriesRow = pt.Row.GetParentRow("FK_Project_Template__Schedule_Item_Series");
				if (scheduleItemSeriesRow != null)
				{
					// The series row is merged into an empty dataset and the variable is rebound
					// to the copy. The dialog therefore edits the copy, and the facade changes
					// only when Save merges it back.
					var dataSet = ScheduleItemSeriesEntity.Instance.GetEmpty();
					dataSet.Merge(new[] { scheduleItemSeriesRow });
					scheduleItemSeriesRow = dataSet.Tables[0].Rows[0];
					var today = DateTime.Today;
					var viewModel = new ScheduleItemSeriesViewModel(!_enterButton.Enabled, today, today, 0, scheduleItemSeriesRow);
					using (var scheduleDialog = new RecurrenceProjectTemplateSetupForm())
					{
						scheduleDialog.SetDataBinding(viewModel);
						var parentForm = FindForm();
						if (_enterButton.Enabled)
						{
							// The Save handler is attached only when editing is allowed; otherwise
							// the dialog gets a read-only view model and has no save path.
							scheduleDialog.Save += (sender2, e2) =>
							{
								var startDateMethod = scheduleItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.StartTargetDateMethodKey);
								var endDateMethod = scheduleItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.CompleteTargetDateMethodKey);
								// Different start and completion target-date methods need the
								// user's confirmation; declining cancels the save.
								if (startDateMethod != endDateMethod)
								{
									e2.Cancel = !ProjectTargetDatesDialogs.ShowConflictingProjectTemplateSeriesDateMethodsWarningDialog(parentForm);
								}
								if (!e2.Cancel)
								{
									// Clearing old errors first makes GetFirstRowError report only
									// what this validation pass finds.
									dataSet.ClearErrors();
									var scheduleItemSeriesTable = new ScheduleItemSeries(dataSet, _dataService);
									if (!scheduleItemSeriesTable.DataValidation())
									{
										var errorMessage = dataSet.GetFirstRowError();
										if (!string.IsNullOrEmpty(errorMessage))
										{
											MessageBox.Show(parentForm, GlossaryTerms.Instance.Translate(errorMessage), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
										}
										e2.Cancel = true;
									}
									else
									{
										_projectTemplateSetupFacade.Merge(dataSet);
									}
								}
							};
						}
						scheduleDialog.ShowDialog(parentForm);
						// The rule text is refreshed after the dialog closes, whether or not
						// anything was saved.
						UpdateRuleText();
					}
				}
			}
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the control's own Size.
		/// </summary>
		Size ISetupScreenControl.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		private bool IsBudgetedAmountEntered()
		{
			// An amount counts as entered exactly when calculated mode is off.
			return !_calculateAmountUltraCheckEditor.Checked;
		}
	}
}
