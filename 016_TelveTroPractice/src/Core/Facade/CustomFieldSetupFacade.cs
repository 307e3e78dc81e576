using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using ICommonDataService = TelveTro.Common.DataService.ICommonDataService;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Performs all the logic used to manage an <see cref="T:System.Data.DataSet" /> that
	/// contains custom fields and values.
	/// </summary>
	public class CustomFieldSetupFacade : FacadeBase, IDisposable
	{
		#region Fields

		/// <summary>
		/// Set only while Load runs so the Custom_Value change handlers stop forwarding events
		/// caused by the merge itself.
		/// </summary>
		private bool _loading;

		private readonly string _ownerTableName;
		private bool _isDisposed;

		#endregion

		#region Constructors

		/// <summary>
		/// The custom field schema is added here, before OnInitialize, because OnInitialize hooks
		/// events on the Custom_Value table and needs it to exist.
		/// </summary>
		public CustomFieldSetupFacade(DataSet dataSet, string ownerTableName, DataColumnChangeEventHandler columnChangedHandler, DataRowChangeEventHandler rowChangedHandler)
			: base(dataSet, columnChangedHandler, rowChangedHandler)
		{
			_ownerTableName = ownerTableName;

			// add the custom field tables to the schema
			CustomFieldEntity.Instance.FillSchema(dataSet);
			CustomValueEntity.Instance.FillSchema(dataSet);
		}

		~CustomFieldSetupFacade()
		{
			Dispose(false);
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs at most once. Event handlers are unhooked only on an explicit Dispose, because the
		/// finalizer must not touch other managed objects.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
			{
				DataSet.Tables["Custom_Value"].ColumnChanged -= CustomFieldSetupFacade_ColumnChangedHandler;
				DataSet.Tables["Custom_Value"].RowChanged -= CustomFieldSetupFacade_RowChanged;
				DataSet.Tables["Custom_Value"].RowDeleted -= CustomFieldSetupFacade_RowChanged;
				// Undoes the subscription made in OnInitialize.
				CustomFieldSetup.CustomFieldChanged -= CustomFieldSetup_CustomFieldChanged;
			}

			_isDisposed = true;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads Custom_Field and Custom_Value data into the DataSet
		/// for the specified foreignRowKey and the Custom_Fields associated to the
		/// owner TableInformationKey that was specified with the constructor.
		/// </summary>
		/// <param name="parentPrimaryKey">The foreign row key value for custom values that
		/// are to be loaded.</param>
		/// <param name="preserveChanges">If true, preserve changes that occur in the load;
		/// otherwise, throw an InvalidOperationException if changes need to be preserved.</param>
		public void Load(int parentPrimaryKey, bool preserveChanges = false)
		{
			Load(Fields.RowKey == parentPrimaryKey, preserveChanges);
		}

		/// <summary>
		/// Loads Custom_Value data into the DataSet
		/// for the specified restriction and the Custom_Fields associated to the
		/// owner TableInformationKey that was specified with the constructor.
		/// </summary>
		/// <param name="restriction">The <see cref="Expression"/> for custom values that
		/// are to be loaded.</param> 
		/// <param name="preserveChanges">If true, preserve changes that occur in the load;
		/// otherwise, throw an InvalidOperationException if changes need to be preserved.</param>
		/// <exception cref="T:System.ArgumentNullException">restriction</exception>
		public void Load(Expression restriction, bool preserveChanges = false)
		{
			// Every row change raised during the merge below is hidden from the caller's handlers.
			// The finally block clears the flag even when the query or merge throws.
			_loading = true;

			try
			{
				int ownerTableInformationKey = TableInfo.ForName(_ownerTableName).TableInformationKey;

				// Only fields defined for the owner table are loaded, sorted by Fields.Sort.
				Expression customFieldsQuery =
					Entities.CustomField.Restrict(Fields.TableInformationKey == ownerTableInformationKey)
						.DropAllBut(FieldReference.FromDataTable(DataSet.Tables["Custom_Field"]));
				// Values are limited to those same owner fields and then narrowed by the caller's
				// restriction.
				Expression customValuesQuery =
					Entities.CustomValue.Restrict(
						Fields.CustomFieldKey.In(customFieldsQuery.DropAllBut(Fields.CustomFieldKey)) & restriction)
						.DropAllBut(FieldReference.FromDataTable(DataSet.Tables["Custom_Value"]));
				var data =
					DataService.QueryTables(
						new[]
						{
							new TableQuery("Custom_Field", customFieldsQuery, Fields.Sort),
							new TableQuery("Custom_Value", customValuesQuery)
						});

				// The fresh result gets the full entity schema so it merges column-for-column with
				// the local tables.
				CustomFieldEntity.Instance.FillSchema(data);
				CustomValueEntity.Instance.FillSchema(data);

				// Local rows missing from the fresh result are removed, but only those whose table
				// information key matches this owner. Rows for other owners in the same tables
				// stay.
				SetupFacade.RemoveDeletedRows(DataSet.Tables["Custom_Value"], data.Tables["Custom_Value"],
					CustomValueEntity.CustomValueKey,
					String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
						CustomValueEntity.TableInformationKey, ownerTableInformationKey));
				SetupFacade.RemoveDeletedRows(DataSet.Tables["Custom_Field"], data.Tables["Custom_Field"],
					CustomFieldEntity.CustomFieldKey,
					String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
						CustomFieldEntity.TableInformationKey, ownerTableInformationKey));

				// With preserveChanges false, a conflicting change makes the merge throw
				// InvalidOperationException instead of being kept, as the Load documentation
				// states.
				ClientSetupFacade.Merge(data, DataSet, preserveChanges);
			}
			finally
			{
				_loading = false;
			}
		}

		/// <summary>
		/// Clears the loaded custom values.
		/// </summary>
		public void ClearData()
		{
			DataSet ds = DataSet;
			ds.Tables["Custom_Value"].Clear();
		}

		/// <summary>
		/// Validates the custom fields and custom values in the specified data set.
		/// </summary>
		/// <param name="dataSet">The data set to validate.</param>
		/// <returns>True if both custom fields and custom values are valid.</returns>
		public bool Validate(DataSet dataSet)
		{
			// The non-short-circuit & makes the value validation run even after the field
			// validation fails, so errors from both are reported.
			bool isValid = new PracticeSchema.TableModules.CustomField(dataSet, DataService).DataValidation();
			isValid = new PracticeSchema.TableModules.CustomValue(dataSet, DataService).DataValidation() & isValid;
			return isValid;
		}

		/// <summary>
		/// Populates the custom field data for the specified category and rowKey.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		/// <param name="customFieldsDataSet">The custom fields data set.</param>
		/// <param name="ownerTableName">Name of the owner table.</param>
		/// <param name="category">custom field category.</param>
		/// <param name="rowKey">The row key.</param>
		/// <param name="loadCustomFields">Flag indicating whether to load custom fields. For certain duplicate
		/// and restore clients, the custom field definitions has already been imported into the destination and
		/// loading it here would create duplicate Custom_Field rows</param>
		/// <param name="restriction">Restriction to be applied to the tables</param>
		public static void PopulateCustomFieldData(ICommonDataService dataService, DataSet customFieldsDataSet, string ownerTableName, [NotNull] string category,
			int rowKey, bool loadCustomFields = true, Expression restriction = null)
		{
			// The tables are created on demand, so any DataSet can be passed in, even one without
			// a custom field schema.
			DataTable customFieldTable = customFieldsDataSet.Tables["Custom_Field"];
			if (customFieldTable == null)
			{
				CustomFieldEntity.Instance.FillSchema(customFieldsDataSet);
				customFieldTable = customFieldsDataSet.Tables["Custom_Field"];
			}
			DataTable customValueTable = customFieldsDataSet.Tables["Custom_Value"];
			if (customValueTable == null)
			{
				CustomValueEntity.Instance.FillSchema(customFieldsDataSet);
				customValueTable = customFieldsDataSet.Tables["Custom_Value"];
			}

			var ownerTableInformationKey = TableInfo.ForName(ownerTableName).TableInformationKey;

			// The database is queried only when no fields are loaded yet, or when no value row
			// exists for this rowKey and owner. Repeated calls for the same row therefore do not
			// reload it.
			if (customFieldTable.Rows.Count == 0 || !customValueTable.Rows.Cast<DataRow>()
				.Any(r => r.GetMostRecentValue<int>(CustomValueEntity.RowKey) == rowKey &&
					r.GetMostRecentValue<int>(CustomValueEntity.TableInformationKey) == ownerTableInformationKey))
			{
				var queries = new List<TableQuery>();
				// When this is false, only values are queried, because the field definitions are
				// already in the destination.
				if (loadCustomFields)
				{
					Expression customFieldsQuery =
						Entities.CustomField.Restrict(Fields.TableInformationKey == ownerTableInformationKey & Fields.Category == category & restriction)
							.DropAllBut(FieldReference.FromDataTable(customFieldTable));
					Expression customGroupingQuery =
						Entities.CustomGrouping.Restrict(Fields.CustomFieldKey.In(customFieldsQuery.DropAllBut(Fields.CustomFieldKey)) & restriction);

					queries.Add(new TableQuery("Custom_Field", customFieldsQuery));
					queries.Add(new TableQuery("Custom_Grouping", customGroupingQuery));
				}
				Expression customValuesQuery = Entities.CustomValue
					.Restrict(Fields.TableInformationKey == ownerTableInformationKey & Fields.RowKey == rowKey & restriction)
					.DropAllBut(FieldReference.FromDataTable(customValueTable));

				queries.Add(new TableQuery("Custom_Value", customValuesQuery));

				var data = dataService.QueryTables(queries);

				// preserveChanges true keeps local edits. MissingSchemaAction.Ignore drops any
				// table or column the target lacks, so Custom_Grouping rows are kept only when
				// that table already exists in the DataSet.
				customFieldsDataSet.Merge(data, true, MissingSchemaAction.Ignore);
			}
		}

		#endregion

		#region OnInitialize

		protected override void OnInitialize()
		{
			DataSet ds = DataSet;
			DataService = ServiceManager.CurrentDataService;
			Common.DataService.EntityTools.AddRelations(DataService, ds);
			// Handlers attached here are detached in Dispose; both lists must stay in step.
			ds.Tables["Custom_Value"].ColumnChanged += CustomFieldSetupFacade_ColumnChangedHandler;
			ds.Tables["Custom_Value"].RowChanged += CustomFieldSetupFacade_RowChanged;
			ds.Tables["Custom_Value"].RowDeleted += CustomFieldSetupFacade_RowChanged;

			// refresh Custom_Grouping when a Custom_Field changes
			CustomFieldSetup.CustomFieldChanged += CustomFieldSetup_CustomFieldChanged;

			base.OnInitialize();
		}

		#endregion

		#region Event Handlers

		private void CustomFieldSetupFacade_ColumnChangedHandler(object sender, DataColumnChangeEventArgs e)
		{
			if (!_loading)
				ColumnChangedHandler(sender, e);
		}

		private void CustomFieldSetupFacade_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (!_loading)
				RowChangedHandler(sender, e);
		}

		private void CustomFieldSetup_CustomFieldChanged(object sender, CustomFieldChangedEventArgs args)
		{
			// The comparison is ordinal and case-sensitive. Only changes to this facade's owner
			// table reload the grouping list.
			if (args.OwnerTableName.Equals(_ownerTableName, StringComparison.Ordinal))
			{
				ListFacade.Instance.LoadList("Custom_Grouping", true);
			}
		}
		#endregion
	}
}
