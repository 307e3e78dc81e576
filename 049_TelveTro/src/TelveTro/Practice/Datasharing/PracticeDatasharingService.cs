/*
 * Loads the datasharing path and group tables into one DataSet and builds one
 * DatasharingGroupModel for each group that has at least one path row. GetPaths and GetModels both
 * run GetDatasharingPaths and then CreateModels. CreateModels reads DatasharingLogicBase.Instance,
 * so that instance must be set first, for example by DatasharingLogic.InitializeApplication.
 * ValidatePathGroupDataSet guards both CreateModels and the model constructor that starts a new
 * group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using DatasharingApplication = TelveTro.PracticeSchema.Enumerations.DatasharingApplication;
using JetBrains.Annotations;

namespace TelveTro.Practice.Datasharing
{
  [ComVisible(false)]
  public static class PracticeDatasharingService
  {
		[NotNull]
		public static IList<IPathGroup> GetPaths([NotNull] ICommonDataService dataService)
    {
      if (dataService == null)
        throw new ArgumentNullException("dataService");

      // The models are copied into a new list because a list of models can't be returned as
      // IList<IPathGroup>.
      List<IPathGroup> result = new List<IPathGroup>();
      foreach (DatasharingGroupModel model in GetModels(dataService))
        result.Add(model);
      return result;
    }

    [NotNull]
    public static IEnumerable<DatasharingGroupModel> GetModels([NotNull] ICommonDataService dataService)
    {
      return CreateModels(GetDatasharingPaths(dataService), dataService);
    }
		
    [NotNull]
    public static DataSet GetDatasharingPaths([NotNull] ICommonDataService dataService)
    {
      if (dataService == null)
        throw new ArgumentNullException("dataService");

      // The invariant locale keeps the DataSet's string comparisons and expressions the same under
      // every user culture.
      DataSet datasharingPathDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      DatasharingPathEntity.Instance.FillSchema(datasharingPathDataSet, false);
      DatasharingGroupEntity.Instance.FillSchema(datasharingPathDataSet, false);

      // A separate adapter is created for each table, and path rows are filled before group rows.
      ICommonDataAdapter dataAdapter = dataService.CreateDataAdapter(datasharingPathDataSet, DatasharingPathEntity._TableName);
      dataAdapter.Fill(datasharingPathDataSet, null);

      dataAdapter = dataService.CreateDataAdapter(datasharingPathDataSet, DatasharingGroupEntity._TableName);
      dataAdapter.Fill(datasharingPathDataSet, null);

      return datasharingPathDataSet;
    }

    [NotNull]
    public static IEnumerable<DatasharingGroupModel> CreateModels([NotNull] DataSet pathGroupDataSet, ICommonDataService dataService)
    {
      ValidatePathGroupDataSet(pathGroupDataSet);

      DataTable pathTable = pathGroupDataSet.Tables[DatasharingPathEntity._TableName];
      DataTable groupTable = pathGroupDataSet.Tables[DatasharingGroupEntity._TableName];
      List<DatasharingGroupModel> results = new List<DatasharingGroupModel>(groupTable.Rows.Count);
      // Read once, before the loop, so every model gets the same PracticePath; a null Instance
      // throws here.
      string practicePath = DatasharingLogicBase.Instance.DatasharingPath;

      foreach (DataRow groupRow in groupTable.Rows)
      {
        // The group key column name is applied to the path table, so it selects that group's path
        // rows; for a group key of 5 the filter compares that column with 5.
        DataRow[] rows = pathTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", DatasharingGroupEntity.DatasharingGroupKey, groupRow[DatasharingGroupEntity.DatasharingGroupKey]));
        DataRow ultraTaxRow = null;
        DataRow accountingRow = null;
        DataRow accountingCsRow = null;
        DataRow sbprRow = null;
        DataRow fileCabinetRow = null;
        DataRow fixedAssetsRow = null;
        DataRow solbenorLinkRow = null;
        // When two rows in a group share an application key, the one that comes later wins; rows
        // with any other key are ignored.
        foreach (DataRow row in rows)
        {
          if ((int) row[DatasharingPathEntity.DatasharingApplicationKey] == (int) DatasharingApplication.UltraTaxCS)
            ultraTaxRow = row;
          else if ((int) row[DatasharingPathEntity.DatasharingApplicationKey] == (int)DatasharingApplication.TelveTroAccounting)
            accountingRow = row;
          else if ((int) row[DatasharingPathEntity.DatasharingApplicationKey] == (int)DatasharingApplication.AccountingCS)
            accountingCsRow = row;
          else if ((int)row[DatasharingPathEntity.DatasharingApplicationKey] == (int)DatasharingApplication.Sbpr)
            sbprRow = row;
          else if ((int)row[DatasharingPathEntity.DatasharingApplicationKey] == (int)DatasharingApplication.FileCabinetCS)
            fileCabinetRow = row;
          else if ((int)row[DatasharingPathEntity.DatasharingApplicationKey] == (int)DatasharingApplication.FixedAssets)
            fixedAssetsRow = row;
          else if ((int)row[DatasharingPathEntity.DatasharingApplicationKey] == (int)DatasharingApplication.Solbenor)
            solbenorLinkRow = row;
        }

        // Groups with no matching path rows are skipped, since the model constructor rejects an
        // all-null set; the model adds new detached rows for the applications that are missing.
        if (ultraTaxRow != null || accountingRow != null || accountingCsRow != null || sbprRow != null || fileCabinetRow != null || fixedAssetsRow != null || solbenorLinkRow != null)
          results.Add(new DatasharingGroupModel(dataService, groupRow, ultraTaxRow, accountingRow, accountingCsRow, sbprRow, fileCabinetRow, fixedAssetsRow, solbenorLinkRow) { PracticePath = practicePath });
      }
      return results;
    }

    /// <summary>
    /// Checks only that both tables are present and not their columns; it throws
    /// ArgumentNullException for a null set and ArgumentException when a table is missing.
    /// </summary>
    public static void ValidatePathGroupDataSet(DataSet pathGroupDataSet)
    {
      if (pathGroupDataSet == null)
      {
        throw new ArgumentNullException("pathGroupDataSet");
      }

      if (!pathGroupDataSet.Tables.Contains(DatasharingPathEntity._TableName) || !pathGroupDataSet.Tables.Contains(DatasharingGroupEntity._TableName))
        throw new ArgumentException("A required table is missing.", "pathGroupDataSet");
    }
  }
}
