using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using DatasharingApplication = TelveTro.PracticeSchema.Enumerations.DatasharingApplication;
using JetBrains.Annotations;

namespace TelveTro.Practice.Datasharing
{
  /// <summary>
  /// Provides a data structure for a single group of datasharing paths.
  /// </summary>
  public class DatasharingGroupModel : IDataErrorInfo, IPathGroup
  {
    /// <summary>
    /// Always holds one row for each of the seven applications after Initialize; rows that were
    /// missing are created detached and are only added to their tables by Commit.
    /// </summary>
    readonly Dictionary<DatasharingApplication, DataRow> _partnerPathRows = new Dictionary<DatasharingApplication, DataRow>();

    /// <summary>
    /// Creates a new instance and adds it to the data set.
    /// </summary>
    /// <param name="dataService"> </param>
    /// <param name="datasharingGroupDataSet">The datasharing group data set.</param>
    /// <exception cref="System.ArgumentException">A required table is missing.;datasharingGroupDataSet</exception>
    public DatasharingGroupModel([NotNull] ICommonDataService dataService, [NotNull] DataSet datasharingGroupDataSet)
    {
      // Throws before any row is created if either required table is absent.
      PracticeDatasharingService.ValidatePathGroupDataSet(datasharingGroupDataSet);

      // The group row stays detached until Commit, so a model that is never committed leaves the
      // data set unchanged.
      DataRow newRow = datasharingGroupDataSet.Tables[DatasharingGroupEntity._TableName].NewRow();
      newRow[DatasharingGroupEntity.DatasharingGroupKey] = dataService.AllocateUniqueIdentifier(DatasharingGroupEntity.Instance);

      // Passing the path table with all rows null makes Initialize create a fresh detached row for
      // every application.
      Initialize(dataService, datasharingGroupDataSet.Tables[DatasharingPathEntity._TableName], newRow, null, null, null, null, null, null, null);
    }

    /// <summary>
    /// Creates a new object set to the currently given rows
    /// </summary>
    /// <param name="dataService"> </param>
    /// <param name="groupRow">The group row.</param>
    /// <param name="ultraTaxRow">The UltraTax path row.</param>
    /// <param name="accountingRow">The Accounting path row.</param>
    /// <param name="acsRow">The ACS path row.</param>
    /// <param name="sbprRow">The SBPR path row.</param>
    /// <param name="fileCabinetRow">The File Cabinet path row.</param>
    /// <param name="fixedAssetsRow">The Fixed Assets path row.</param>
    /// <param name="solbenorLinkRow">The Solbenor Link path row.</param>
    /// <exception cref="System.ArgumentException">At least one of the rows must be non-null</exception>
    public DatasharingGroupModel(
        [NotNull] ICommonDataService dataService,
        [NotNull] DataRow groupRow, 
        [CanBeNull] DataRow ultraTaxRow,
        [CanBeNull] DataRow accountingRow, 
        [CanBeNull] DataRow acsRow,
        [CanBeNull] DataRow sbprRow,
        [CanBeNull] DataRow fileCabinetRow,
        [CanBeNull] DataRow fixedAssetsRow,
        [CanBeNull] DataRow solbenorLinkRow)
    {
      // The path table is taken from the first non-null row, so at least one row must be given.
      Initialize(dataService, null, groupRow, ultraTaxRow, accountingRow, acsRow, sbprRow, fileCabinetRow, fixedAssetsRow, solbenorLinkRow);
    }

