using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
	/// <summary>
	/// The TimerSheetEntryModel model is designed to work with disconnected data in memory
	/// </summary>
	public class TimerSheetEntryModel : TimeEntry_SheetEntryModel
	{
		/// <summary>
		/// Invariant locale so key lookups and merges in the cache do not depend on the user's
		/// culture.
		/// </summary>
		private readonly DataSet _cachedDataSet = new DataSet {Locale = CultureInfo.InvariantCulture};

		public TimerSheetEntryModel()
		{
			// Every related table's schema, including primary keys, must exist before Rows.Find
			// can be used in InitializeModel.
			foreach (var pair in RelationToEntity)
				pair.Value.FillSchema(_cachedDataSet, false);
			// Sub-models receive this delegate, so nested lookups share this model's cache instead
			// of querying each time.
			InitializeModelDelegate = InitializeModel;
		}

		/// <summary>
		/// Builds a new dictionary on every read; the relation names here are the only ones
		/// InitializeModel accepts.
		/// </summary>
		[NotNull]
		private static IDictionary<string, IEntity> RelationToEntity
		{
			get
			{
				return new Dictionary<string, IEntity>
				{
					{"FK_Sheet_Entry__Project", ProjectEntity.Instance},
					{"FK_Sheet_Entry__Task", TaskEntity.Instance},
					{"FK_Sheet_Entry__Engagement", EngagementEntity.Instance},
					{"FK_Sheet_Entry__Activity", ActivityEntity.Instance},
					{"FK_Sheet_Entry__Staff", StaffEntity.Instance},
					{"FK_Sheet_Entry__Staff_Billing_Rate", StaffBillingRateEntity.Instance},
					{"FK_Sheet_Entry__Client", ClientEntity.Instance},
					{"FK_Sheet_Entry__Timer", TimerEntity.Instance},
					//Staff Rate Table
					{"FK_Staff_Rate_Table__Staff_Billing_Rate", StaffRateTableEntity.Instance},
					{"FK_Staff_Billing_Rate__Billing_Rate_Type", BillingRateTypeEntity.Instance}
				};
			}
		}

		/// <summary>
		/// We have already used the FillSchema method above to populate the _cachedDataSet with all tables
		/// related to the time entry entity, so there is not specific reason to use the relation name here.
		/// </summary>
		protected override T CreateModel<T>(string relation, int? key)
		{
			var instance = new T();
			InitializeModel(instance, relation, key);
			return instance;
		}

		private void InitializeModel(TelveTro.Common.Models.DataRowWrapper model, string relation, int? key)
		{
			var disModel = model as ModelBase;
			if (disModel != null)
				disModel.DataService = ServiceManager.CurrentDataService;

			var p = model as IHasSubModels;
			if (p != null)
				p.InitializeModelDelegate = InitializeModelDelegate;

			IEntity entity;
			// Any relation not listed in RelationToEntity throws, even when the key is null.
			if (!RelationToEntity.TryGetValue(relation, out entity))
				throw new NotSupportedException("Relation '" + relation + " is not implemented");

			// A null key leaves DataSourceRow unset; the model stays empty rather than failing.
			if (key == null) return;

			//first try from the local cache and then from the server
			var dr = _cachedDataSet.Tables[entity.TableName].Rows.Find(key.Value);
			if (dr == null)
			{
				// Fetches only the one row and only the columns present in the cached schema, so
				// Merge does not add columns.
				Expression expression = new TableReference(entity.TableName)
					.Restrict(new FieldReference(entity.PrimaryKeyName) == key.Value)
					.DropAllBut(FieldReference.FromDataTable(_cachedDataSet.Tables[entity.TableName]));
				_cachedDataSet.Tables[entity.TableName].Merge(
					ServiceManager.CurrentDataService.QueryTable(entity.TableName, expression, null));
				// Still null if the server has no row with that key; the model is then given a
				// null row.
				dr = _cachedDataSet.Tables[entity.TableName].Rows.Find(key.Value);
			}
			model.DataSourceRow = dr;
		}

		protected override void ProjectKey_Changed()
		{
			base.ProjectKey_Changed();
			// Base handling runs first, then client and engagement are filled from the chosen
			// project.
			PopulateClientEngagementFromProject();
		}

		protected override void TaskKey_Changed()
		{
			base.TaskKey_Changed();
			// Choosing a task fills in client, engagement, project and activity in one step.
			PopulateClientEngagementProjectActivityFromTask();
		}
	}
}
