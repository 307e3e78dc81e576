/*
 * Applies an XML change request to the database in batches. Each record names a table and an
 * action (insert, update, delete, upsert or lookup), and FillTableForUpdating turns it into a row
 * in a per-batch DataSet; a "_commit" record or the end of input sends the batch through Update.
 * KeyMap maps client-chosen tokens to real integer keys per entity, so a later record can point at
 * a row created or found earlier. Auto-increment keys are tracked and remapped after a successful
 * save. ProcessRequest returns null on success or the first error message, and GenerateSchema
 * writes the element and attribute layout that requests may use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
	public class RequestProcessor {
		/// <summary>
		/// Holds token-to-key mappings per entity, plus rows whose key is still a temporary
		/// auto-increment value awaiting the database-assigned one.
		/// </summary>
		private class KeyMap {
			private readonly Dictionary<IEntity, Dictionary<string, int>> maps = new Dictionary<IEntity, Dictionary<string, int>>();
			private readonly Dictionary<DataRow, Tuple<IEntity, string>> _trackers = new Dictionary<DataRow, Tuple<IEntity, string>>();

			#region Operations

			internal void Clear() {
				maps.Clear();
				_trackers.Clear();
			}

			private Dictionary<string, int> GetOrCreateMap(IEntity entity) {
				Dictionary<string, int> map;
				if(!maps.TryGetValue(entity, out map)) {
					map = new Dictionary<string, int>();
					maps.Add(entity, map);
				}
				return map;
			}

			public bool TryGetNew(IEntity entity, string token, out int value) {
				Dictionary<string, int> map;
				// Both the entity map and the token must exist; otherwise value is 0 and the
				// result is false.
				if(maps.TryGetValue(entity,out map) && map.TryGetValue(token, out value)) {
					return true;
				}
				value = 0;
				return false;
			}

			public void Add(IEntity entity, string token, int value) {
				// The indexer overwrites, so reusing a token for the same entity keeps only the
				// last key.
				GetOrCreateMap(entity)[token] = value;
			}

			/// <summary>
			/// Runs only after a successful save, when each tracked row's primary key holds the
			/// database-assigned value; the token is re-pointed from the temporary value to that
			/// key. Clearing the trackers keeps rows of a committed batch from being read again in
			/// a later batch.
			/// </summary>
			public void ReplaceTokenValuesForAutoIncrementKeys() {
				foreach(var tracker in _trackers) {
					var entity = tracker.Value.Item1;
					var token = tracker.Value.Item2;
					var value = tracker.Key.Field<int>(entity.PrimaryKeyName);
					    Add(entity, token, value);
				}
				_trackers.Clear();
			}

			public void AddWithTracker(IEntity entity, string token, int value, DataRow row) {
				Add(entity, token, value);
				// Dictionary.Add throws if the same row is tracked twice before the next
				// successful save.
				_trackers.Add(row, Tuple.Create(entity, token));
			}

			#endregion
		}

		private readonly KeyMap _keyMap = new KeyMap();

		private readonly IDataService _dataService;
		/// <summary>
		/// One adapter per entity for the current batch, created with the table's schema and later
		/// used by LoadRow to query existing rows.
		/// </summary>
		private readonly Dictionary<IEntity, ICommonDataAdapter> _adapters = new Dictionary<IEntity, ICommonDataAdapter>();
		private readonly EntityKeyAllocationInfo _entityKeyAllocationInfo = new EntityKeyAllocationInfo();

		public RequestProcessor(IDataService dataService) {
			_dataService = dataService;
		}

		[CanBeNull]
		public static string ProcessRequest(IDataService dataService, string xml) {
			var rp = new RequestProcessor(dataService);
			return rp.ProcessRequest(xml, true);
		}

		/// <summary>
		/// Tokens survive commits within a request, so after ProcessRequest this returns the key
		/// assigned to any token it saw; an unknown token throws instead of returning 0.
		/// </summary>
		public int GetTokenValue([NotNull] IEntity entity, [NotNull] string token) {
			int value;
			if (_keyMap.TryGetNew(entity, token, out value))
				return value;
			throw new InvalidOperationException(StringFormatter.Format("Token {0} was not found for entity {1}.", token, entity.TableName));
		}

		internal void ClearCaches() {
			_adapters.Clear();
			_keyMap.Clear();
		}

		/// <summary>
		/// Emits one element per persisted entity, sorted by table name, and one child per
		/// provided, persisted column, sorted by column name. Audit-style columns in the ignore
		/// list are left out, and entities left with no columns get no element.
		/// </summary>
		public static void GenerateSchema(XmlWriter xml) {
			var ignored = new[] {
				"changeset_KEY",
				"create__changeset_KEY",
				"create__staff_KEY",
				"revise__changeset_KEY",
				"row_version",
				"update__changeset_KEY",
				"update__staff_KEY",
				"update_date_utc",
				"update_date"
			};
			xml.WriteStartElement("schema");
			foreach(var entity in EntityFactory.Instance.AllEntities.Where(e => e.PersistChanges).OrderBy(e => e.TableName)) {
				var columnDescriptors = entity.ColumnDescriptors.Where(x => x.Provided && x.Persisted && !ignored.Contains(x.ColumnName)).OrderBy(x => x.ColumnName).ToList();
				Func<DataColumnDescriptor, string> typeName = cd => cd.Type.Name.Replace("System.", "");
				if(columnDescriptors.Any()) {
					xml.WriteStartElement(entity.TableName);
					foreach(var cd in columnDescriptors) {
						xml.WriteStartElement(cd.ColumnName);
						xml.WriteAttributeString("type", typeName(cd));
						// An empty-string or DBNull default is omitted; any other default is
						// written as its string form.
						if(!string.Empty.Equals(cd.DefaultValue) && !DBNull.Value.Equals(cd.DefaultValue))
							xml.WriteAttributeString("defaultValue", cd.DefaultValue + "");
						// A column is marked required only when it is non-nullable, has no
						// default, and is not part of the primary key.
						if(!cd.AllowDBNull)
							if(cd.DefaultValue is DBNull || cd.DefaultValue == null)
								if(!entity.PrimaryKeyColumnNames.Contains(cd.ColumnName))
									xml.WriteAttributeString("required", "true");
						IEntity fkEntity;
						// Self references are excluded. Example: office_KEY on another entity
						// yields alternateElement "office", so a request may send the referenced
						// row's identifier instead of its key;
						// TrySetColumnFromForeignKeyIdentifier does that translation. A null data
						// service makes IsForeignKeyIdentifier derive the entity from the column
						// name.
						if(cd.ColumnName.EndsWith("_KEY", StringComparison.Ordinal) && IsForeignKeyIdentifier(null, cd.ColumnName, out fkEntity) && fkEntity != entity) {
							xml.WriteAttributeString("alternateElement", cd.ColumnName.Substring(0, cd.ColumnName.Length - 4));
							xml.WriteAttributeString("alternateType", typeName(fkEntity.ColumnDescriptors[fkEntity.IdentifierName]));
							xml.WriteAttributeString("alternateLookup", fkEntity.TableName + "." + fkEntity.IdentifierName);
						}
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}
			}
			xml.WriteEndElement();
		}

		[CanBeNull]
		public string ProcessRequest(string xml, bool returnOnFirstFailure) {
			var dataService = _dataService;
			var enumerator = new XmlTableEnumerator(xml, false, "changes");
			var ds = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
			// Resets adapters and tokens so nothing from a previous call on this instance leaks
			// in.
			ClearCaches();
			while(enumerator.MoveNext()) {
				var record = (XmlTableRecord)enumerator.Current;
				if(record.TableName == "_commit") {
					// A "_commit" with no pending changes makes Update return the no-changes
					// message, which ends processing.
					var result = Update(dataService, ds);
					if(result != null) {
						return result;
					}
					// After a commit, adapters are rebuilt for the new batch. Tokens already
					// resolved in the key map are kept so later records can refer to them.
					_adapters.Clear();
					ds = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
					continue;
				}
				// An unknown table throws here; it is outside the try blocks, so the exception
				// propagates instead of being returned as a message.
				var entity = GetEntity(record.TableName, dataService);
				var action = RequestAction.Insert;
				try {
					// The default action is Insert. The attribute is removed so it is not treated
					// as a key column by FillTableForUpdating.
					if(record.AttributePairs.ContainsKey("action")) {
						action = ParseRequestActionString(record.AttributePairs["action"]);
						record.AttributePairs.Remove("action");
					}
				} catch(InvalidOperationException ex) {
					return ex.Message;
				}
				var dt = ds.Tables[entity.TableName];
				if(dt == null) {
					var cds = from x in entity.ColumnDescriptors where x.Provided select x;
					DataSet schemaDS;
					// A lookup table gets its schema in a separate DataSet, so the found row is
					// never part of the batch that is saved.
					if(action == RequestAction.Lookup) {
						var newSchemaForeignKeyDS = new DataSet {Locale = System.Globalization.CultureInfo.InvariantCulture};
						entity.FillSchema(newSchemaForeignKeyDS, cds.ToArray());
						dt = newSchemaForeignKeyDS.Tables[entity.TableName];
						schemaDS = newSchemaForeignKeyDS;
					} else {
						entity.FillSchema(ds, cds.ToArray());
						dt = ds.Tables[entity.TableName];
						schemaDS = ds;
					}
					if(!_adapters.ContainsKey(entity)) {
						_adapters.Add(entity, dataService.CreateDataAdapter(schemaDS, entity.TableName));
					}
					dt.ExtendedProperties.Add("entity", entity);
				}
				// The returned message stops processing, but batches already committed by an
				// earlier "_commit" stay saved.
				try {
					FillTableForUpdating(dataService, record.AttributePairs, record.Columns, record.LookupColumnAttribute, dt, action, entity);
				} catch(InvalidOperationException ex) {
					return ex.Message;
				}
			}
			// Trailing records without a final "_commit" are saved here. A batch with no changes,
			// such as lookups only, returns null without calling Update.
			if(ds.HasChanges()) {
				var result = Update(dataService, ds);
				if(result != null) {
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Holds the last DataSet passed to Update2, even when that DataSet came back with errors.
		/// </summary>
		public DataSet LastUpdatedDataSet { get; private set; }

		#region Helpers

		/// <summary>
		/// Returns null on success, or a message when there are no changes or when the first row
		/// error appears. Tokens are remapped only when no errors come back.
		/// </summary>
		private string Update(IDataService dataService, DataSet ds) {
			if(!ds.HasChanges()) {
				return PracticeSchemaStrings.RequestProcessor_NoChangesRequested(dataService.LanguageProvider.Language);
			}
			dataService.Update2(ds);
			LastUpdatedDataSet = ds;
			if(!LastUpdatedDataSet.HasErrors) {
				_keyMap.ReplaceTokenValuesForAutoIncrementKeys();
				return null;
			}
			return LastUpdatedDataSet.GetFirstError();
		}

		private void FillTableForUpdating(
			ICommonDataService dataService,
			IDictionary<string, string> keyColumns,
			IEnumerable<KeyValuePair<string, string>> columns,
			Func<string, string, string> lookupColumnAttribute,
			DataTable dt,
			RequestAction action,
			IEntity entity) {
			DataRow existingRow;
			if(action == RequestAction.Insert) {
				existingRow = null;
			} else {
				// Keys are copied first because the dictionary is changed inside the loop. A key
				// attribute holding a known token for its foreign entity becomes the resolved key;
				// for example, office_KEY="o1" mapped to 57 becomes "57" before the lookup.
				foreach(var cn in keyColumns.Keys.ToArray()) {
					int foreignKeyValue;
					if(TryLookupTokenValue(cn, keyColumns[cn], out foreignKeyValue))
						keyColumns[cn] = InvariantCulture.ToString(foreignKeyValue);
				}
				// Queries the database by all key attributes. The result is null when nothing
				// matches, and LoadRow throws when more than one row matches.
				existingRow = LoadRow(entity, keyColumns, dt);
			}

			if(action == RequestAction.Upsert) {
				if (existingRow == null) {
					action = RequestAction.Insert;
				}
				else {
					action = RequestAction.Update;
				}
			}

			if(action == RequestAction.Insert) {
				ProcessInsert(dt, columns, lookupColumnAttribute, entity, dataService);
				return;
			}

			if (existingRow == null) {
				throw new InvalidOperationException("No matching record");
			}

			// Each value column that is a foreign key names a token, which is mapped to that
			// column's value in the found row; the cast requires an int column. Nothing is added
			// to the batch.
			if(action == RequestAction.Lookup) {
				foreach(var col in columns) {
					IEntity fkEntity;
					if (EntityBase.IsForeignKey(dataService, col.Key, out fkEntity)) {
						_keyMap.Add(fkEntity, col.Value, (int)existingRow[col.Key]);
					}
				}
			}

			if(action == RequestAction.Update) {
				// The loaded row lives in LoadRow's own DataSet. Merging the batch in, editing,
				// then merging back with preserveChanges carries the edited row into the batch as
				// a modified row.
				existingRow.Table.DataSet.Merge(dt.DataSet);
				SetRowValues(_dataService, existingRow, columns, lookupColumnAttribute, entity);
				dt.DataSet.Merge(existingRow.Table.DataSet, true);
				return;
			}

			if(action == RequestAction.Delete) {
				// The row is marked deleted and merged into the batch, so the delete is sent when
				// the batch is saved.
				existingRow.Delete();
				dt.DataSet.Merge(existingRow.Table.DataSet, true);
			}
		}

		private void ProcessInsert(DataTable dt, IEnumerable<KeyValuePair<string, string>> columns, Func<string, string, string> lookupColumnAttribute, IEntity entity,
			ICommonDataService dataService) {
			var pkColumnName = entity.PrimaryKeyName; // Associate Lookup requires pk for lookup record to be placed in request pk for temporary http requests
			// When true, the data service hands out the key before saving instead of the database
			// assigning it.
			var allocatePrimaryKey = _entityKeyAllocationInfo.MustAllocateKeyFor(entity, dataService);
			var newRow = dt.NewRow();
			foreach(var col in columns) {
				var colName = col.Key;
				// A "token_column" attribute names the column whose foreign-key meaning applies to
				// this value; without it, the column's own name is used.
				var tokenColName = lookupColumnAttribute(colName, "token_column");
				if(string.IsNullOrEmpty(tokenColName)) {
					tokenColName = colName;
				}

				if(string.Equals(pkColumnName, colName, StringComparison.OrdinalIgnoreCase)) {
					// The key is allocated once and the client's token is mapped to it at once.
					// Clearing the flag stops the fallback at the end from allocating a second
					// key.
					if(allocatePrimaryKey) {
						var uniqueKey = dataService.AllocateUniqueIdentifier(entity);
						allocatePrimaryKey = false;
						newRow[colName] = uniqueKey;
						_keyMap.Add(entity, col.Value, uniqueKey);
					} else if (dt.Columns[colName].AutoIncrement) {
						var uniqueKey = (int)newRow[colName];
						_keyMap.AddWithTracker(entity, col.Value, uniqueKey, newRow);
					} else if (!HandledForeignKeyValue(newRow, colName, tokenColName, col.Value)) {
						newRow[colName] = col.Value;
					}
					continue;
				}

				IEntity fkEntity;
				// Applies when the table lacks this column but has column+"_KEY"; for example,
				// "office" with an identifier value is turned into office_KEY.
				if(TrySetColumnFromForeignKeyIdentifier(dataService, newRow, colName, col.Value, out fkEntity)) {
					continue;
				}
				if(HandledForeignKeyValue(newRow, colName, tokenColName, col.Value)) {
					continue;
				}

				// Byte arrays go through ToBytes, and "1"/"0" become booleans. Any other text is
				// assigned as is, leaving conversion to the DataRow.
				var columnType = newRow.Table.Columns[colName].DataType;
				if(columnType == typeof(byte[])) {
					newRow[colName] = OutlookUtilities.ToBytes(col.Value);
				} else if(columnType == typeof(bool) && col.Value == "1") {
					newRow[colName] = true;
				} else if(columnType == typeof(bool) && col.Value == "0") {
					newRow[colName] = false;
				} else {
					newRow[colName] = col.Value;
				}
			}

			// Non-nullable Guid columns the client left empty get a new Guid before entity
			// defaults run.
			foreach(DataColumn column in newRow.Table.Columns) {
				if(newRow.IsNull(column) && !column.AllowDBNull && column.DataType == typeof(Guid)) {
					newRow[column] = Guid.NewGuid();
				}
			}

			var entityBase = entity as EntityBase;
			if(entityBase != null) {
				entityBase.DefaultValues(dataService, newRow);
			}

			// This is the fallback when the client sent no primary key column but the data service
			// must still allocate one.
			if(allocatePrimaryKey && !string.IsNullOrEmpty(pkColumnName) && newRow.IsNull(pkColumnName)) {
				newRow[pkColumnName] = dataService.AllocateUniqueIdentifier(entity);
			}
			dt.Rows.Add(newRow);
		}

		/// <summary>
		/// Accepts only foreign keys to entities with a single-column primary key and an identifier
		/// column, so one identifier value can be translated to one key by a single query.
		/// </summary>
		private static bool IsForeignKeyIdentifier(ICommonDataService dataService, string actualColumnName, out IEntity fkEntity) {
			if(EntityBaseAlternative.IsForeignKey(dataService, actualColumnName, out fkEntity)
					&& fkEntity.PrimaryKeyColumnNames.Count() == 1
					&& !string.IsNullOrEmpty(fkEntity.PrimaryKeyName)
					&& fkEntity.HasIdentifier
					&& !string.IsNullOrEmpty(fkEntity.IdentifierName)) {
				return true;
			}
			fkEntity = null;
			return false;
		}

		private static bool TrySetColumnFromForeignKeyIdentifier(ICommonDataService dataService, DataRow row, string specifiedColumnName, string specifiedColumnValue,
			out IEntity fkEntity) {
			fkEntity = null;
			var dt = row.Table;
			var actualColumnName = specifiedColumnName + "_KEY";
			if(!dt.Columns.Contains(specifiedColumnName) && dt.Columns.Contains(actualColumnName) && IsForeignKeyIdentifier(dataService, actualColumnName, out fkEntity)) {
				// Selects the referenced entity's primary key where its identifier equals the
				// given value.
				var value = dataService.QueryScalar(new TableReference(fkEntity.TableName).Restrict(new FieldReference(fkEntity.IdentifierName) == specifiedColumnValue).DropAllBut(new FieldReference(fkEntity.PrimaryKeyName)));
				row[actualColumnName] = value;
				return true;
			}
			fkEntity = null;
			return false;
		}

		/// <summary>
		/// Attempts to set a foreign key value for a column marked by the client that it is a foreign key.
		/// Uses a RequestProcessor determined token value or the actual value given by the client if it is not.
		/// </summary>
		/// <returns>True if a foreign key was found.</returns>
		private bool HandledForeignKeyValue(DataRow row, string columnName, string tokenColumnName, string value) {
			var dataService = _dataService;
			IEntity fkEntity;
			var handled = EntityBase.IsForeignKey(dataService, tokenColumnName, out fkEntity);
			if(!handled) {
				// Matches names shaped like entity__entitycolumn__column. For example,
				// "office__name__office_KEY" gives entity "office" and column "office_KEY", and
				// the value goes into that column.
				var fkBasedOnReferenceData = new Regex(@"(?<entity>[a-zA-Z]+)(?:_{2})(?<entitycolumn>[a-zA-Z_]+)(?:_{2})(?<column>\w+)");
				var match = fkBasedOnReferenceData.Match(columnName);
				if(match.Success) {
					var fkEntityName = match.Groups["entity"].Value;
					var finalColumnName = match.Groups["column"].Value;
					handled = dataService.TryGetEntity(fkEntityName, out fkEntity);
					if(handled) {
						columnName = finalColumnName;
					}
				}
			}
			if(handled) {
				int fkid;
				// A known token sets the resolved key. When the referenced table in this DataSet
				// has an auto-increment key, a relation is added whose default cascade copies the
				// parent's real key into this column when it arrives. The relation name is checked
				// first to avoid adding a duplicate.
				if(_keyMap.TryGetNew(fkEntity, value, out fkid)) {
					row[columnName] = fkid;
					if (!string.IsNullOrEmpty(fkEntity.PrimaryKeyName)) {
						var table = row.Table.DataSet.Tables[fkEntity.TableName];
						if(table != null && table.Columns[fkEntity.PrimaryKeyName].AutoIncrement) {
							var relationName = DataSetTools.BuildRelationName(row.Table.TableName, columnName, fkEntity.TableName, fkEntity.PrimaryKeyName);
							if(!table.ChildRelations.Contains(relationName))
								table.ChildRelations.Add(relationName, table.Columns[fkEntity.PrimaryKeyName], row.Table.Columns[columnName]);
						}
					}
				} else if(value.ToUpperInvariant() == "NULL") {
					row[columnName] = DBNull.Value;
				} else {
					row[columnName] = value;
				}
				return true;
			}
			return false;
		}

		private bool TryLookupTokenValue(string columnName, string token, out int value) {
			IEntity fkEntity;
			if(EntityBase.IsForeignKey(_dataService, columnName, out fkEntity)) {
				if(_keyMap.TryGetNew(fkEntity, token, out value))
					return true;
			}
			value = 0;
			return false;
		}

		/// <summary>
		/// Used for updates. The primary key column's value is a token mapped to the existing row's
		/// key, so later records can refer to the updated row.
		/// </summary>
		private void SetRowValues(
			ICommonDataService dataService,
			DataRow newRow,
			IEnumerable<KeyValuePair<string, string>> columns,
			Func<string, string, string> lookupColumnAttribute, IEntity entity) {
			foreach(var col in columns) {
				if(col.Key == entity.PrimaryKeyName) {
					// for associate lookups to have a temporary record lookup in the primary key
					_keyMap.Add(entity, col.Value, (int)newRow[col.Key]);
				} else {
					IEntity fkEntity;
					if(TrySetColumnFromForeignKeyIdentifier(dataService, newRow, col.Key, col.Value, out fkEntity)) {
						continue;
					}
					var tokenColName = lookupColumnAttribute(col.Key, "token_column");
					if(string.IsNullOrEmpty(tokenColName)) {
						tokenColName = col.Key;
					}
					if(!HandledForeignKeyValue(newRow, col.Key, tokenColName, col.Value)) {
						if(col.Value.ToUpperInvariant() == "NULL") {
							newRow[col.Key] = DBNull.Value;
						} else {
							newRow[col.Key] = col.Value;
						}
					}
				}
			}
		}

		private DataRow LoadRow(IEntity entity, IEnumerable<KeyValuePair<string, string>> columnPairs, DataTable dt) {
			// Each pair becomes an equality on that column, with the text converted by the column
			// descriptor; all pairs are joined with AND.
			var criteria = columnPairs.Select(col => new FieldReference(col.Key) == new Expression(entity.ColumnDescriptors[col.Key].ConvertValue(col.Value)));

			var ds = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
			// A schema-only clone in a fresh DataSet keeps the loaded row out of the batch until
			// FillTableForUpdating merges it.
			var loadedTable = dt.Clone();
			ds.Tables.Add(loadedTable);
			_adapters[entity].Fill(ds, Expression.And(criteria.ToArray()));
			if(loadedTable.Rows.Count > 1) {
				var critString = string.Join(" AND ", columnPairs.Select(p => p.Key + "==" + p.Value).ToArray());
				throw new InvalidOperationException("Found too many records for " + entity.TableName + " values (" + critString + ")");
			}
			return loadedTable.Rows.Count == 0 ? null : loadedTable.Rows[0];
		}

		private static RequestAction ParseRequestActionString(string action) {
			// Matching is case-insensitive; an unknown action throws, and ProcessRequest returns
			// that message.
			switch(action.ToUpperInvariant()) {
				case "INSERT":
					return RequestAction.Insert;
				case "UPDATE":
					return RequestAction.Update;
				case "DELETE":
					return RequestAction.Delete;
				case "UPSERT":
					return RequestAction.Upsert;
				case "LOOKUP":
					return RequestAction.Lookup;
			}
			throw new InvalidOperationException("Action: " + action + " not valid.\nValid actions are insert, update, delete, and insert.");
		}

		private static IEntity GetEntity(string tableName, ICommonDataService dataService) {
			IEntity entity;
			if(!dataService.TryGetEntity(tableName, out entity))
				throw new InvalidOperationException("no matching entity for table named: " + tableName);
			return entity;
		}

		/// <summary>
		/// Lets foreign-key detection work with a null data service by deriving the table name from
		/// the column name and asking EntityFactory for the entity.
		/// </summary>
		private static class EntityBaseAlternative {
			public static bool IsForeignKey(ICommonDataService dataService, string columnName, out IEntity entityOfUniqueKey) {
				if(dataService != null) {
					return EntityBase.IsForeignKey(dataService, columnName, out entityOfUniqueKey);
				}
				return IsForeignKey(columnName, out entityOfUniqueKey);
			}
			
			private static bool IsForeignKey(string columnName, out IEntity entityOfUniqueKey) {
				var tableName = GetForeignKeyTableName(columnName);
				if(tableName != null) {
					return EntityFactory.Instance.TryCreateBusinessEntity(tableName, out entityOfUniqueKey);
				}
				entityOfUniqueKey = null;
				return false;
			}

			[CanBeNull]
			private static string GetForeignKeyTableName(string columnName) {
				// For example, "create__staff_KEY" has its last "__" at index 6, so the name
				// starts at 8 and runs for 17-8-4=5 characters, giving "staff". "office_KEY" gives
				// "office", and a name without the "_KEY" suffix gives null.
				if(columnName.EndsWith("_KEY", StringComparison.Ordinal)) {
					var lastDoubleUnderscorePos = columnName.LastIndexOf("__", StringComparison.Ordinal);
					if(lastDoubleUnderscorePos < 0) {
						lastDoubleUnderscorePos = 0;
					} else {
						lastDoubleUnderscorePos += 2;
					}
					return columnName.Substring(lastDoubleUnderscorePos, columnName.Length - lastDoubleUnderscorePos - 4);
				}
				return null;
			}
		}
		#endregion
	}
}