    private void Initialize(
        [NotNull] ICommonDataService dataService, 
        [CanBeNull] DataTable pathTable, 
        [NotNull] DataRow groupRow, 
				[CanBeNull] DataRow ultraTaxRow, [CanBeNull] DataRow accountingRow, [CanBeNull] DataRow accountingCsRow, [CanBeNull] DataRow sbprRow, [CanBeNull] DataRow fileCabinetRow, [CanBeNull] DataRow fixedAssetsRow, [CanBeNull] DataRow solbenorLinkRow)
    {
      if (dataService == null)
        throw new ArgumentNullException("dataService");

      if (groupRow == null)
        throw new ArgumentNullException("groupRow");
			
      // At least one source is needed for the table that new path rows are created in.
      if (pathTable == null && ultraTaxRow == null && accountingRow == null && accountingCsRow == null && sbprRow == null && fileCabinetRow == null && fixedAssetsRow == null && solbenorLinkRow == null)
        throw new ArgumentException("At least one path row must not be null.");
      
      GroupRow = groupRow;
      UltraTaxRow = ultraTaxRow;
      AccountingRow = accountingRow;
      AcsRow = accountingCsRow;
      SbprRow = sbprRow;
      FileCabinetRow = fileCabinetRow;
      FixedAssetsRow = fixedAssetsRow;
      SolbenorRow = solbenorLinkRow;
      // The path table is taken from the first non-null row when no table is given.
      DataTable table = pathTable ?? (ultraTaxRow ?? accountingRow ?? accountingCsRow ?? sbprRow ?? fileCabinetRow ?? fixedAssetsRow ?? solbenorLinkRow).Table;

      // CreatePathRow reads GroupRow, so GroupRow must be assigned before these lines run.
      _partnerPathRows[DatasharingApplication.UltraTaxCS] = ultraTaxRow ?? CreatePathRow(table, DatasharingApplication.UltraTaxCS, dataService);
      _partnerPathRows[DatasharingApplication.TelveTroAccounting] = accountingRow ?? CreatePathRow(table, DatasharingApplication.TelveTroAccounting, dataService);
			_partnerPathRows[DatasharingApplication.AccountingCS] = accountingCsRow ?? CreatePathRow(table, DatasharingApplication.AccountingCS, dataService);
      _partnerPathRows[DatasharingApplication.Sbpr] = sbprRow ?? CreatePathRow(table, DatasharingApplication.Sbpr, dataService);
      _partnerPathRows[DatasharingApplication.FileCabinetCS] = fileCabinetRow ?? CreatePathRow(table, DatasharingApplication.FileCabinetCS, dataService);
      _partnerPathRows[DatasharingApplication.FixedAssets] = fixedAssetsRow ?? CreatePathRow(table, DatasharingApplication.FixedAssets, dataService);
			_partnerPathRows[DatasharingApplication.Solbenor] = solbenorLinkRow ?? CreatePathRow(table, DatasharingApplication.Solbenor, dataService);
    }

    /// <summary>
    /// Gets the PCS path group row.
    /// </summary>
    /// <value>The PCS path group row.</value>
    [NotNull]
    public DataRow GroupRow
    {
      get; private set;
    }

    /// <summary>
    /// Gets the UltraTax path row.
    /// </summary>
    /// <value>The UltraTax path row.</value>
    [CanBeNull]
    public DataRow UltraTaxRow
    {
      get; private set;
    }

    /// <summary>
    /// Gets the Accounting path row.
    /// </summary>
    /// <value>The Accounting path row.</value>
    [CanBeNull]
    public DataRow AccountingRow
    {
      get; private set;
    }

    /// <summary>
    /// Gets the Accounting CS path row.
    /// </summary>
    /// <value>The Accounting CS path row.</value>
    [CanBeNull]
    public DataRow AcsRow
    {
      get; private set;
    }

    /// <summary>
    /// Gets the SBPR path row.
    /// </summary>
    /// <value>The SBPR path row.</value>
    [CanBeNull]
    public DataRow SbprRow
    {
      get; private set;
    }

		/// <summary>
    /// Gets the File Cabinet path row.
    /// </summary>
    /// <value>The File Cabinet path row.</value>
    [CanBeNull]
    public DataRow FileCabinetRow
    {
      get; private set;
    }

    /// <summary>
    /// Gets the Fixed Assets path row.
    /// </summary>
    /// <value>The Fixed Assets path row.</value>
    [CanBeNull]
    public DataRow FixedAssetsRow
    {
      get; private set;
    }

		/// <summary>
    /// Gets the Solbenor Link path row.
    /// </summary>
    /// <value>The Solbenor Link path row.</value>
    [CanBeNull]
    public DataRow SolbenorRow
    {
      get; private set;
    }

    /// <summary>
    /// Gets or sets the PCS root path.
    /// </summary>
    /// <value>The PCS root path.</value>
    [CanBeNull]
    public string PracticePath 
    { 
      get; set; 
    }

    /// <summary>
    /// Creates a new path row for the given application and adds it to the given table.
    /// </summary>
    /// <param name="pathTable">The path table.</param>
    /// <param name="application">The application.</param>
    /// <param name="dataService"> </param>
    /// <returns></returns>
    [NotNull]
    DataRow CreatePathRow([NotNull] DataTable pathTable, DatasharingApplication application, [NotNull] ICommonDataService dataService)
    {
      DataRow newRow = pathTable.NewRow();
      newRow[DatasharingPathEntity.DatasharingPathKey] = dataService.AllocateUniqueIdentifier(DatasharingPathEntity.Instance);
      newRow[DatasharingPathEntity.DatasharingGroupKey] = GroupRow[DatasharingGroupEntity.DatasharingGroupKey];
      newRow[DatasharingPathEntity.DatasharingApplicationKey] = application;
      newRow[DatasharingPathEntity.Target] = string.Empty;
      return newRow;
    }

