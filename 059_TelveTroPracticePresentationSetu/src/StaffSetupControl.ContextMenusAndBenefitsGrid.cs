/*
 * Handles the context-menu actions and the benefits grid of the staff setup control. After a
 * security group or benefit is added from a context menu, the data is reloaded from the facade and
 * the new row, or the one active before the reload, is selected again. The skill set menu is
 * rebuilt on every popup from whatever lies under the cursor, and the cell editor's own menu items
 * are merged in. Benefit grid handlers let the effective date be edited only while the row's
 * Active flag is not false, ask before an effective date is changed, and open an entry dialog from
 * the ellipsis button column. InitializeLayout applies the column configurations between clearing
 * the grid settings and assigning new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Office;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup {
  public partial class StaffSetupControl : 
    DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl {
    #region Security Group Context Menu Action

    /// <summary>
    /// Remembers the active group key, reloads, then prefers the key the menu returned. Example:
    /// row 5 was active and the menu returns 12; if activating 12 succeeds, 12 stays active,
    /// otherwise row 5 is activated again.
    /// </summary>
    private void _securityGroupContextMenuStrip_OnTheFlyItemCalled(object sender, EventArgs e) {
      // DBNull.Value means there is no row to restore, because the "is int" test below fails for
      // it.
      object associatedGroupBeforeChange = DBNull.Value;
     
      if (_securityGroupContextMenuStrip.UltraGrid.ActiveRow != null) {
				associatedGroupBeforeChange = _securityGroupContextMenuStrip.UltraGrid.ActiveRow.Cells[SecurityGroupEntity.SecurityGroupKey].Value;
      }

      // The facade must be reloaded before the grid is refilled, so that a group just added from
      // the menu appears in the rows searched below.
      _securityGroupSetupFacade.Load();
			LoadStaffSecurityGroups();

			object result = _securityGroupContextMenuStrip.ResultValue;

			// Clearing the saved key when the new row is activated stops the restore step from
			// moving the selection back to the old row.
			if (result is int && SecurityGroupActivateRow((int)result)) { 
        // Dont want the next call to activate a row on the security group grid
        associatedGroupBeforeChange = DBNull.Value;
      }

      if (associatedGroupBeforeChange is int) {
        SecurityGroupActivateRow((int)associatedGroupBeforeChange);
      }
    }

    #endregion Security Group Context Menu Action

    #region Benefit Context Menu Action

    /// <summary>
    /// Reloads the benefits of the current staff member and then selects the benefit whose key the
    /// menu returned. Nothing happens when no staff row is current or its staff_KEY is not an int,
    /// such as DBNull.
    /// </summary>
    private void _benefitContextMenuStrip_OnTheFlyItemCalled(object sender, EventArgs e) {
      DataRowView staffDataRowView = CurrentStaffDataRowView;

      if (staffDataRowView != null) {
        int? staffKey = CurrentStaffDataRowView["staff_KEY"] as int?;

        if (staffKey != null) {
          _staffSetupFacade.LoadStaffBenefits(staffKey.Value);

          object result = _benefitContextMenuStrip.ResultValue;
          if (result is int) {
            foreach (UltraGridRow row in _benefitsGrid.Rows) {
              // Equals on the boxed cell value compares by value, so a cell holding 7 matches a
              // result of 7; the loop stops at the first match.
              if ((row.Cells[StaffBenefitEntity.BenefitKey].Value).Equals(result)) {
                // Clearing the selection first leaves the matched row as the only one selected.
                _benefitsGrid.Selected.Rows.Clear();
                row.Selected = true;
                row.Activate();
                break;
              }
            }
          }
        }
      }
    }

    #endregion Benefit Context Menu Action

    #region Skill Set Context Menu

    /// <summary>
    /// The menu starts empty on every popup, so it shows items only when the grid is bound, its
    /// ReadOnlyTemplateOnBottom flag is false, and the cursor is over a row or cell. The screen
    /// position of the cursor is converted to grid coordinates before the hit test.
    /// </summary>
    private void _skillSetContextMenu_Popup(object sender, EventArgs e) {
      _skillSetContextMenu.MenuItems.Clear();

      if (_areaRatingAccessGrid.DataSource != null && !_areaRatingAccessGrid.ReadOnlyTemplateOnBottom) {
        var element = _areaRatingAccessGrid.DisplayLayout.UIElement.ElementFromPoint(_areaRatingAccessGrid.PointToClient(Cursor.Position));
        if (element != null) {
          // A null cell context means the click landed on a row area outside any cell, such as the
          // row selector, so only the row is activated.
          var cellUI = (UltraGridCell) element.GetContext(typeof (UltraGridCell));
          if (cellUI == null) {
            var row = (UltraGridRow) element.GetContext(typeof (UltraGridRow));

            if (row != null) {
              row.Activate();
              // Delete is offered only in the Staff_Area_Rating band and only on rows that are not
              // ActivateOnly.
              if (row.Band.Key == "Staff_Area_Rating" && row.Activation != Activation.ActivateOnly) {
                _skillSetContextMenu.MenuItems.Add(0, _deleteSkillSetMenuItem);
              }
            }
          } else {
            cellUI.Activate();
            // Entering edit mode lets the cell's editor supply its own context menu below.
            _areaRatingAccessGrid.PerformAction(UltraGridAction.EnterEditMode);
            if (cellUI.Row.Band.Key == "Staff_Area_Rating" && cellUI.Row.Activation != Activation.ActivateOnly) {
              _skillSetContextMenu.MenuItems.Add(0, _deleteSkillSetMenuItem);
              var editor = cellUI.EditorComponentResolved as IContextMenu;
              if (editor != null) {
                editor.PrepareContextMenu(cellUI);
                ContextMenu contextMenu = editor.ContextMenu;
                if (contextMenu.MenuItems.Count > 0) {
                  // On an untouched template add-row the Delete item is removed and only the
                  // editor's items remain; otherwise a separator is put at the top ahead of
                  // Delete.
                  if (cellUI.Row.IsUnmodifiedTemplateAddRow) {
                    _skillSetContextMenu.MenuItems.Clear();
                  } else {
                    _skillSetContextMenu.MenuItems.Add(0, _skillSetMenuItemSeperator);
                  }

                  // Each editor item is cloned and inserted at index i, so the editor's items come
                  // first. Example: the editor offers Cut and Copy, giving Cut, Copy, separator,
                  // Delete. Cloning leaves the editor's own menu unchanged.
                  for (int i = 0; i < contextMenu.MenuItems.Count; i++) {
                    _skillSetContextMenu.MenuItems.Add(i, contextMenu.MenuItems[i].CloneMenu());
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Deletes the selected row. This will also remove all child rows.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _deleteSkillSetMenuItem_Click(object sender, EventArgs e) {
      // When the active row is a child row, its parent is deleted instead, which takes all of its
      // children with it. Delete(true) lets the grid show its delete prompt.
      UltraGridRow activeRow = _areaRatingAccessGrid.ActiveRow;

      if (activeRow != null) {
        if (activeRow.HasParent()) {
          activeRow.ParentRow.Delete(true);
        }
        else {
          activeRow.Delete(true);
        }
      }
    }

    #endregion Skill Set Context Menu

    #region Benefit Grid Events

    /// <summary>
    /// Runs before the new value is committed. The prompt appears unless the cell's current value
    /// is today's date; answering anything but Yes cancels the edit.
    /// </summary>
    private void _benefitsGrid_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e) {
      // Vacation Setup.Changing this date can mean the rate list will not apply to time that has
      //  not been approved - potential to create problems.
      if (e.Cell.Column.Key == StaffBenefitEntity.EffectiveDate && !Object.Equals(e.Cell.Value, DateTime.Today)) {
        string message;

        // Empty text means the row has no date yet, so the prompt that does not quote an old date
        // is used.
        if (String.IsNullOrEmpty(e.Cell.Text)) {
          message = StringFormatter.Format(SetupStrings.StaffSetupControl_ChangingEffectiveDatePrompt,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.VacationSetup).Singular);
        } else {
          message = StringFormatter.Format(SetupStrings.StaffSetupControl_ChangingEffectiveDatePromptWithDate,
            e.Cell.Text,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.VacationSetup).Singular);
        }

        DialogResult result = MessageBox.Show(FindForm(),
          message,
          BrandManager.GetProductName(Formatter.CurrentUICulture),
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Warning);

        // Tag keeps the value from before the edit, which AfterCellUpdate compares with the
        // committed value.
        e.Cell.Tag = e.Cell.Value;
        // Cancel is true for any answer other than Yes, which keeps the old date.
        e.Cancel = (result != DialogResult.Yes);
      }
    }

    private void _benefitsGrid_AfterCellUpdate(object sender, CellEventArgs e) {
      if (e.Cell.Column.Key == StaffBenefitEntity.Active) {
        OnActiveCellUpdate(e.Cell);
      } else if (e.Cell.Column.Key == StaffBenefitEntity.EffectiveDate) {
        // OnEffectiveDateCellUpdated runs only when the committed value is not the same as the one
        // saved in Tag by BeforeCellUpdate.
        if (e.Cell.Value != e.Cell.Tag) {
          OnEffectiveDateCellUpdated(e.Cell);
        }
      }
    }

    /// <summary>
    /// While the Active checkbox is being edited, the effective date cell of the same row is made
    /// editable.
    /// </summary>
    private void _benefitsGrid_AfterEnterEditMode(object sender, EventArgs e) {
      if (_benefitsGrid.ActiveCell != null) {
        if (_benefitsGrid.ActiveCell.Column.Key == StaffBenefitEntity.Active) {
          UltraGridCell cell = _benefitsGrid.ActiveCell.Row.Cells[StaffBenefitEntity.EffectiveDate];
          cell.Activation = Activation.AllowEdit;
        }
      }
    }

    /// <summary>
    /// When editing of the Active checkbox ends, the date cell follows the checkbox value: false
    /// disables it and removes it from the tab order. Any other value, including null, leaves it
    /// editable.
    /// </summary>
    private void _benefitsGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e) {
      if (_benefitsGrid.ActiveCell != null) {
        if (_benefitsGrid.ActiveCell.Column.Key == StaffBenefitEntity.Active) {
          UltraGridCell cell = _benefitsGrid.ActiveCell.Row.Cells[StaffBenefitEntity.EffectiveDate];
          cell.Activation = Activation.AllowEdit;
          if (false.Equals(_benefitsGrid.ActiveCell.Value)) {
            cell.TabStop = DefaultableBoolean.False;
            cell.Activation = Activation.Disabled;
          } else {
            cell.TabStop = DefaultableBoolean.True;
            cell.Activation = Activation.AllowEdit;
          }
        }
      }
    }

    /// <summary>
    /// Only the ellipsis column reacts, and only on rows whose StaffBenefitKey is an int. The
    /// dialog is disposed by the using block, and the benefit balances are refreshed only when it
    /// closes with OK.
    /// </summary>
    private void _benefitsGrid_ClickCellButton(object sender, CellEventArgs e) {
      string key = e.Cell.Column.Key;

      if (key == EditButtonColumnName && e.Cell.Row != null) {
        object value = e.Cell.Row.Cells[StaffBenefitEntity.StaffBenefitKey].Value;

        if (value is int) {
          using (BenefitEntryForm benefitEntryForm = new BenefitEntryForm()) {
            UltraGridCell activeCell = e.Cell.Row.Cells[StaffBenefitEntity.Active];
            // In most cases you will not be able to update rows with a BenefitType Key is not 2, but some
            // setups allow it.
            var isAccruableBenefit = (2).Equals(e.Cell.Row.Cells[BenefitEntity.BenefitTypeKey].Value);

            StaffBenefitEntryPresenter staffBenefitEntryPresenter = new StaffBenefitEntryPresenter {
              StaffBenefitEntryForm = benefitEntryForm,
              StaffBenefitKey = (int) value,
              Description = e.Cell.Row.Cells[ActivityEntity.Description].Value as string,
              IsAccruableBenefit = isAccruableBenefit,
              BeginningBalance = (decimal) e.Cell.Row.Cells[StaffBenefitEntity.BeginningBalance].Value,
              ReadOnly = (activeCell.Column.CellActivation == Activation.ActivateOnly || activeCell.Activation == Activation.ActivateOnly || !true.Equals(activeCell.Value)),
              StaffBenefitEntryData = _staffSetupFacade
            };

            DialogResult dlgResult = benefitEntryForm.ShowDialog(this);

            if (dlgResult == DialogResult.OK) {
              _staffSetupFacade.UpdateBenefitBalances(((int) value));
            }
          }
        }
      }
    }

    private void _benefitsGrid_Enter(object sender, EventArgs e) {
      MakeFirstCellActive(_benefitsGrid);
    }

    /// <summary>
    /// Builds a new array on every get. Each ColumnConfiguration pairs a column key with a caption
    /// action and a setup action. The four balance columns share the same setup: right-aligned,
    /// disabled, a calculator using the Hours scale, and a summary whose border matches the footer
    /// border.
    /// </summary>
    private static IEnumerable<ColumnConfiguration> BenefitGridColumnConfigurations {
      get {
        return new[] {
          new ColumnConfiguration(StaffBenefitEntity.Active,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_BenefitsGrid_ActiveColumnHeaderCaption,
            column => {
              column.CellActivation = Activation.AllowEdit;
            }),
          new ColumnConfiguration(StaffBenefitEntity.EffectiveDate,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_RateListGrid_EffectiveDateColumnHeaderCaption,
            column => {
              column.CellActivation = Activation.AllowEdit;
            }),
          new ColumnConfiguration(ActivityEntity.Description,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_BenefitsGrid_DescriptionColumnHeaderCaption,
            column => {
              column.TabStop = false;
              column.SortIndicator = SortIndicator.Ascending;
              column.CellActivation = Activation.Disabled;
            }),
          new ColumnConfiguration(StaffBenefitEntity.BeginningBalance,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_BenefitsGrid_BeginningBalColumnHeaderCaption,
            column => {
              column.CellAppearance.TextHAlign = HAlign.Right;
              column.CellActivation = Activation.Disabled;
              GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, StaffBenefitEntryEntity.Hours.Scale);
              column.TabStop = false;
              SummarySettings summarySettings = GridEffects.AddColumnHashNumeric(column, StaffBenefitEntryEntity.Hours, column.Band.Summaries);
              summarySettings.Appearance.BorderColor = SystemColors.ControlDark;
            }),
          new ColumnConfiguration(StaffBenefitEntity.EarnedYtd,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_BenefitsGrid_EarnedYTDColumnHeaderCaption,
            column => {
              column.CellAppearance.TextHAlign = HAlign.Right;
              column.CellActivation = Activation.Disabled;
              GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, StaffBenefitEntryEntity.Hours.Scale);
              column.TabStop = false;
              SummarySettings summarySettings = GridEffects.AddColumnHashNumeric(column, StaffBenefitEntryEntity.Hours, column.Band.Summaries);
              summarySettings.Appearance.BorderColor = SystemColors.ControlDark;
            }),
          new ColumnConfiguration(StaffBenefitEntity.UsedYtd,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_BenefitsGrid_UsedYTDColumnHeaderCaption,
            column => {
              column.CellAppearance.TextHAlign = HAlign.Right;
              column.CellActivation = Activation.Disabled;
              GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, StaffBenefitEntryEntity.Hours.Scale);
              column.TabStop = false;
              SummarySettings summarySettings = GridEffects.AddColumnHashNumeric(column, StaffBenefitEntryEntity.Hours, column.Band.Summaries);
              summarySettings.Appearance.BorderColor = SystemColors.ControlDark;
            }),
          new ColumnConfiguration(StaffBenefitEntity.BalanceYtd,
            column => column.Header.Caption = SetupStrings.StaffSetupControl_BenefitsGrid_BalanceYTDColumnHeaderCaption,
            column => {
              column.CellAppearance.TextHAlign = HAlign.Right;
              column.CellActivation = Activation.Disabled;
              GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, StaffBenefitEntryEntity.Hours.Scale);
              column.TabStop = false;
              SummarySettings summarySettings = GridEffects.AddColumnHashNumeric(column, StaffBenefitEntryEntity.Hours, column.Band.Summaries);
              summarySettings.Appearance.BorderColor = SystemColors.ControlDark;
            }),
          new ColumnConfiguration(EditButtonColumnName,
            column => {
              column.Header.Caption = Strings.Ellipsis;
              column.DefaultCellValue = Strings.Ellipsis;
              column.NullText = Strings.Ellipsis;
            },
            column => {
              column.CellActivation = Activation.NoEdit;
              column.DataType = typeof(string);
              column.Style = ColumnStyle.Button;
              column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
              column.CellButtonAppearance.TextHAlign = HAlign.Center;
              column.LockedWidth = true;
              column.MinWidth = 20;
              column.MaxWidth = 20;
              column.Width = 20;
            })
        };
      }
    }

    /// <summary>
    /// GridSettings is set to null before the layout is built and replaced by a new
    /// CommonGridSettings named after the parent at the end, so that order must be kept.
    /// </summary>
    private void _benefitsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
      _benefitsGrid.GridSettings = null;

      UltraGridBand band = e.Layout.Bands[0];
      // The Contains check avoids adding the unbound button column twice when the layout is
      // initialized again.
      if (!band.Columns.Contains(EditButtonColumnName)) {
        band.Columns.Add(
          EditButtonColumnName, 
          Strings.Ellipsis);
      }
      
      GridEffects.InitializeLayout(band, BenefitGridColumnConfigurations);

      // Summary footer settings
      e.Layout.Override.SummaryDisplayArea = SummaryDisplayAreas.BottomFixed | SummaryDisplayAreas.HideDataRowFooters;
      e.Layout.Override.GroupBySummaryDisplayStyle = GroupBySummaryDisplayStyle.SummaryCells;
      _benefitsGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
      e.Layout.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;

      // A dashed separator, two pixels high, divides the data rows from the bottom summary footer.
      e.Layout.Override.SpecialRowSeparator = SpecialRowSeparator.BottomSummaryFooter;
      e.Layout.Override.SpecialRowSeparatorHeight = 2;
      e.Layout.Override.BorderStyleSpecialRowSeparator = UIElementBorderStyle.Dashed;
      e.Layout.Override.SummaryFooterAppearance.BorderColor = SystemColors.ControlDark;

      _benefitsGrid.GridSettings = new CommonGridSettings(Parent.Name);
    }

    /// <summary>
    /// Handles the InitializeRow event of the _benefitsGrid control.
    /// This allows us to turn off edits for rows that are not active.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeRowEventArgs"/> instance containing the event data.</param>
    private void _benefitsGrid_InitializeRow(object sender, InitializeRowEventArgs e) {
      // Rows whose benefit__active value is not true become ActivateOnly in every visible column,
      // except columns set to NoEdit such as the button column.
      bool active = true.Equals(e.Row.Cells["benefit__active"].Value);
      UltraGridBand band = _benefitsGrid.DisplayLayout.Bands[0];

      foreach (UltraGridColumn column in band.Columns) {
        // In active rows, the effective date follows the staff benefit's Active value, and other
        // columns are editable or disabled according to their TabStop. Example: Description has
        // TabStop false and becomes Disabled.
        if (!column.Hidden && column.CellActivation != Activation.NoEdit) {
          if (!active) {
            e.Row.Cells[column].Activation = Activation.ActivateOnly;
          } else if (column.Key == StaffBenefitEntity.EffectiveDate) {
            UltraGridCell cell = e.Row.Cells[StaffBenefitEntity.EffectiveDate];
            if (false.Equals(e.Row.Cells[StaffBenefitEntity.Active].Value)) {
              cell.TabStop = DefaultableBoolean.False;
              cell.Activation = Activation.Disabled;
            } else {
              cell.TabStop = DefaultableBoolean.True;
              cell.Activation = Activation.AllowEdit;
            }
          } else if (column.TabStop) {
            e.Row.Cells[column].Activation = Activation.AllowEdit;
          } else {
            e.Row.Cells[column].Activation = Activation.Disabled;
          }
        }
      }
    }
    #endregion Benefit Grid Events
  }
}
