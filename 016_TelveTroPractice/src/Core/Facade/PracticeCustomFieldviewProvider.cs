/*
 * Supplies named value lists to the custom fieldview component. A list is a fieldview type row
 * matched by its description, and its values are fieldview rows that point to that type. Each read
 * runs a new query against the current data service, so it shows the server state. Every write
 * goes through Update, which sends the row's data set and turns any server row error into a
 * CustomFieldviewProviderException. A private constructor and the static ProviderInstance keep it
 * to one instance.
 */
using System;
using System.Data;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
  public class PracticeCustomFieldviewProvider : ICustomFieldviewProvider
  {
    private PracticeCustomFieldviewProvider()
    {
    }

    public static PracticeCustomFieldviewProvider ProviderInstance
    {
      get
      {
        return _providerInstance;
      }
    }

    /// <summary>
    /// Returns an empty array, never null, when the list has no values or does not exist.
    /// </summary>
    public string[] GetValues(string listName)
    {
      DataRowCollection dataRows = GetValueRows(listName);

      string[] values;
      if (dataRows == null)
      {
        values = new string[0];
      }
      else
      {
        values = new string[dataRows.Count];

        for (int rowIndex = 0; rowIndex < dataRows.Count; rowIndex++)
        {
          values[rowIndex] = (string) dataRows[rowIndex][(string) CustomFieldviewEntity.Description];
        }
      }

      return values;
    }

    /// <summary>
    /// Throws when the value is not in the list. Otherwise it marks the row deleted and sends it to
    /// the server.
    /// </summary>
    public void Remove(string listName, string oldValue)
    {
      DataRow dataRow = GetValueRow(listName, oldValue);
      if (dataRow == null)
      {
        throw new CustomFieldviewProviderException(StringFormatter.Format(FacadeStrings.PracticeCustomFieldviewProvider_ItemDoesNotExistError, listName));
      }
      else
      {
        dataRow.Delete();
        Update(listName, dataRow);
      }
    }

    public void Replace(string listName, string oldValue, string newValue)
    {
      DataRow dataRow = GetValueRow(listName, oldValue);
      if (dataRow == null)
      {
        throw new CustomFieldviewProviderException(StringFormatter.Format(FacadeStrings.PracticeCustomFieldviewProvider_ItemDoesNotExistError, listName));
      }
      else
      {
        dataRow[(string) CustomFieldviewEntity.Description] = newValue;
        Update(listName, dataRow);
      }
    }

    /// <summary>
    /// Creates the list first if needed, and a key of 0 means that step failed. The new value row
    /// is built in an empty data set of its own, so Update sends only this row.
    /// </summary>
    public void Add(string listName, string newValue)
    {
      int customFieldviewTypeKey = AddList(listName);
      if (customFieldviewTypeKey == 0)
      {
        throw new CustomFieldviewProviderException(StringFormatter.Format(FacadeStrings.PracticeCustomFieldviewProvider_ListCouldNotBeCreatedError, listName));
      }

      IEntity customFieldviewEntity = CustomFieldviewEntity.Instance;
      var dataSet = customFieldviewEntity.GetEmpty();
      var customFieldviewDataTable = dataSet.Tables[CustomFieldviewEntity._TableName];
      var dataRow = customFieldviewDataTable.NewRow();

      dataRow[(string) CustomFieldviewEntity.CustomFieldviewTypeKey] = customFieldviewTypeKey;
      dataRow[(string) CustomFieldviewEntity.Description] = newValue;

      customFieldviewDataTable.Rows.Add(dataRow);

      Update(listName, dataRow);
    }

    /// <summary>
    /// Fills a new data set whose filter selects the fieldview rows whose type key is among the
    /// keys of types whose description equals listName. Returns null rather than an empty
    /// collection when nothing matches.
    /// </summary>
    private static DataRowCollection GetValueRows(string listName)
    {
      var dataSet = new DataSet
      {
        Locale = CultureInfo.InvariantCulture
      };
      CustomFieldviewEntity.Instance.FillSchema(dataSet, false);
      ServiceManager.CurrentDataService.CreateDataAdapter(
          dataSet,
          CustomFieldviewEntity._TableName)
        .Fill(dataSet, Fields.CustomFieldviewTypeKey.In(Entities.CustomFieldviewType.Restrict(Fields.Description == listName).DropAllBut(Fields.CustomFieldviewTypeKey)));
      DataTable customFieldviewTable = dataSet.Tables[CustomFieldviewEntity._TableName];
      if (customFieldviewTable != null && customFieldviewTable.Rows.Count > 0)
      {
        return customFieldviewTable.Rows;
      }

      return null;
    }

    private static DataRow GetValueRow(string listName, string value)
    {
      DataRowCollection dataRows = GetValueRows(listName);
      if (dataRows != null)
      {
        // The match is a culture-aware comparison with no options, so case counts; the first row
        // that matches is returned.
        CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
        foreach (DataRow dataRow in dataRows)
        {
          if (compareInfo.Compare(dataRow.Field<string>((string) CustomFieldviewEntity.Description), value) == 0)
          {
            return dataRow;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the key of the type row whose description is listName, inserting that row when none
    /// exists. After an insert the key is read from the data set the server sends back. Returns 0
    /// if that update reports errors.
    /// </summary>
    private static int AddList(string listName)
    {
      var dataSet = ServiceManager.CurrentDataService.GetByKey(CustomFieldviewTypeEntity._TableName, (string) CustomFieldviewTypeEntity.Description, listName);
      DataTable customFieldviewTypeTable = dataSet.Tables[CustomFieldviewTypeEntity._TableName];
      if (customFieldviewTypeTable == null || customFieldviewTypeTable.Rows.Count <= 0)
      {
        IEntity customFieldviewTypeEntity = CustomFieldviewTypeEntity.Instance;
        dataSet = customFieldviewTypeEntity.GetEmpty();
        customFieldviewTypeTable = dataSet.Tables[CustomFieldviewTypeEntity._TableName];
        var dataRow = customFieldviewTypeTable.NewRow();
        dataRow[(string) CustomFieldviewTypeEntity.Description] = listName;

        customFieldviewTypeTable.Rows.Add(dataRow);
        dataSet = ServiceManager.CurrentDataService.Update(dataSet);
        if (dataSet.HasErrors)
        {
          return 0;
        }
        else
        {
          customFieldviewTypeTable = dataSet.Tables[CustomFieldviewTypeEntity._TableName];
        }
      }

      return (int) customFieldviewTypeTable.Rows[0][(string) CustomFieldviewTypeEntity.CustomFieldviewTypeKey];
    }

    private static void ThrowCustomFieldviewProviderException(DataRow dataRow)
    {
      // A column error on Description is used first; when it is empty the message falls back to
      // the row-level error.
      string errorMessage = dataRow.GetColumnError((string) CustomFieldviewEntity.Description);
      if (errorMessage.Length <= 0)
      {
        errorMessage = dataRow.RowError;
      }

      throw new CustomFieldviewProviderException(errorMessage);
    }

    private static void Update(string listName, DataRow dataRow)
    {
      var table = dataRow.Table;
      // The table and its Description column are labelled with the list name before the update.
      if (!table.ExtendedProperties.Contains("DisplayTableName"))
      {
        table.ExtendedProperties.Add("DisplayTableName", listName);
      }

      table.Columns[(string) CustomFieldviewEntity.Description].Caption = listName;

      var dataSet = ServiceManager.CurrentDataService.Update(dataRow.Table.DataSet);
      if (dataSet.HasErrors)
      {
        // The returned data set is merged back with preserveChanges set, which copies the server's
        // row errors onto the local row before they are read and thrown.
        dataRow.Table.DataSet.Merge(dataSet, true, MissingSchemaAction.Ignore);
        ThrowCustomFieldviewProviderException(dataRow);
      }
    }

    private static readonly PracticeCustomFieldviewProvider _providerInstance = new PracticeCustomFieldviewProvider();
  }
}
