/*
 * Links the project to a GoFileRoom workflow that the user picks in a dialog. The chosen workflow
 * is stored as a row in the local data set's "Gofileroom_Workflow" table, and the project model is
 * pointed at that row's key. The file also computes a DPI-scaled width for a TableLayoutPanel and
 * releases the screen's resources. The click handler turns off constraint enforcement on the local
 * data source while it runs and puts back the saved setting before each return. Dispose unhooks
 * this screen's event handlers from the local data source before disposing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Timer = System.Windows.Forms.Timer;



namespace TelveTro.Practice.Presentation.Setup {
  public partial class ProjectSetupScreen : ApplicationScreenBase {
    private void _gofileroomWorkflowButton_Click(object sender, EventArgs e) {
     
      // Saves the current setting so it can be restored, because constraints stay relaxed while
      // rows are cleared, added or merged below.
      var enforceConstraints = _localDataSource.EnforceConstraints;
      _localDataSource.EnforceConstraints = false;

      var session = Utilities.CreateAuthenticatedSession(FindForm(), null, null);
      // Without an authenticated session nothing changes, and the saved constraint setting is
      // restored before leaving.
      if (session == null) {
        _localDataSource.EnforceConstraints = enforceConstraints;
        return;
      }

      using (var form = new GoFileRoomWorkflowForm { ClientName = _projectModel.EngagementClientGalsaVelscription, ClientNumber = _projectModel.EngagementClientClientId }) {
        // If the dialog is cancelled, or confirmed with no workflow selected, the project is left
        // untouched.
        if (DialogResult.OK != form.ShowDialog(FindForm()) || form.SelectedWorkflow == null) {
          _localDataSource.EnforceConstraints = enforceConstraints;
          return;
        }

        var dataTable = _localDataSource.Tables["Gofileroom_Workflow"];
        // Looks in the cached table for a row matching all four identifier parts: folder, service
        // type, workflow and workflow template.
        var row = dataTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3} AND {4:@} = {5} AND {6:@} = {7}", GofileroomWorkflowEntity.FolderId, form.SelectedWorkflow.Identifier.FolderId, GofileroomWorkflowEntity.ServiceTypeId, form.SelectedWorkflow.Identifier.ServiceTypeId, GofileroomWorkflowEntity.WorkflowId, form.SelectedWorkflow.Identifier.WorkflowId, GofileroomWorkflowEntity.WorkflowTemplateId, form.SelectedWorkflow.Identifier.WorkflowTemplateId)).FirstOrDefault();
        if (row == null) {

          // On a cache miss the table is emptied and the row is fetched from the data service. If
          // that query also returns nothing, a fresh row is created below.
          dataTable.Clear();
          row = _dataService.QueryRow(Entities.GofileroomWorkflow.Restrict(Fields.FolderId == form.SelectedWorkflow.Identifier.FolderId & Fields.WorkflowId == form.SelectedWorkflow.Identifier.WorkflowId & Fields.WorkflowTemplateId == form.SelectedWorkflow.Identifier.WorkflowTemplateId & Fields.ServiceTypeId == form.SelectedWorkflow.Identifier.ServiceTypeId));
        }

        var newRow = row ?? dataTable.NewRow();

        // A key is allocated only when the row has none, so a workflow that is already stored
        // keeps its key.
        if (newRow.IsNull(GofileroomWorkflowEntity.GofileroomWorkflowKey)) newRow.SetField(GofileroomWorkflowEntity.GofileroomWorkflowKey, _dataService.AllocateUniqueIdentifier(GofileroomWorkflowEntity.Instance));
        // Any null text on the selected workflow is stored as an empty string.
        newRow.SetField(GofileroomWorkflowEntity.ClientName, form.SelectedWorkflow.ClientName ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.ClientNumber, form.SelectedWorkflow.ClientNumber ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.Engagement, form.SelectedWorkflow.EngagementType ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.FolderId, form.SelectedWorkflow.Identifier.FolderId);
        newRow.SetField(GofileroomWorkflowEntity.ServiceTypeId, form.SelectedWorkflow.Identifier.ServiceTypeId);
        newRow.SetField(GofileroomWorkflowEntity.WorkflowId, form.SelectedWorkflow.Identifier.WorkflowId);
        newRow.SetField(GofileroomWorkflowEntity.WorkflowTemplateId, form.SelectedWorkflow.Identifier.WorkflowTemplateId);
        newRow.SetField(GofileroomWorkflowEntity.PeriodEnd, form.SelectedWorkflow.PeriodEnd ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.ServiceType, form.SelectedWorkflow.ServiceType ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.WorkflowDescription, form.SelectedWorkflow.WorkflowDescription ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.Workflow, form.SelectedWorkflow.WorkflowTemplateName ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.WorkflowYear, form.SelectedWorkflow.Year ?? string.Empty);
        newRow.SetField(GofileroomWorkflowEntity.PersonInCharge, form.SelectedWorkflow.PersonInCharge ?? string.Empty);

        // A row made by NewRow is still detached and is added to the table. Otherwise the row's
        // own table is merged into this one.
        if (newRow.RowState == DataRowState.Detached) dataTable.Rows.Add(newRow);
        else if (row != null) dataTable.Merge(newRow.Table);

        // Points the project at the row's key and shows only that row in the link text box.
        _projectModel.GofileroomWorkflowKey = newRow.Field<int>(GofileroomWorkflowEntity.GofileroomWorkflowKey);
        _gofileroomLinkTextBox.Clear();
        _gofileroomLinkTextBox.SelectItemsFromList(new List<int>() { newRow.Field<int>(GofileroomWorkflowEntity.GofileroomWorkflowKey) }, GofileroomWorkflowEntity.GofileroomWorkflowKey, GofileroomWorkflowEntity.GofileroomWorkflowKey);
      }



      // Commits the edit to the project model before constraint enforcement is restored.
      _projectModel.EndEdit();
      _localDataSource.EnforceConstraints = enforceConstraints;

    }

    /// <summary>
    /// Calculates the width required for a TableLayoutPanel taking in regard the DPI
    /// </summary>
    public static int CalculateTableLayoutWidth(TableLayoutPanel tableLayoutPanel, int percentageColumnWidth = 75) {
      var width = 0;

      // Returns 0 while the control has no handle yet, because CreateGraphics needs one.
      if (!tableLayoutPanel.IsHandleCreated) return width;

      int percentageCalculatedWidth;
      var columnWidths = tableLayoutPanel.GetColumnWidths();

      using (var graphics = tableLayoutPanel.CreateGraphics()) {
        // Each percent-sized column counts as a fixed width scaled by DPI. At 144 DPI the factor
        // is 1.5, so the default 75 becomes (int)112.5 = 112 pixels.
        var scalingFactor = (double)graphics.DpiX / 96;
        percentageCalculatedWidth = (int)(percentageColumnWidth * scalingFactor);
      }

      for (var colIndex = 0; colIndex < tableLayoutPanel.ColumnCount; colIndex++) {
        if (tableLayoutPanel.ColumnStyles[colIndex].SizeType == SizeType.Percent) width += percentageCalculatedWidth;
        else {
          // Columns that are not percent-sized use their current measured width.
          var columnWidth = columnWidths[colIndex];
          width += columnWidth;
        }
      }

      // Adds the side margins. For example, at 96 DPI, two absolute columns of 100, one percent
      // column and 3-pixel margins give 100 + 100 + 75 + 6 = 281.
      return width + tableLayoutPanel.Margin.Left + tableLayoutPanel.Margin.Right;
    }

    #region dispose
    protected override void Dispose(Boolean disposing) {
      if (disposing) {
        if (components != null) components.Dispose();
        if (_projectSetupTasksControl1 != null) _projectSetupTasksControl1.Dispose();
        if (_localDataSource != null) {
          // Handlers are removed before disposal so the data set no longer holds references to
          // this screen.
          _localDataSource.Tables["Project"].ColumnChanged -= ProjectTable_ColumnChanged;
          _localDataSource.IsDirtyChanged -= ProjectSetupFacade_IsDirtyChanged;
          _localDataSource.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion
  }
}
