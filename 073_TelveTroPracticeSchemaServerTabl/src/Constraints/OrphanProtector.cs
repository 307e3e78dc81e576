/*
 * Stops rows of the orphanable table, each pointing at a row of another table through a
 * table-information key and a row key, from being left pointing at rows that do not exist. Prepare
 * turns the proposed changes into deferred query delegates and returns null when no change can
 * create an orphan. Execute invokes those delegates later. It throws a constraint violation for
 * changed orphanable rows whose target table is unsupported or whose target row is missing. Rows
 * orphaned by changes to other tables are loaded into the corrections dataset, marked deleted and
 * handed on as a triggered action.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
	using System;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.CompilerServices;

	using TelveTro.Common;
	using TelveTro.Common.DataAccess.Server;
	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema.Reports.Variables;

	/// <summary>
	/// Supports the implementation of the ProtectedFromOrphans feature for table modules. Should be Prepare-d before any IntegrityTest schedulers
	/// have been executed and Execute-d after those schedulers have been executed.
	/// </summary>
	internal class OrphanProtector {

		private readonly IEntity _orphanableEntity;
		/// <summary>
		/// Holds every relationship in play: exactly one has the orphanable entity as child, and
		/// the others describe the tables its rows may point into.
		/// </summary>
		private readonly EntityRelationship[] _entityRelationships;
		private readonly ConstraintViolationQueryDescriptor _modifiedOrphanableRowsDescriptor;
		/// <summary>
		/// Null when the changes touch no orphanable rows.
		/// </summary>
		private readonly Func<Expression> _modifiedOrphanableRowsQueryDelegate;
		/// <summary>
		/// Holds one delegate per other relationship whose table the changes touch; it is empty,
		/// never null.
		/// </summary>
		private readonly System.Collections.Generic.IList<Func<Expression>> _orphanQueryDelegates;

		internal static OrphanProtector Prepare(IEntity orphanableEntity, EntityRelationship[] entityRelationships, DataSet changes) {
			TableReference orphanableTableReference = new TableReference(orphanableEntity.TableName);
			// Single throws unless exactly one relationship has the orphanable entity as its
			// child.
			EntityRelationship orphanableEntityRelationship = entityRelationships.Single(r => r.Child == orphanableEntity);
			ConstraintViolationQueryDescriptor modifiedOrphanableRowsDescriptor = new ConstraintViolationQueryDescriptor(orphanableTableReference, orphanableEntityRelationship);
			Func<Expression> modifiedOrphanableRowsQueryDelegate = modifiedOrphanableRowsDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
			System.Collections.Generic.IList<Func<Expression>> orphanQueryDelegates = GetOrphanQueries(orphanableTableReference, entityRelationships, changes, orphanableEntity);
			// Returning null lets the caller skip this entity entirely when nothing can be
			// orphaned.
			if (modifiedOrphanableRowsQueryDelegate == null && !orphanQueryDelegates.Any()) {
				return null;
			} else {
				return new OrphanProtector(orphanableEntity, entityRelationships, modifiedOrphanableRowsDescriptor, modifiedOrphanableRowsQueryDelegate, orphanQueryDelegates);
			}
		}

		private OrphanProtector(IEntity orphanableEntity, EntityRelationship[] entityRelationships, ConstraintViolationQueryDescriptor modifiedOrphanableRowsDescriptor, Func<Expression> modifiedOrphanableRowsQueryDelegate, System.Collections.Generic.IList<Func<Expression>> orphanQueryDelegates) {
			this._orphanableEntity = orphanableEntity;
			this._entityRelationships = entityRelationships;
			this._modifiedOrphanableRowsDescriptor = modifiedOrphanableRowsDescriptor;
			this._modifiedOrphanableRowsQueryDelegate = modifiedOrphanableRowsQueryDelegate;
			this._orphanQueryDelegates = orphanQueryDelegates;
		}

		internal void Execute(CommonRequestContext context, bool allowToTableWithoutOrphanProtection, DataSet corrections) {
			Expression modifiedOrphanableRowsQuery = null;
			if (this._modifiedOrphanableRowsQueryDelegate != null) {
				modifiedOrphanableRowsQuery = this._modifiedOrphanableRowsQueryDelegate.Invoke();
			}
			// Delegates are invoked only now, so their queries run against the data as it stands
			// at execution time; delegates that yield null are dropped.
			var orphanQueries = this._orphanQueryDelegates.Select(queryFunc => queryFunc.Invoke()).Where(query => (object)query != null).ToList();
			if ((object)modifiedOrphanableRowsQuery == null && !orphanQueries.Any()) {
				return;
			}

			// The adapter below fills query results into this table of corrections, so every
			// orphan found ends up here.
			DataTable orphanTable = corrections.Tables[this._orphanableEntity.TableName];

			ICommonDataAdapter adapter = context.DataService.CreateDataAdapter(corrections, this._orphanableEntity.TableName);

			if ((object)modifiedOrphanableRowsQuery != null) {
				// Reduces the changed orphanable rows to the distinct (table-information key,
				// table name) pairs they point to.
				Expression tableInformationQuery = modifiedOrphanableRowsQuery.DropAllBut(Fields.TableInformationKey)
					.Join(Entities.TableInformation.DropAllBut(Fields.TableInformationKey, Fields.Name), Fields.TableInformationKey).Distinct(Fields.TableInformationKey, Fields.Name);

				DataTable tablesThatCantBeModified = context.DataService.QueryTable(tableInformationQuery);

				var tableInformationKeyToTableNameMap = new System.Collections.Generic.Dictionary<int, string>();

				// Select() returns an array, so removing rows from the table inside this loop does
				// not disturb the iteration.
				foreach (DataRow row in tablesThatCantBeModified.Select()) {
					int tableInformationKey = row.Field<int>(Fields.TableInformationKey.Name);
					string tableName = row.Field<string>(Fields.Name.Name);
					tableInformationKeyToTableNameMap.Add(tableInformationKey, tableName);
					// When no entity matches the name, the row stays in the table and is reported
					// as unsupported.
					context.DataService.TryGetEntity(tableName, out IEntity orphanEntity);
					if (orphanEntity != null) {
						EntityRelationship entityRelationship = this._entityRelationships.SingleOrDefault(r => r.Child == orphanEntity);
						// A target table counts as supported if a relationship covers it, or if
						// the caller allows tables without orphan protection.
						if ((entityRelationship != null) || allowToTableWithoutOrphanProtection) {
							tablesThatCantBeModified.Rows.Remove(row);
						}
						Expression supportedModifiedOrphanableRowsQuery;
						if (entityRelationship != null) {
							var supportedModifiedOrphanableRowsQueryFields = new System.Collections.Generic.List<FieldReference>();
							foreach (var fieldMap in entityRelationship.ColumnMap) {
								supportedModifiedOrphanableRowsQueryFields.Add(fieldMap.Value);
								supportedModifiedOrphanableRowsQueryFields.Add(fieldMap.Key);
							}
							// Example: an orphanable row (key 7, row 42) survives the Except only
							// if table 7 has no row whose mapped columns equal it; rows that do
							// match are removed, so only rows with a missing target remain.
							supportedModifiedOrphanableRowsQuery = modifiedOrphanableRowsQuery.Restrict(Fields.TableInformationKey == tableInformationKey)
								.Except(new TableReference(entityRelationship.Child.TableName).DropAllBut(entityRelationship.ColumnMap.Values).Rename(supportedModifiedOrphanableRowsQueryFields));
						} else {
							// Tables with no relationship are matched by their one primary-key
							// column renamed to RowKey; Single throws for a composite key or no
							// key.
							var rowKeyField = new FieldReference(orphanEntity.PrimaryKeyColumnNames.Single());
							supportedModifiedOrphanableRowsQuery = modifiedOrphanableRowsQuery.Restrict(Fields.TableInformationKey == tableInformationKey)
								.Except(new TableReference(orphanEntity.TableName).DropAllBut(rowKeyField).Rename(rowKeyField, Fields.RowKey));
						}
						adapter.FillFromQuery(corrections, supportedModifiedOrphanableRowsQuery);
					}
				}

				// Rows left here belong to tables with no known entity, or to tables without a
				// relationship when that is not allowed.
				this.ThrowViolationForUnsupportedTables(tablesThatCantBeModified, context);

				// The message names the target table, read from the map built above, and the row
				// key formatted with the data service's format provider.
				this._modifiedOrphanableRowsDescriptor.BuildAndThrowDataConstraintViolation(orphanTable, row => StringFormatter.Format(ServerStrings.OrphanProtector_NoParentRowError(context.DataService.LanguageProvider.Language), tableInformationKeyToTableNameMap[row.Field<int>(Fields.TableInformationKey.Name)], row.Field<int>(Fields.RowKey.Name).ToString(context.DataService.GetFormatProvider())));
			}

			// Adds rows orphaned by changes to other tables to the same orphan table.
			foreach (var query in orphanQueries) {
				adapter.FillFromQuery(corrections, query);
			}

			if (orphanTable.Rows.Count > 0) {
				foreach (DataRow row in orphanTable.Rows) {
					// Marks each loaded orphan deleted so that saving corrections removes them.
					row.Delete();
				}
				// The callback formats a could-not-remove message from the orphanable table's
				// caption and the first error in the dataset it receives, then throws a violation
				// over the orphan rows.
				context.AddTriggeredAction(corrections, ds => {
					CultureInfo culture = context.DataService.LanguageProvider.Language;
					string errorMsg = StringFormatter.Format(ServerStrings.OrphanProtector_CouldNotRemoveError(culture), context.DataService.GetCaption(this._orphanableEntity.TableName), DataSetTools.GetFirstError(ds));
					new ConstraintViolationQueryDescriptor(null, this._entityRelationships).BuildAndThrowDataConstraintViolation(orphanTable, errorMsg);
				});
			}
		}

		/// <summary>
		/// Returns an empty list when there are no changes, which Prepare treats as nothing to
		/// check.
		/// </summary>
		private static System.Collections.Generic.IList<Func<Expression>> GetOrphanQueries(TableReference tableReference, EntityRelationship[] entityRelationships, DataSet changes, IEntity orphanableEntity) {
			var delegates = new System.Collections.Generic.List<Func<Expression>>();
			if (changes == null) {
				return delegates;
			}

			// Scan all tables for changes that orphan rows.
			foreach (EntityRelationship entityRelationship in entityRelationships) {
				// The orphanable entity's own relationship is skipped; Prepare covers it with the
				// modified-rows query.
				if (entityRelationship.Child != orphanableEntity) {
					var childTableInfo = TableInfo.ForName(entityRelationship.Child.TableName);
					var supportedModifiedOrphanableRowsQueryFields = new System.Collections.Generic.List<FieldReference>();
					foreach (var fieldMap in entityRelationship.ColumnMap) {
						supportedModifiedOrphanableRowsQueryFields.Add(fieldMap.Value);
						supportedModifiedOrphanableRowsQueryFields.Add(fieldMap.Key);
					}
					// Describes the orphanable rows that point at this child table but have no
					// matching child row.
					var descriptor = new ConstraintViolationQueryDescriptor(
						tableReference.Restrict(Fields.TableInformationKey == childTableInfo.TableInformationKey)
						.Except(new TableReference(entityRelationship.Child.TableName).DropAllBut(entityRelationship.ColumnMap.Values)
						.Rename(supportedModifiedOrphanableRowsQueryFields)),
						entityRelationship);
					Func<Expression> queryDelegate = descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
					if (queryDelegate != null) {
						delegates.Add(queryDelegate);
					}
				}
			}
			return delegates;
		}

		/// <summary>
		/// Reports each remaining row as a table whose references the orphanable table does not
		/// support, naming the orphanable table's caption and that table's name.
		/// </summary>
		private void ThrowViolationForUnsupportedTables(DataTable unsupportedTables, CommonRequestContext context) {
			var descriptor = new ConstraintViolationQueryDescriptor(null,
				new EntityRelationship(Fields.TableInformationKey, this._orphanableEntity));
			descriptor.BuildAndThrowDataConstraintViolation(unsupportedTables, row  => {
				CultureInfo culture = context.DataService.LanguageProvider.Language;
				return StringFormatter.Format(ServerStrings.OrphanProtector_RowsNotSupportedForTableError(culture), context.DataService.GetCaption(this._orphanableEntity.TableName), row.Field<string>(TableInformationEntity.Name));
			});
		}
	}
}