    /// <summary>
    /// Returns the path for the given application.
    /// </summary>
    /// <param name="application">The application.</param>
    /// <returns></returns>
    string GetPath(DatasharingApplication application)
    {
      DataRow row = _partnerPathRows[application];
      // A DBNull target reads as an empty string.
      return row[DatasharingPathEntity.Target] as string ?? string.Empty;
    }

    /// <summary>
    /// Sets the path for the given application.
    /// </summary>
    /// <param name="application">The application.</param>
    /// <param name="value">The value.</param>
    void SetPath(DatasharingApplication application, string value)
    {
      DataRow row = _partnerPathRows[application];
      row[DatasharingPathEntity.Target] = value;
    }

    /// <summary>
    /// Gets or sets the UltraTax path.
    /// </summary>
    /// <value>The UltraTax path.</value>
    [NotNull]
    public string UltraTaxPath
    {
      get { return GetPath(DatasharingApplication.UltraTaxCS); }
      set { SetPath(DatasharingApplication.UltraTaxCS, value); }
    }

    /// <summary>
    /// Gets or sets the Accounting path.
    /// </summary>
    /// <value>The Accounting path.</value>
    [NotNull]
    public string AccountingPath
    {
      get { return GetPath(DatasharingApplication.TelveTroAccounting); }
      set { SetPath(DatasharingApplication.TelveTroAccounting, value); }
    }

		/// <summary>
    /// Gets or sets the Accounting CS path.
    /// </summary>
    /// <value>The Accounting CS path.</value>
    public string AcsPath
    {
      get { return GetPath(DatasharingApplication.AccountingCS); }
      set { SetPath(DatasharingApplication.AccountingCS, value); }
    }

    /// <summary>
    /// Gets or sets the Sbpr path.
    /// </summary>
    /// <value>The Sbpr path.</value>
    public string SbprPath
    {
      get { return GetPath(DatasharingApplication.Sbpr); }
      set { SetPath(DatasharingApplication.Sbpr, value); }
    }

    /// <summary>
    /// Gets or sets the File Cabinet path.
    /// </summary>
    /// <value>The File Cabinet path.</value>
    [NotNull]
    public string FileCabinetPath
    {
      get { return GetPath(DatasharingApplication.FileCabinetCS); }
      set { SetPath(DatasharingApplication.FileCabinetCS, value); }
    }

		/// <summary>
    /// Gets or sets the Fixed Assets path.
    /// </summary>
    /// <value>The Fixed Assets path.</value>
    [NotNull]
    public string FixedAssetsPath
    {
      get { return GetPath(DatasharingApplication.FixedAssets); }
      set { SetPath(DatasharingApplication.FixedAssets, value); }
    }

		/// <summary>
    /// Gets or sets the Solbenor Link path.
    /// </summary>
    /// <value>The Solbenor path.</value>
    [NotNull]
    public string SolbenorPath
    {
      get { return GetPath(DatasharingApplication.Solbenor); }
      set { SetPath(DatasharingApplication.Solbenor, value); }
    }

    /// <summary>
    /// Gets a list of all of the paths which have been set.
    /// </summary>
    /// <value>The set paths.</value>
    public string Description
    {
      get { return this.GenerateDescription(); }
    }

    /// <summary>
    /// Determines whether this instance is valid.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </returns>
    public bool Validate()
    {
      // The practice path is checked first, so a bad practice path hides any partner path error.
      Tuple<bool, string> practiceValidation = PracticePathValid();

      if (!practiceValidation.Item1)
      {
        return false;
      }

      // With brand "CS" every application is checked; with any other brand only the File Cabinet
      // path is checked.
      DatasharingApplication[] applicationsToValidate = BrandManager.BrandId == "CS" ? _partnerPathRows.Keys.ToArray() : new[] { DatasharingApplication.FileCabinetCS };

      foreach (DatasharingApplication application in applicationsToValidate)
      {
        Tuple<bool, string> partnerValidation = PartnerPathValid(application);
        if (!partnerValidation.Item1)
        {
          return false;
        }
      }
      return true;
    }

		/// <summary>
		/// Gets a value representing an error message that indicates what is wrong with this object.
		/// </summary>
		/// <value></value>
		public string Error
		{
			get 
			{
		    Tuple<bool, string>  practiceValidation = PracticePathValid();
        if (!practiceValidation.Item1)
        {
          return practiceValidation.Item2;
        }
        // Unlike Validate, this checks every application whatever the brand, so Error can report a
        // path that Validate skipped.
        foreach (DatasharingApplication application in _partnerPathRows.Keys)
        {
          Tuple<bool, string> partnerValidation = PartnerPathValid(application);
          if (!partnerValidation.Item1)
          {
            return partnerValidation.Item2;
          }
        }

        // Test for row errors
        foreach (DataRow row in _partnerPathRows.Values)
          if (row != null && !string.IsNullOrEmpty(row.RowError))
            return row.RowError;
				return string.Empty;
			}
		}

