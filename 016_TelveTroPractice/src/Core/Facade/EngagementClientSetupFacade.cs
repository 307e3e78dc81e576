using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using IDataService = TelveTro.PracticeSchema.IDataService;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Provides data services for EngagementClientSetup.
	/// </summary>
	public class EngagementClientSetupFacade : SetupFacade
	{
		#region Declarations

		private readonly DataTable _engagementListTable;
		private readonly DataTable _engagementTable;
		private readonly EngagementEntity _engagementEntity;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructs <see cref="EngagementClientSetupFacade"/> with all the DataSet schemas it needs to function.
		/// </summary>
		public EngagementClientSetupFacade()
		{
			// The list table lives in its own DataSet, so list loads and merges never touch the
			// dirty-tracked tables of this facade.
			DataSet tempDataSet = InvariantCulture.NewDataSet();
			EngagementListEntity.Instance.FillSchema(tempDataSet);

			// Initial data for Client_Setup
			_engagementEntity = EngagementEntity.Instance;
			_engagementEntity.FillSchema(this);
			EntityBase.BuildSchema(this, LinksControlData.RequiredEntities);

			// Schema for custom fields
			CustomValueEntity.Instance.FillSchema(this);
			CustomFieldEntity.Instance.FillSchema(this);

			_engagementListTable = tempDataSet.Tables["Engagement_List"];
			_engagementTable = Tables[_engagementEntity.TableName];
			// Only column edits on Engagement mark it dirty; row adds and deletes there are not
			// tracked, unlike the tables registered below.
			_engagementTable.ColumnChanged += ColumnChangedDirty;

			RegisterChangedDirty(Tables["Custom_Value"], ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables["Interaction"], ColumnChangedDirty, RowChangedDirty);
		}

		#endregion

		#region Event Handlers

		protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
		{
			// Setting the template key on a new, still detached Engagement row does not count as
			// an unsaved change.
			if (e.Row.RowState == DataRowState.Detached && e.Row.Table.TableName == "Engagement" && e.Column.ColumnName == EngagementEntity.EngagementTemplateKey)
				return;

			base.ColumnChangedDirty(sender, e);
		}

		#endregion

		#region Init stuff

		protected override void OnInitialize()
		{
			DataService = ServiceManager.CurrentDataService;
			Common.DataService.EntityTools.AddRelations(DataService, this);
			base.OnInitialize();
		}

		#endregion

		#region Properties

		/// <summary>
		/// A reference to the table containing the list of engagements.
		/// </summary>
		public DataTable EngagementListTable => _engagementListTable;

		/// <summary>
		/// Reference to Engagement table.
		/// </summary>
		public DataTable EngagementTable => _engagementTable;

		#endregion

		#region Load

		/// <summary>
		/// Loads the list of Engagements for the specified client.
		/// </summary>
		/// <param name="clientKey"></param>
		/// <param name="preserveChanges"></param>
		public void LoadList(object clientKey, bool preserveChanges)
		{
			var loadData = DataService.Get("Engagement", null,
				NameValuePair.Build(EngagementEntity.ClientKey, clientKey));
			var setupEngagementTable = loadData.Tables["Engagement"];
			// The table is renamed so the merge matches the Engagement_List table instead of
			// adding a second "Engagement" table.
			setupEngagementTable.TableName = "Engagement_List";
			// An empty filter string passes no restriction to RemoveDeletedRows.
			SetupFacade.RemoveDeletedRows(_engagementListTable, setupEngagementTable, "engagement_KEY", string.Empty);
			_engagementListTable.Merge(setupEngagementTable, preserveChanges);
		}

		/// <summary>
		/// Loads data into EngagementTable.
		/// </summary>
		/// <param name="clientKey"></param>
		public void Load(object clientKey)
		{
			// Dirty tracking is off while loading, so merged rows do not count as user changes.
			IsDirtySuspended = true;

			// A key that is not an int gives a false restriction. No engagements are loaded, and
			// so no custom values either.
			Expression engagementRestriction = clientKey is int ? Fields.ClientKey == (int) clientKey : false;

			Expression engagementQuery = Entities.Engagement.Restrict(engagementRestriction).DropAllBut(FieldReference.FromDataTable(Tables["Engagement"]));
			Expression customFieldsQuery = Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey).DropAllBut(FieldReference.FromDataTable(Tables["Custom_Field"]));
			Expression customValuesQuery = Entities.CustomValue
				.Restrict((Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey) &
				          (Fields.RowKey.In(engagementQuery.DropAllBut(Fields.EngagementKey))))
				.DropAllBut(FieldReference.FromDataTable(Tables["Custom_Value"]));
			DataSet data = DataService.QueryTables(new[] {
				new TableQuery("Engagement", engagementQuery),
				new TableQuery("Custom_Field", customFieldsQuery),
				new TableQuery("Custom_Value", customValuesQuery)
			});

			// Loaded data overwrites local rows. A column the local schema lacks throws instead of
			// being silently added.
			Merge(data, false, MissingSchemaAction.Error);
			IsDirtySuspended = false;
		}

		#endregion

		#region Operations

		/// <summary>
		/// Marks the Engagement for deletion.
		/// </summary>
		/// <param name="primaryKey">Engagement's primary key.</param>
		/// <returns></returns>
		public bool Delete(int primaryKey)
		{
			return Delete(_engagementEntity, primaryKey);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Create a new Engagement record (in memory) based on the specified template
		/// </summary>
		/// <param name="dataService"><see cref="IDataService"/> that is currently connected to database.</param>
		/// <param name="engagementTemplateKey">Template to use</param>
		/// <returns><see cref="DataRow"/> containing the record for the new Engagement or null if the
		/// specified template does not exist.</returns>
		public static DataRow CreateNewEngagementFromTemplate(IDataService dataService, int engagementTemplateKey)
		{
			if (dataService == null) throw new ArgumentNullException(@"dataService");

			DataRow templateRow;
			try
			{
				// An InvalidOperationException from the query is treated the same as a missing
				// template, and null is returned.
				templateRow = dataService.QueryRow(new TableReference("Engagement").Restrict(new FieldReference(EngagementEntity.EngagementKey) == engagementTemplateKey));
			}
			catch (InvalidOperationException)
			{
				return null;
			}

			if (templateRow == null) return null;

			DataSet schemaDS = InvariantCulture.NewDataSet();
			EngagementEntity.Instance.FillSchema(schemaDS);

			// first create a row from that template
			var newEngagementRow = schemaDS.Tables["Engagement"].NewRow();
			DataSetTools.CopyRowValues(templateRow, newEngagementRow);
			return newEngagementRow;
		}

		/// <summary>
		/// Gets engagement keys for the default templates that do not have any client data.
		/// </summary>
		/// <param name="dataService"></param>
		/// <returns></returns>
		public static IEnumerable<int> GetDefaultTemplateEngagementKeys(ICommonDataService dataService)
		{
			if (dataService == null) throw new ArgumentNullException(@"dataService");

			// Template engagements are those with no client key. Their keys are returned only for
			// templates flagged as default.
			var query =
				Entities.EngagementTemplate.Restrict(Fields.IsDefault == true)
					.DropAllBut(Fields.EngagementTemplateKey)
					.Join(
						Entities.Engagement.Restrict(Fields.ClientKey.IsNull()).DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey),
						Fields.EngagementTemplateKey)
					.DropAllBut(Fields.EngagementKey);
			var table = dataService.QueryTable(query);
			// Column 0 is the engagement key, the only column left after the last DropAllBut.
			return table.AsEnumerable().Select(r => r.Field<int>(0));
		}

		#endregion
	}
}
