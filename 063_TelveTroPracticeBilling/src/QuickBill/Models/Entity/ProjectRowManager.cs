/*
 * Builds project grid rows, including a null-project row per client for sheet entries that are not
 * tied to any project. CreateProjectInfoList uses the billing info's own project keys and WIP when
 * it has them. Otherwise it adds a null-project row and then, with null WIP, the projects of the
 * listed engagements, or failing that every project of the client. UpdateRows runs in two passes:
 * first each Client row's entries that have no project go to that client's null-project row, then
 * each row of the Project table feeds its project row. Rows that end up with no children are
 * removed. Only rows with a project key are indexed; null-project rows are found by scanning Rows.
 */
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.QuickBill.Models.Entity
{
  public class ProjectRowManager : RowManagerBase<ProjectRow>
  {
    /// <summary>
    /// Holds only rows with a project key. Null-project rows are absent and are reached through
    /// FindNullProjectRow.
    /// </summary>
    private readonly Dictionary<int, ProjectRow> _rowDictionary = new Dictionary<int, ProjectRow>();

    public override void Load(List<InvoiceInfo> invoiceInfos)
    {
      Clear();

      foreach (ProjectInfo info in CreateProjectInfoList(invoiceInfos))
      {
        // Load does not check for duplicates. A project listed under two billing infos produces
        // two rows, and the dictionary points to the later one.
        AddRow(new ProjectRow(info.ClientKey, info.ParentClientKey, info.ProjectKey, info.Id, info.ParentClientId, info.Description, info.WIPAmount));
      }
    }

    public override void Clear()
    {
      _rowDictionary.Clear();
      base.Clear();
    }

    public override void AddRow(ProjectRow row)
    {
      // A null-project row goes only into Rows, not into the dictionary.
      if (row.ProjectKey.HasValue)
      {
        _rowDictionary[row.ProjectKey.Value] = row;
      }
      base.AddRow(row);
    }

    public override void RemoveRow(ProjectRow row)
    {
      if (row.ProjectKey.HasValue)
      {
        _rowDictionary.Remove(row.ProjectKey.Value);
      }
      base.RemoveRow(row);
    }

    public override void UpdateRows(InvoiceModel invoice)
    {
      DataTable clientTable = invoice.DataSet.Tables["Client"];
      DataTable sheetEntryTable = invoice.DataSet.Tables["Sheet_Entry"];

      foreach (DataRow row in clientTable.Rows)
      {
        int clientKey = (int)row["client_KEY"];
        // The filter selects sheet entries for this client whose project_KEY is null.
        string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} and {2:@} is null",
          "client_KEY", clientKey, "project_KEY");
        ModelCollection<SheetEntryModel> sheetEntries = new ModelCollection<SheetEntryModel>();
        // The collection takes its entries from the invoice's Sheet_Entry table, restricted by the
        // filter above.
        sheetEntries.SetDataSource(sheetEntryTable, filter);
        AddChildren(invoice, clientKey, null, sheetEntries);

        // Remove the null project row if it has no children
        RemoveNullProjectIfChildless(clientKey);
      }

      DataTable projectTable = invoice.DataSet.Tables["Project"];
      foreach (DataRow row in projectTable.Rows)
      {
        // This second pass handles entries that have a project. The overload below reads the sheet
        // entries from the project model.
        AddChildren(invoice, row);
        int projectKey = (int) row[ProjectEntity.ProjectKey];
        RemoveProjectIfChildless(projectKey);
      }
    }

    #region Helper Methods

    private void AddChildren(InvoiceModel invoice, DataRow projectRow)
    {
      ProjectModel project = new ProjectModel(projectRow, null);
      // The client key 0 is not consulted here: AssignQuickBillToRow looks up by project key
      // whenever the project key has a value.
      AddChildren(invoice, 0, project.ProjectKEY, project.SheetEntries);
    }

    /// <summary>
    /// Shared by both passes of UpdateRows. A null projectKey directs the quick-bill to the
    /// client's null-project row.
    /// </summary>
    private void AddChildren(InvoiceModel invoice, int clientKey, int? projectKey, ICollection<SheetEntryModel> sheetEntries)
    {
      if (sheetEntries.Count == 0)
      {
        return;
      }

      QuickBillModel quickBill = new QuickBillModel();
      quickBill.Invoice = invoice;

      bool initialize = true;
      foreach (SheetEntryModel sheetEntry in sheetEntries)
      {
        initialize = AddSheetEntryToQuickBill(initialize, quickBill, sheetEntry);
      }

      if (quickBill.SheetEntries.Count > 0)
      {
        AssignQuickBillToRow(clientKey, projectKey, quickBill);
      }
    }

    private void RemoveProjectIfChildless(int projectKey)
    {
      ProjectRow projectRow = FindProjectRow(projectKey);
      if (projectRow != null && projectRow.Children.Count == 0)
      {
        RemoveRow(projectRow);
      }
    }

    private void RemoveNullProjectIfChildless(int clientKey)
    {
      ProjectRow nullProjectRow = FindNullProjectRow(clientKey);
      if (nullProjectRow != null && nullProjectRow.Children.Count == 0)
      {
        RemoveRow(nullProjectRow);
      }
    }

    /// <summary>
    /// Linear scan that returns the first row for the client without a project key. If the client
    /// has more than one null-project row, for example because it appears under two invoices, only
    /// the first is found.
    /// </summary>
    private ProjectRow FindNullProjectRow(int clientKey)
    {
      foreach (ProjectRow projectRow in Rows)
      {
        if (projectRow.ClientKey == clientKey)
        {
          if (!projectRow.ProjectKey.HasValue)
            return projectRow;
        }
      }
      return null;
    }

    private ProjectRow FindProjectRow(int projectKey)
    {
      ProjectRow projectRow;
      if (_rowDictionary.TryGetValue(projectKey, out projectRow))
        return projectRow;
      return null;
    }

    private void AssignQuickBillToRow(int clientKey, int? projectKey, QuickBillModel quickBill)
    {
      ProjectRow projectRow;
      if (projectKey.HasValue)
      {
        // A project key with no row leaves projectRow null, and the quick-bill is dropped.
        projectRow = FindProjectRow(projectKey.Value);
      }
      else
      {
        projectRow = FindNullProjectRow(clientKey);
      }
      if (projectRow != null)
      {
        projectRow.QuickBill = quickBill;
      }
    }

    private static List<ProjectInfo> CreateProjectInfoList(IEnumerable<InvoiceInfo> invoiceInfos)
    {
      List<ProjectInfo> projectInfoList = new List<ProjectInfo>();
      foreach (InvoiceInfo invoiceInfo in invoiceInfos)
      {
        foreach (ClientBillingInfo billingInfo in invoiceInfo.ClientBillingInfos)
        {
          // When the billing info has project keys or the null-project marker, only those are
          // used. A null-project row is added only if the marker is set.
          if (billingInfo.ProjectKeys.Count > 0 || billingInfo.NullProjectKeyExists)
          {
            if (billingInfo.NullProjectKeyExists)
            {
              projectInfoList.Add(
                new ProjectInfo(
                  billingInfo.ClientKey,
                  invoiceInfo.PrincipalClientKey,
                  null,
                  billingInfo.ClientId,
                  invoiceInfo.PrincipalId,
                  billingInfo.GalsaVelscription,
                  billingInfo.NullProjectWIPAmount));
            }
            foreach (int projectKey in billingInfo.ProjectKeys)
            {
              projectInfoList.Add(
                new ProjectInfo(
                  billingInfo.ClientKey,
                  invoiceInfo.PrincipalClientKey,
                  projectKey,
                  billingInfo.ClientId,
                  invoiceInfo.PrincipalId,
                  billingInfo.GalsaVelscription,
                  billingInfo.ProjectWIPAmounts[projectKey]));
            }
          }
          else
          {
            //no projects for this client
            projectInfoList.Add(
              new ProjectInfo(
                billingInfo.ClientKey,
                invoiceInfo.PrincipalClientKey,
                null,
                billingInfo.ClientId,
                invoiceInfo.PrincipalId,
                billingInfo.GalsaVelscription, null));
            // The client has no project keys of its own. The projects are taken from its
            // engagements when engagement keys are listed, and otherwise from the client itself.
            if (billingInfo.EngagementKeys.Count > 0)
            {
              // Wraps each engagement key as an Expression so that the keys can feed the In
              // restriction.
              List<Expression> engagementKeys = billingInfo.EngagementKeys
                .ConvertAll(key => new Expression(key));
              //get the project keys for the engagements
              Expression expression =
                Entities.Project.DropAllBut(new FieldReference(ProjectEntity.ProjectKey), Fields.EngagementKey)
                  .Restrict(Fields.EngagementKey.In(engagementKeys.ToArray()));
              DataTable projectTable =
                ServiceManager.CurrentDataService.QueryTable(
                  expression);
              foreach (DataRow row in projectTable.Rows)
              {
                projectInfoList.Add(
                  new ProjectInfo(
                    billingInfo.ClientKey,
                    invoiceInfo.PrincipalClientKey,
                    (int) row[ProjectEntity.ProjectKey],
                    billingInfo.ClientId,
                    invoiceInfo.PrincipalId,
                    billingInfo.GalsaVelscription, null));
              }
            }
            else
            {
              // Restricts projects to those whose engagement belongs to this client, keeping only
              // the project key column.
              Expression expression =
                Entities.Project.Restrict(Fields.EngagementClientKey == billingInfo.ClientKey).
                  DropAllBut(
                    Fields.ProjectKey);
              DataTable projectTable =
                ServiceManager.CurrentDataService.QueryTable(
                  expression);
              // Select() with no filter returns every row of the table.
              DataRow[] rows = projectTable.Select();
              foreach (DataRow row in rows)
              {
                projectInfoList.Add(
                  new ProjectInfo(
                    billingInfo.ClientKey,
                    invoiceInfo.PrincipalClientKey,
                    (int) row[ProjectEntity.ProjectKey],
                    billingInfo.ClientId,
                    invoiceInfo.PrincipalId,
                    billingInfo.GalsaVelscription, null));
              }
            }
          }
        }
      }
      return projectInfoList;
    }

    #endregion
  }

  internal class ProjectInfo : ClientInfo
  {
    public ProjectInfo(int clientKey, int parentClientKey, int? projectKey, string id, string parentClientId, string description, decimal? wipAmount)
      : base(clientKey, parentClientKey, id, parentClientId, description, wipAmount)
    {
      ProjectKey = projectKey;
    }

    public int? ProjectKey { get; private set; }
  }
}