    private Tuple<bool, string> PracticePathValid()
    {
      // An empty or null path counts as valid; only a non-empty path to a missing folder fails.
      if (!string.IsNullOrEmpty(PracticePath))
      {
        if (!Directory.Exists(PracticePath))
        {
          // The message names the product from BrandManager, not the path itself.
          return Tuple.Create(
            false,
            StringFormatter.Format(
              Strings.DatasharingGroupModel_ProductDataPathNotExist,
              BrandManager.GetProductName(Formatter.CurrentUICulture)));
        }
      }

      return Tuple.Create(true, string.Empty);
    }

    DataRow[] PathRows
    {
      get
      {
        // A copy, so callers cannot change the dictionary through the array.
        DataRow[] rows = new DataRow[_partnerPathRows.Count];
        _partnerPathRows.Values.CopyTo(rows, 0);
        return rows;
      }
    }

		[NotNull]
		string GetColumnError(DatasharingApplication application)
		{
      DataRow row = _partnerPathRows[application];

      Tuple<bool, string> validation = PartnerPathValid(application);
      if (!validation.Item1)
      {
        return validation.Item2;
      }

      // A row with errors but no row-level message falls back to the first column error in the
      // whole data set, which may belong to another row.
      if (row.HasErrors)
      {
        return string.IsNullOrEmpty(row.RowError) ? DataSetTools.GetFirstColumnError(row.Table.DataSet) : row.RowError;
      }

		  return string.Empty;
		}

    private Tuple<bool, string> PartnerPathValid(DatasharingApplication application)
    {
      // A DBNull target reads as empty, as in GetPath.
      string value = _partnerPathRows[application][DatasharingPathEntity.Target] as string;
      // Empty means not configured and is treated as valid.
      if (!string.IsNullOrEmpty(value))
      {
        if (!Directory.Exists(value))
        {
          return Tuple.Create(false, 
            StringFormatter.Format(
              Strings.DatasharingGroupModel_ProductDataPathNotExist, 
              IntegrationApplicationEntity.TranslateKeyToBrandName(EnumerationExtensions.GetDescription(Formatter.CurrentUICulture, application), Formatter.CurrentUICulture)));
        }
      }

      return Tuple.Create(true, string.Empty);
    }

		#region IDataErrorInfo Members

		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <value></value>
		public string this[string columnName]
		{
			get
			{
				// The names must match the property names exactly, because bindings ask for errors
				// by property name.
				if (columnName == "UltraTaxPath")
					return GetColumnError(DatasharingApplication.UltraTaxCS);
        else if (columnName == "AccountingPath")
          return GetColumnError(DatasharingApplication.TelveTroAccounting);
        else if (columnName == "AcsPath")
          return GetColumnError(DatasharingApplication.AccountingCS);
        else if (columnName == "SbprPath")
          return GetColumnError(DatasharingApplication.Sbpr);
        else if (columnName == "FileCabinetPath")
          return GetColumnError(DatasharingApplication.FileCabinetCS);
        else if (columnName == "FixedAssetsPath")
          return GetColumnError(DatasharingApplication.FixedAssets);
        else if (columnName == "SolbenorPath")
          return GetColumnError(DatasharingApplication.Solbenor);
				return string.Empty;
			}
		}

		#endregion

		/// <summary>
    /// Deletes the current row.
    /// </summary>
    public void Delete()
    {
      // Deleting a detached or newly added row removes it outright; deleting a row loaded from the
      // database marks it for deletion when the data set is saved.
      GroupRow.Delete();
      Array.ForEach(PathRows, delegate(DataRow pathRow)
                                {
                                  if (pathRow != null)
                                    pathRow.Delete();
                                });
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return this.GenerateToString();
    }

    /// <summary>
    /// Adds the group row and the path rows to their tables if they are detached.
    /// </summary>
    public void Commit()
    {
      // Safe to call more than once, because rows that are already attached are skipped.
      if (GroupRow.RowState == DataRowState.Detached)
        GroupRow.Table.Rows.Add(GroupRow);

      foreach (DataRow pathRow in _partnerPathRows.Values)
      {
        if (pathRow.RowState == DataRowState.Detached)
          pathRow.Table.Rows.Add(pathRow);
      }
    }

		/// <summary>
		/// Gets the path group key.
		/// </summary>
		/// <value>The path group key.</value>
		public int PathGroupKey
	  {
		  // Throws if the key column is DBNull or is not an int.
		  get { return (int)GroupRow[DatasharingGroupEntity.DatasharingGroupKey]; }
	  }
  }
}
