/*
 * Wraps one business entity table plus optional related tables in a setup facade that tracks edits
 * through dirty flags. Setting BusinessEntity rebuilds the schema and hooks column edits; setting
 * RelatedTables adds more tables and hooks column, row and delete events. OnInitialize picks the
 * data service, after which Load fetches one record with its related rows and Delete removes one
 * by key. Validate picks a table module per entity by its identifier name and combines every
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Facade for Grouping tables
	/// </summary>
	public class GroupingSetupFacade : SetupFacade
	{
		/// <summary>
		/// Gets or sets the business entity.
		/// </summary>
		/// <value>The business entity.</value>
		[DefaultValue(null)]
		public EntityBase BusinessEntity
		{
			get { return _businessEntity; }
			set
			{
				// Only the business table is unhooked here; the related tables keep their handlers
				// until RelatedTables is reassigned.
				if (_businessEntity != null)
				{
					DataTable oldTable = Tables[_businessEntity.TableName];
					oldTable.ColumnChanged -= ColumnChangedDirty;
				}
				// Clearing drops every table, the related ones included, so RelatedTables has to
				// be assigned after BusinessEntity or its schemas are no longer in the set.
				this.Tables.Clear();
				_businessEntity = value;
				if (value != null)
				{
					_businessEntity.FillSchema(this, false);
					DataTable newTable = Tables[_businessEntity.TableName];
					newTable.ColumnChanged += ColumnChangedDirty;
				}
			}
		}

		/// <summary>
		/// Gets or sets the related tables.
		/// </summary>
		/// <value>The related tables.</value>
		[DefaultValue(null)]
		public IEnumerable<EntityBase> RelatedTables
		{
			get { return _relatedTables; }
			set
			{
				if (_relatedTables != null)
				{
					foreach (EntityBase oldEntity in _relatedTables)
					{
						DataTable oldTable = Tables[oldEntity.TableName];
						// The table indexer gives null for a name that is not present, as happens
						// when BusinessEntity was reassigned and cleared these tables.
						if (oldTable == null) continue;
						oldTable.ColumnChanged -= ColumnChangedDirty;
						oldTable.RowChanged -= RowChangedDirty;
						oldTable.RowDeleted -= RowChangedDirty;
					}
				}
				_relatedTables = value;
				if (value != null)
				{
					foreach (EntityBase newEntity in value)
					{
						newEntity.FillSchema(this, false);
						DataTable newTable = Tables[newEntity.TableName];
						newTable.ColumnChanged += ColumnChangedDirty;
						newTable.RowChanged += RowChangedDirty;
						newTable.RowDeleted += RowChangedDirty;
					}
				}
			}
		}

		/// <summary>
		/// Occurs when base service is initialized.
		/// </summary>
		protected override void OnInitialize()
		{
			// The data service is only assigned when a business entity exists, and Load and Delete
			// both need it.
			if (_businessEntity != null)
			{
				DataService = ServiceManager.CurrentDataService;
			}
			base.OnInitialize();
		}

		/// <summary>
		/// Deletes the specified primary key.
		/// </summary>
		/// <param name="primaryKey">The primary key.</param>
		public bool Delete(int primaryKey)
		{
			return base.Delete(_businessEntity, primaryKey);
		}

		/// <summary>
		/// Loads the specified primary key.
		/// </summary>
		/// <param name="primaryKey">The primary key.</param>
		public void Load(int primaryKey)
		{
			// Dirty tracking is switched off so merging fetched rows does not count as an edit;
			// the previous setting comes back in finally even if the fetch throws, which keeps an
			// outer suspension intact.
			bool wasDirtySuspended = IsDirtySuspended;
			IsDirtySuspended = true;
			try
			{
				// A single call fetches the row whose primary key matches plus rows of the related
				// tables by name, or of none when RelatedTables is null.
				DataSet dataSet = DataService.Get(_businessEntity.TableName, (RelatedTables != null)
				                                                             	?
				                                                             		RelatedTableInfo.BuildArray((from e in RelatedTables
				                                                             		                            select e.TableName).ToArray())
				                                                             	:
				                                                             		null,
				                                  NameValuePair.Build(_businessEntity.PrimaryKeyName, primaryKey));
				Merge(dataSet, false);
			}
			finally
			{
				IsDirtySuspended = wasDirtySuspended;
			}
		}

		#region Overrides of SetupFacade

		/// <summary>
		/// Validates the specified data set.
		/// </summary>
		/// <param name="dataSet">The data set.</param>
		/// <returns></returns>
		public override bool Validate(DataSet dataSet)
		{
			bool isValid = true;
			foreach (EntityBase entity in _businessEntity.ToEnumerable().Concat(RelatedTables ?? Enumerable.Empty<EntityBase>()))
			{
				// Using &= runs every entity's validation even after one fails. An identifier such
				// as "Status_ID" selects GroupingTableModule, while "Code" selects
				// DescriptionTableModule.
				isValid &= (entity.IdentifierName.EndsWith("_id", StringComparison.OrdinalIgnoreCase)
				         	?
				         		new GroupingTableModule(dataSet, entity.TableName, DataService).DataValidation()
				         	:
				         		new DescriptionTableModule(dataSet, entity.TableName, DataService).DataValidation());
			}
			return isValid;
		}

		#endregion

		#region Fields

		private EntityBase _businessEntity;
		private IEnumerable<EntityBase> _relatedTables;

		#endregion
	}
}
