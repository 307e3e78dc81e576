/*
 * A Windows Forms user control that lists budget-remaining entries in an Infragistics grid bound
 * through a BindingSource, and passes grid activity to its host as events. The host assigns
 * DataModels and ReadOnly. On Load the control raises LoadView and then attaches its
 * comment-editing handlers. InitializeLayout styles the grid and fixes which columns can be
 * edited, and InitializeRow decides for each row whether it can be edited. Comments are edited in
 * an EditCommentForm, which opens from the cell button or opens by itself when typed text no
 * longer fits the cell. A change to RunningBalance calls RefreshGrid, which re-runs InitializeRow
 * on every row.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.CalcEngine;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using HAlign = Infragistics.Win.HAlign;
using HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction;
using RowEventArgs = Infragistics.Win.UltraWinGrid.RowEventArgs;
using ButtonDisplayStyle = Infragistics.Win.UltraWinToolbars.ButtonDisplayStyle;
using CommonButton = TelveTro.Common.Controls.VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
	/// <summary>
	/// A user control for use in the ScheduleItemBudgetRemainingForm.
	/// </summary>
	public partial class BudgetRemainingEntryView : UserControl, ITranslator
	{
		#region Constants

		#endregion

		#region Fields

		#endregion

		#region Constructors

		public BudgetRemainingEntryView()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The getter casts the binding source's DataSource, and the designer sets that DataSource
		/// to the model type rather than a list, so reading this before a ModelList has been
		/// assigned fails the cast.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ModelList<ScheduleItemBudgetRemainingEntryModel> DataModels
		{
			get { return (ModelList<ScheduleItemBudgetRemainingEntryModel>) _bindingSource.DataSource; }
			set { _bindingSource.DataSource = value; }
		}

		/// <summary>
		/// Read when the layout is initialized, when each row is initialized, in SetInitialFocus
		/// and when the context menu opens. It must be set before the grid lays out so that
		/// ReadOnlyTemplateOnBottom picks it up.
		/// </summary>
		public bool ReadOnly { get; set; }

		#endregion

		#region Events

		/// <summary>
		/// Each event is raised only when it has subscribers. The view keeps no data of its own, so
		/// the host does the adding, deleting, cancelling and saving through these events.
		/// </summary>
		public event EventHandler<EventArgs> LoadView;
		public event EventHandler<AddingNewEventArgs> AddingNewEntry;
		public event EventHandler<ModelEventArgs<ScheduleItemBudgetRemainingEntryModel>> CancelEntryUpdate;
		public event EventHandler<BeforeRowsDeletedEventArgs> RowsDeleting;
		public event EventHandler<ModelEventArgs<ScheduleItemBudgetRemainingEntryModel>> RowUpdated;

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets captions by column key on the first band. The staff caption uses the singular form
		/// of the glossary term, and Hours and Comments take their captions from entity metadata
		/// for the current UI culture.
		/// </summary>
		public void PerformTranslation()
		{
			CultureInfo uiCulture = Formatter.CurrentUICulture;
			GlossaryTerms glossaryInstance = GlossaryTerms.Instance;

			ColumnsCollection columns = _remainingEntryGrid.DisplayLayout.Bands[0].Columns;

			columns["StaffId"].Header.Caption
				= glossaryInstance.GetGlossaryTerm(CustomTerm.ESCB_Staff_DB_Alias).Singular;

			columns["EntryDate"].Header.Caption
				= Strings.BudgetRemainingEntryView_DateColumnHeader;

			columns["Description"].Header.Caption
				= Strings.BudgetRemainingEntryView_DescriptionColumnHeader;

			columns["Hours"].Header.Caption
				= DesktopEntityExtensions.GetCaption(
					uiCulture,
					"Schedule_Item_Budget_Remaining_Entry",
					(string) ScheduleItemBudgetRemainingEntryEntity.Hours
					);

			columns["Comments"].Header.Caption
				= DesktopEntityExtensions.GetCaption(
					uiCulture,
					"Schedule_Item_Budget_Remaining_Entry",
					(string) ScheduleItemBudgetRemainingEntryEntity.Comments
					);

			columns["RunningBalance"].Header.Caption
				= Strings.BudgetRemainingEntryView_BalanceColumnHeader;

			deleteToolStripMenuItem.Text
				= Strings.BudgetRemainingEntryView_DeleteMenuItem;

			printGridToolStripMenuItem.Text
				= Strings.BudgetRemainingEntryView_PrintGridMenuItem;
		}

		#endregion
		#region Private Methods

		private void BudgetRemainingEntryView_Load(object sender, EventArgs e)
		{
		    OnLoadView();
		}

		/// <summary>
		/// Detaching before attaching keeps exactly one subscription of each handler even when this
		/// runs more than once. LoadView is raised first, so the host can supply data before the
		/// comment handlers are active.
		/// </summary>
		private void OnLoadView()
		{
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				if (LoadView != null)
					LoadView(this, EventArgs.Empty);

                _remainingEntryGrid.CellChange -= RemainingEntryGridCellChange;
                _remainingEntryGrid.ClickCellButton -= RemainingEntryGridOnClickCellButton;

				_remainingEntryGrid.CellChange += RemainingEntryGridCellChange;
				_remainingEntryGrid.ClickCellButton += RemainingEntryGridOnClickCellButton;
			}
		}

        private void RemainingEntryGridOnClickCellButton(object sender, CellEventArgs e)
        {
            //Prevents having to click twice on comments cell if edit form
            //has not been opened while cell was in edit mode.
            _remainingEntryGrid.ActiveCell = _remainingEntryGrid.ActiveRow.Cells["Comments"];
            // Cycling edit mode on the Comments cell commits its state. The form is then opened
            // through BeginInvoke so that it appears only after the click event has finished, and
            // it receives the Comments cell rather than the clicked cell.
            _remainingEntryGrid.PerformAction(UltraGridAction.EnterEditMode);
            _remainingEntryGrid.PerformAction(UltraGridAction.ExitEditMode);

            LaunchForm editCommentForm = LaunchEditCommentForm;
            BeginInvoke(editCommentForm, new CellEventArgs(_remainingEntryGrid.ActiveCell));
        }

        /// <summary>
        /// Measures the comment text with the cell's resolved font. If the text is wider than the
        /// editor's inner rectangle, for example 230 pixels of text in a 200 pixel cell, the full
        /// editor opens automatically with isAutoOpen set to true.
        /// </summary>
        private void RemainingEntryGridCellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == "Comments")
            {
                using (Graphics g = CreateGraphics())
                {
                    AppearanceData data = new AppearanceData();
                    e.Cell.ResolveAppearance(ref data,
                                             AppearancePropFlags.FontName
                                             | AppearancePropFlags.FontBold
                                             | AppearancePropFlags.FontItalic
                                             | AppearancePropFlags.FontSizeDelta
                                             | AppearancePropFlags.FontStrikeout
                                             | AppearancePropFlags.FontUnderline
                                             | AppearancePropFlags.FontSize);

                    // The control's Font is cloned when no font can be created from the
                    // appearance, so the using block below disposes only a private copy and never
                    // the control's own font.
                    Font font = data.CreateFont(Font)
                    ?? (Font) Font.Clone();

                    using (font)
                    {
                        SizeF size = g.MeasureString(e.Cell.Text, font);
                        if (size.Width > e.Cell.EditorResolved.ElementBeingEdited.RectInsideBorders.Width)
                        {
                            LaunchEditCommentForm(e, true);
                        }
                    }
                }
            }
        }

        private void LaunchEditCommentForm(CellEventArgs e)
        {
            LaunchEditCommentForm(e, isAutoOpen: false);
        }

        private void LaunchEditCommentForm(CellEventArgs e, bool isAutoOpen)
        {
            EditCommentForm form = new EditCommentForm(e.Cell, readOnly: false, isAutoOpen: isAutoOpen)
                {
                    AllowInsertVariableDate = true
                };

            // Only an OK result writes the edited text back to the cell; cancelling leaves the
            // value unchanged.
            if (form.ShowDialog(this) == DialogResult.OK)
                e.Cell.Value = form.CommentText;
        }

		private void _remainingEntryGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// All styling is skipped at design time. The grid settings are cleared first and
			// assigned again only after the columns are configured, under a fixed key.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				_remainingEntryGrid.GridSettings = null;
				e.Layout.Override.RowSelectors = DefaultableBoolean.True;
				e.Layout.BorderStyle = UIElementBorderStyle.Inset;
				e.Layout.Appearance.BorderColor = SystemColors.ControlDark;
				e.Layout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsOnly;
				e.Layout.Override.BorderStyleCell = UIElementBorderStyle.Default;
				e.Layout.Override.BorderStyleRow = UIElementBorderStyle.Default;
				e.Layout.Appearance.BackColor = SystemColors.Control;
				e.Layout.Grid.UseFlatMode = DefaultableBoolean.True;
				e.Layout.GroupByBox.Hidden = true;
			    _remainingEntryGrid.ReadOnlyTemplateOnBottom = ReadOnly;

			    InitializeGridColumns(e);

				_remainingEntryGrid.GridSettings
					= new CommonGridSettings("BudgetRemainingEntryForm.BudgetRemainingEntryGrid");
			}
		}

		/// <summary>
		/// Only six columns stay visible and every other column, including the keys, PostedStaffKey
		/// and Error, is hidden. Date, description, staff and hours are display-only. Comments
		/// edits through a button, and RunningBalance is the one numeric column the user can type
		/// into.
		/// </summary>
		private static void InitializeGridColumns(InitializeLayoutEventArgs e)
		{
			// The largest value the Hours entity field supports bounds both numeric columns
			// symmetrically. For example, a maximum of 999.99 gives a range of -999.99 to 999.99
			// at the Hours scale.
			decimal maxValue = EntityExtensions.DetermineMaxSupportedValue(ScheduleItemBudgetRemainingEntryEntity.Hours);

			foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == "EntryDate")
				{
					column.CellActivation = Activation.NoEdit;
					column.CellAppearance.BackColorDisabled = SystemColors.Control;
					column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
				}
				else if (column.Key == "Description")
				{
					column.CellActivation = Activation.NoEdit;
					column.CellAppearance.BackColorDisabled = SystemColors.Control;
					column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
				}
				else if (column.Key == "Hours")
				{
					GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false,
						ScheduleItemBudgetRemainingEntryEntity.Hours.Scale,
						-maxValue, maxValue);

					column.CellActivation = Activation.NoEdit;
					column.CellAppearance.BackColorDisabled = SystemColors.Control;
					column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
					column.CellAppearance.TextHAlign = HAlign.Right;
				}
				else if (column.Key == "StaffId")
				{
					column.CellActivation = Activation.NoEdit;
					column.CellAppearance.BackColorDisabled = SystemColors.Control;
					column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
				}
				else if (column.Key == "Comments")
				{
					column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
					column.CellActivation = Activation.AllowEdit;
				}
				else if (column.Key == "RunningBalance")
				{
					// RunningBalance uses the Hours scale and range but, unlike Hours, is
					// editable. Editing it triggers AfterCellUpdate, which refreshes every row.
					GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false,
						ScheduleItemBudgetRemainingEntryEntity.Hours.Scale,
						-maxValue, maxValue);

					column.CellAppearance.TextHAlign = HAlign.Right;
					column.CellActivation = Activation.AllowEdit;
				}
				else
				{
					column.Hidden = true;
				}
			}

			// Sets the display order of the visible columns, overriding the designer's
			// VisiblePosition values.
			GridEffects.SetColumnVisibleOrder(e.Layout.Bands[0].Columns, new[]
				{
					"Description",
					"EntryDate",
					"StaffId",
					"Hours",
					"RunningBalance",
					"Comments"
				});
		}

		private void _remainingEntryBindingSource_AddingNew(object sender, AddingNewEventArgs e)
		{
			OnAddingNewEntry(e);
		}

		private void OnAddingNewEntry(AddingNewEventArgs e)
		{
			if (AddingNewEntry != null)
				AddingNewEntry(this, e);
		}

		private void _remainingEntryGrid_AfterRowCancelUpdate(object sender, RowEventArgs e)
		{
			OnCancelEntryUpdate(e);
		}

		/// <summary>
		/// Model is null when the row's list object is not an entry model. IsAddNewModel tells the
		/// host whether the cancelled row was the add-new row.
		/// </summary>
		private void OnCancelEntryUpdate(RowEventArgs e)
		{
			if (CancelEntryUpdate != null)
				CancelEntryUpdate(this,
					new ModelEventArgs<ScheduleItemBudgetRemainingEntryModel>
						{
							Model = e.Row.ListObject as ScheduleItemBudgetRemainingEntryModel,
							IsAddNewModel = e.Row.IsAddRow
						});
		}

		private void _remainingEntryGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			// Deleting only the untouched template row needs no confirmation. Otherwise, only a
			// Yes answer lets the deletion go ahead and raises RowsDeleting; No, or a null result
			// from the optional prompt, cancels the deletion.
			if ((e.Rows.Length == 1) && e.Rows[0].IsUnmodifiedTemplateAddRow)
				return;

			CommonButton? result = VistaStyleTaskDialog.ShowOptionalPrompt(FindForm(),
				Strings.BudgetRemainingEntryView_DeleteConfirmationMessage,
				"BudgetRemainingEntryViewDelete", BrandManager.GetProductName(Formatter.CurrentUICulture),
				CommonButton.Yes | CommonButton.No, null, false);

			if (result == CommonButton.Yes)
				OnRowsDeleting(e);
			else
				e.Cancel = true;
		}

		private void OnRowsDeleting(BeforeRowsDeletedEventArgs e)
		{
			if (RowsDeleting != null)
				RowsDeleting(this, e);
		}

		private void _remainingEntryGrid_AfterCellUpdate(object sender, CellEventArgs e)
		{
			// Balances depend on other rows, so every row is re-initialized after a balance edit.
			if (e.Cell.Column.Key == "RunningBalance")
				RefreshGrid();
		}

		private void _remainingEntryGrid_AfterRowUpdate(object sender, RowEventArgs e)
		{
			// This path always reports IsAddNewModel as false, even for a row that was just added.
			if (e.Row.ListObject != null)
				OnRowUpdated(e.Row.ListObject as ScheduleItemBudgetRemainingEntryModel);
		}

		private void OnRowUpdated(ScheduleItemBudgetRemainingEntryModel model)
		{
			if (RowUpdated != null)
				RowUpdated(this, new ModelEventArgs<ScheduleItemBudgetRemainingEntryModel>
					{
						IsAddNewModel = false,
						Model = model
					});
		}

		private void _remainingEntryGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
		{
			// Throws when the row holds something other than an entry model. The data row's
			// pending edit is committed before any existing validation errors are cleared, so that
			// stale errors do not block the update.
			if (e.Row.ListObject != null)
			{
				ScheduleItemBudgetRemainingEntryModel model = e.Row.ListObject as ScheduleItemBudgetRemainingEntryModel;

				if (model == null)
				{
					throw new ArgumentException(
						"The row must have a DataSource of ScheduleItemBudgetRemainingEntryModel");
				}

				model.DataSourceRow.EndEdit();

				if (model.Error.Length > 0)
					model.ClearErrors();
			}
		}

		private void _remainingEntryGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// The blank template row keeps its own settings. A row is read-only when the control
			// is ReadOnly, when the model has no DataSourceRow, or when it has a SheetEntryKey.
			// For example, an entry with a SheetEntryKey of 42 is shown but cannot be edited.
			if (!e.Row.IsUnmodifiedTemplateAddRow)
			{
			    bool isReadOnlyRow = true;

                if (ReadOnly == false)
			    {
                    ScheduleItemBudgetRemainingEntryModel model = e.Row.ListObject as ScheduleItemBudgetRemainingEntryModel;

                    if (model == null)
                        throw new ArgumentException("The row must have a DataSource of ScheduleItemBudgetRemainingEntryModel");

                    isReadOnlyRow = ((model.DataSourceRow == null) || model.SheetEntryKey.HasValue);
			    }

                e.Row.Activation = isReadOnlyRow ? Activation.NoEdit : Activation.AllowEdit;
				e.Row.CellAppearance.BackColor = SystemColors.ControlLightLight;
				e.Row.CellAppearance.BackColorDisabled = SystemColors.Control;
				e.Row.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
			}
		}

		/// <summary>
		/// Does nothing in read-only mode. Otherwise it activates the template row, moves to its
		/// RunningBalance cell, and enters and leaves edit mode so the grid starts on the entry
		/// row.
		/// </summary>
		public void SetInitialFocus()
		{
		    if (ReadOnly == false)
		    {
                _remainingEntryGrid.Focus();
                _remainingEntryGrid.Rows.TemplateAddRow.Activate();

                //The balance cell value was throwing an argument exception when attempting to activate cell on form load.
                if (_remainingEntryGrid.ActiveRow != null)
                {
                    _remainingEntryGrid.ActiveRow.Selected = false;
                    _remainingEntryGrid.ActiveCell = _remainingEntryGrid.ActiveRow.Cells["RunningBalance"];
                }

                _remainingEntryGrid.PerformAction(UltraGridAction.EnterEditMode);
                _remainingEntryGrid.PerformAction(UltraGridAction.ExitEditMode);
		    }
		}

		public void RefreshGrid()
		{
			// Re-runs InitializeRow on every row so that row activation and colours are applied
			// again.
			_remainingEntryGrid.DisplayLayout.Rows.Refresh(RefreshRow.FireInitializeRow);
		}

		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
		    // When nothing is selected, the active row is selected first so that the delete has a
		    // target; the delete still goes through the BeforeRowsDeleted confirmation.
		    if ((_remainingEntryGrid.Selected.Rows.Count == 0) && (_remainingEntryGrid.ActiveRow != null))
		    {
		        _remainingEntryGrid.ActiveRow.Selected = true;
		    }

		    _remainingEntryGrid.DeleteSelectedRows(false);
		}

		private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_remainingEntryGrid.PrintPreviewSafely();
		}

		private void _remainingEntryGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// A right-click on a different row clears the selection and activates that row, so the
			// context menu then acts on the row under the pointer.
			if (e.Button == MouseButtons.Right)
			{
				UltraGridRow clickedRow = GetClickedRow(sender, e);

				if ((clickedRow != null) && (_remainingEntryGrid.ActiveRow != clickedRow))
				{
					_remainingEntryGrid.Selected.Rows.Clear();
					clickedRow.Activate();
				}
			}
		}

		/// <summary>
		/// Returns null for any button other than the right one, for a sender that is not an
		/// UltraGrid, for a click on a header or empty space, and for any element that has no cell
		/// context.
		/// </summary>
		[CanBeNull]
		private static UltraGridRow GetClickedRow([CanBeNull] object sender, [NotNull] MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return null;

			UltraGrid grid = sender as UltraGrid;

			if (grid == null)
				return null;

			UIElement clickedElement = grid.DisplayLayout.UIElement.ElementFromPoint(e.Location);

			if ((clickedElement == null) || (clickedElement is HeaderUIElement))
				return null;

			UltraGridCell clickedCell = clickedElement.GetContext(typeof (UltraGridCell)) as UltraGridCell;

			if (clickedCell == null)
				return null;

			return clickedCell.Row;
		}

		private void contextMenuStrip_Popup(object sender, EventArgs e)
		{
		    //if active row is not edit mode, then allows for single cell deletes.  Also, prevents issue where
		    //active cell is in an edit mode, but the user has not selected any row (e.g. clicked a cell button).
		    bool isValidDeleteActiveRow = ((_remainingEntryGrid.ActiveRow != null) && (_remainingEntryGrid.ActiveRow.Activation != Activation.NoEdit));

            // Delete is offered only when the control is editable and either rows are selected or
            // the active row is editable. The separator is shown or hidden with it, so Print is
            // never preceded by a lone separator.
            deleteToolStripMenuItem.Visible = (ReadOnly == false)
                                              && //#47988: only if row(s) selected or current row selected
                                                 (((_remainingEntryGrid.Selected.Rows.Count > 0)) || isValidDeleteActiveRow);
			separatorMenuItem.Visible = deleteToolStripMenuItem.Visible;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Disposes the designer's container, which owns the calc manager and binding source,
		/// before the base control is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#region Included Code

			#region Nested type: LaunchForm

			/// <summary>
			/// The signature matches the one-argument LaunchEditCommentForm overload, so that
			/// overload can be marshalled through BeginInvoke.
			/// </summary>
			private delegate void LaunchForm(CellEventArgs args);

			#endregion

		#endregion
	}
}
