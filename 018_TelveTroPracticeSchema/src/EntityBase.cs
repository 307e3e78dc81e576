/*
 * Defines the shared base for schema entities: it builds DataSet schemas, strips non-persisted
 * columns, and reconstructs a readable change history for a table. History rows come from a
 * "History_Of_<table>" query and are ordered by primary key and action. Each row's action flags
 * and changeset keys decide which History entries it adds, both to the returned list and to the
 * context's collection. Changesets are looked up once per revision and cached in the context.
 * Field values are turned into display values: enum members, deferred lookups of a referenced
 * row's identifier text, or hex strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Enumerable = System.Linq.Enumerable;

namespace TelveTro.PracticeSchema
	{
	public abstract class EntityBase : CommonEntityBase
		{
		protected EntityBase() : base(true) { }

		/// <summary>
		/// Delegates to the factory singleton, so every entity derived from this base resolves
		/// table names the same way.
		/// </summary>
		public override IEntity CreateBusinessEntity(string tableName)
			{
			return EntityFactory.Instance.CreateBusinessEntity(tableName);
			}

		/// <summary>
		/// Every entity fills its schema before any relation is added, so a relation can refer to a
		/// table that a later entity in the list creates.
		/// </summary>
		public new static void BuildSchema([NotNull] DataSet dataSet, params IEntity[] entities)
			{
			foreach(IEntity entity in entities)
				entity.FillSchema(dataSet);
			foreach(IEntity entity in entities)
				entity.AddRelations(dataSet);
			}

		/// <summary>
		/// The sequence is enumerated twice, once per pass, so it must yield the same entities both
		/// times.
		/// </summary>
		public new static void BuildSchema([NotNull] DataSet dataSet, [NotNull] IEnumerable<IEntity> entities)
			{
			foreach(IEntity entity in entities)
				entity.FillSchema(dataSet);
			foreach(IEntity entity in entities)
				entity.AddRelations(dataSet);
			}

		/// <summary>
		/// Changes the table in place and returns that same table. A non-persisted descriptor whose
		/// column is absent makes DataColumnCollection.Remove throw ArgumentException.
		/// </summary>
		[NotNull]
		public DataTable RemoveNonPersistedColumns([NotNull] DataSet dataSet)
			{
			if(dataSet == null)
				throw new ArgumentNullException("dataSet");
			DataTable dataTable = dataSet.Tables[TableName];
			if(dataTable == null)
				throw new ArgumentException("DataTable not found.", "dataSet");

			foreach(DataColumnDescriptor columnDescriptor in ColumnDescriptors)
				{
				if(!columnDescriptor.Persisted)
					dataTable.Columns.Remove(columnDescriptor.ColumnName);
				}
			return dataTable;
			}

		/// <summary>
		/// The base implementation leaves the row unchanged.
		/// </summary>
		public virtual void DefaultValues(ICommonDataService dataService, DataRow row)
			{
			}

		/// <summary>
		/// Collects history under the standard identity, which is the primary key text plus the
		/// identifier and description text. The list that GetStandardHistory returns is not used
		/// here, because the entries also go into context.HistoryCollection.
		/// </summary>
		public virtual void GetHistory([NotNull] HistoryContext context, [CanBeNull] Expression restriction, [CanBeNull] History parent)
			{
			GetStandardHistory(context, restriction, StandardIdentity);
			}

		/// <summary>
		/// Returns null when the entity has no identifier or when IdentifierName throws
		/// NotImplementedException or NotSupportedException. Callers can therefore treat a missing
		/// identifier and an unimplemented one the same way.
		/// </summary>
		[CanBeNull]
		private string GetIdentifierName()
			{
			if(HasIdentifier)
				{
				try
					{
					return IdentifierName;
					}
				catch(NotImplementedException)
					{
					}
				catch(NotSupportedException)
					{
					}
				}
			return null;
			}

		/// <summary>
		/// Builds a query expression that gives a row's display text. A string identifier column
		/// yields coalesce(identifier, ""). A separate string "description" column adds " - " plus
		/// its coalesced value, so "E1" and "Main" give "E1 - Main". Returns null when neither
		/// column applies.
		/// </summary>
		[CanBeNull]
		public virtual Expression GetIdentityScalarExpression(IDataService dataService)
			{
			Expression identifier = null;
			string identifierName = GetIdentifierName();
			if(!string.IsNullOrEmpty(identifierName))
				{
				DataColumnDescriptor descriptor = ColumnDescriptors[identifierName];
				if(descriptor != null && descriptor.Type == typeof(string))
					identifier = Expression.Coalesce(new FieldReference(descriptor.ColumnName), "");
				}
			DataColumnDescriptor descriptorOfDescription = ColumnDescriptors["description"];
			if(descriptorOfDescription != null && descriptorOfDescription.Type == typeof(string) && descriptorOfDescription.ColumnName != identifierName)
				{
				// When the identifier column is itself "description", the test above fails and the
				// description is not repeated.
				identifier = identifier is null
					? Expression.Coalesce(Fields.Description, "")
					: identifier + " - " + Expression.Coalesce(Fields.Description, "");
				}
			return identifier;
			}

		/// <summary>
		/// Read once, when the type is initialised, from the application config, with false as the
		/// default. When true, bookkeeping columns and unchanged values show up in field changes.
		/// </summary>
		private static readonly bool ShowAllHistoryFieldNames = AppConfigFile.GetKeyData("ShowAllHistoryFieldNames", false);

		/// <summary>
		/// Same naming rule as GetIdentityScalarExpression, applied to a fetched row. With no
		/// identifier text the name is the description alone. The primary key text stays null when
		/// the entity has no primary key name.
		/// </summary>
		private HistoryIdentity StandardIdentity(DataRow row)
			{
			string primaryKey = null;
			if(!string.IsNullOrEmpty(PrimaryKeyName))
				primaryKey = row[PrimaryKeyName].ToString();

			string standName = string.Empty;

			string identifierName = GetIdentifierName();
			if(!string.IsNullOrEmpty(identifierName))
				{
				DataColumnDescriptor descriptorOfIdentifier = ColumnDescriptors[identifierName];
				if(descriptorOfIdentifier != null && descriptorOfIdentifier.Type == typeof(string))
					standName = row[identifierName].ToString();
				}

			DataColumnDescriptor descriptorOfDescription = ColumnDescriptors["description"];
			if(descriptorOfDescription != null && descriptorOfDescription.Type == typeof(string) && descriptorOfDescription.ColumnName != identifierName)
				{
				if(string.IsNullOrEmpty(standName))
					standName = row[(string)descriptorOfDescription].ToString();
				else
					standName = standName + " - " + row[(string)descriptorOfDescription];
				}
			return new HistoryIdentity(this, primaryKey, standName);
			}

		/// <summary>
		/// Returns an empty list when the query throws ArgumentException. Rows are ordered by
		/// primary key and then action key, so the create row of an identity is normally met before
		/// its deletion row. The map below depends on that order.
		/// </summary>
		protected IList<History> GetStandardHistory(HistoryContext context, Expression restriction, Func<DataRow, HistoryIdentity> identityFormer)
			{
			DataTable historyTable;
			try
				{
				historyTable = context.DataService.QueryTable("History", new TableReference("History_Of_" + TableName).Restrict(restriction),
					new OrderingListElement[]
						{
						new FieldReference(PrimaryKeyName),
						new FieldReference(PublishedFields.HistoryActionKey)
						});
				}
			catch(ArgumentException)
				{
				return new List<History>();
				}
			List<History> parentlessHistory = new List<History>();
			Dictionary<HistoryIdentity, History> livingHistoryByIdentity = new Dictionary<HistoryIdentity, History>();
			foreach(DataRow historyRow in historyTable.Rows)
				{
				HistoryIdentity identity = identityFormer(historyRow);
				Func<string> relationEntityCaptioner = () => context.DataService.GetCaption(identity.Entity.TableName);

				// The Modified and Deleted bits are removed so that the remaining value names the
				// action shown for the update entry. Created|Modified becomes Created, which
				// selects GetCreatedFieldChanges below.
				HistoryActions historyAction = (HistoryActions)historyRow[PublishedFields.HistoryActionKey];
				bool isCreate = ((historyAction & HistoryActions.Created) == HistoryActions.Created);
				bool isRevision = ((historyAction & HistoryActions.Modified) == HistoryActions.Modified);
				bool isDeletion = ((historyAction & HistoryActions.Deleted) == HistoryActions.Deleted);
				if(isRevision)
					historyAction = historyAction ^ HistoryActions.Modified;
				if(isDeletion)
					historyAction = historyAction ^ HistoryActions.Deleted;

				History history = null;
				Changeset changeset;
				// The update changeset gives the main entry. If that changeset cannot be loaded,
				// no entry is added and history stays null.
				if(!historyRow.IsNull(PublishedFields.UpdateChangesetKey))
					{
					changeset = GetChangeset(context, (int)historyRow[PublishedFields.UpdateChangesetKey]);
					if(changeset != null)
						{
						history = new History(changeset, identity, relationEntityCaptioner, () => context.DataService.LanguageProvider.Language.GetDescription(historyAction),
							historyAction == HistoryActions.Created ? GetCreatedFieldChanges(context.DataService, historyRow) : GetFieldChanges(context.DataService, historyRow).ToList());
						parentlessHistory.Add(history);
						context.HistoryCollection.Add(history);
						}
					}
				// A revised row also gets a Modified entry under its revise changeset, which lists
				// the row's non-empty values with DBNull as the old value.
				if(isRevision && !historyRow.IsNull(PublishedFields.ReviseChangesetKey))
					{
					changeset = GetChangeset(context, (int)historyRow[PublishedFields.ReviseChangesetKey]);
					if(changeset != null)
						{
						history = new History(changeset, identity, relationEntityCaptioner,
							() => context.DataService.LanguageProvider.Language.GetDescription(HistoryActions.Modified),
							GetDeletedFieldChanges(context.DataService, historyRow));
						parentlessHistory.Add(history);
						context.HistoryCollection.Add(history);
						}
					}
				// Records the last entry built for this row, which may be null when no changeset
				// loaded. Later rows with the same identity overwrite it.
				if(isCreate)
					livingHistoryByIdentity[identity] = history;
				else if(isDeletion)
					{
					History existingHistory;
					livingHistoryByIdentity.TryGetValue(identity, out existingHistory);
					// A deletion whose creation was never seen gets a synthetic Created entry,
					// with no field changes, from its create changeset. This entry is stored so
					// that a further deletion row with the same identity does not add it again.
					if(existingHistory == null && !historyRow.IsNull(PublishedFields.CreateChangesetKey))
						{
						changeset = GetChangeset(context, (int)historyRow[PublishedFields.CreateChangesetKey]);
						if(changeset != null)
							{
							history = new History(changeset, identity, relationEntityCaptioner,
								() => context.DataService.LanguageProvider.Language.GetDescription(HistoryActions.Created), null);
							parentlessHistory.Add(history);
							context.HistoryCollection.Add(history);
							livingHistoryByIdentity[identity] = history;
							}
						}
					}
				}
			return parentlessHistory;
			}

		/// <summary>
		/// Checks the per-context cache first, so each revision is queried at most once when it
		/// exists.
		/// </summary>
		private static Changeset GetChangeset(HistoryContext context, int revision)
			{
			if(context.Changesets.Contains(revision))
				return context.Changesets[revision];

			// Left-joins the session pattern on its GUID and prefixes its columns with "usp__".
			// Each user field takes the changeset's own value and falls back to the session
			// pattern's value when that one is null.
			DataRow row = context.DataService.QueryRow(
				Entities.Changeset.Restrict(Fields.ChangesetKey == revision)

					.LeftJoin(new PhysicalTableReference("User_Session_Pattern")
						.Rename(new FieldReference[] { new FieldReference("client_application_name"), Fields.ProgramName })
						.DropAllBut(Fields.UserName, Fields.HostName, Fields.ProgramName, Fields.WindowsUserName, Fields.UserSessionPatternGuid)
						.Prefix(string.Empty, "usp__")
						.Rename(Fields.UserSessionPatternGuid.Prefix("usp__"), Fields.UserSessionPatternGuid),
					Fields.UserSessionPatternGuid)

					.CoalesceField(Fields.UserName, Fields.UserName.Prefix("usp__"))
					.CoalesceField(Fields.HostName, Fields.HostName.Prefix("usp__"))
					.CoalesceField(Fields.ProgramName, Fields.ProgramName.Prefix("usp__"))
					.CoalesceField(Fields.WindowsUserName, Fields.WindowsUserName.Prefix("usp__"))

					.DropAllBut(Fields.ResolvedEndDateUtc, Fields.UserName, Fields.HostName, Fields.ProgramName, Fields.WindowsUserName));
			// A missing changeset is not cached, so a later request for the same revision queries
			// again.
			if(row == null)
				return null;
			Changeset changeset = new Changeset(revision)
				{
				ResolvedEndDateUtc = (DateTime)row["resolved_end_date_utc"],
				UserName = row["user_name"].ToString(),
				HostName = row["host_name"].ToString(),
				ProgramName = row["program_name"].ToString(),
				WindowsUserName = row["windows_user_name"].ToString(),
				};
			context.Changesets.Add(changeset);
			return changeset;
			}

		/// <summary>
		/// Lazy iterator. It looks in the same history table for the partner row of historyRow. The
		/// partner's revise changeset equals this row's update changeset, and it shares the create
		/// changeset and primary key. Values from the partner are reported as new and values from
		/// historyRow as old.
		/// </summary>
		private IEnumerable<FieldHistory> GetFieldChanges(IDataService dataService, DataRow historyRow)
			{
			object updateChangesetKey = historyRow[PublishedFields.UpdateChangesetKey];
			object createChangesetKey = historyRow[PublishedFields.CreateChangesetKey];
			DataColumn primaryKey = null;
			if(!string.IsNullOrEmpty(PrimaryKeyName))
				primaryKey = historyRow.Table.Columns[PrimaryKeyName];
			bool found = false;
			foreach(DataRow row in historyRow.Table.Rows)
				{
				object reviseChangesetKey = row[PublishedFields.ReviseChangesetKey];
				object createChangesetKey2 = row[PublishedFields.CreateChangesetKey];
				// Entities without a primary key name never find a partner and always fall through
				// to the unknown-old-value branch.
				if(!Equals(row, historyRow) && Equals(updateChangesetKey, reviseChangesetKey) && Equals(createChangesetKey, createChangesetKey2) && primaryKey != null && Equals(historyRow[primaryKey], row[primaryKey]))
					{
					found = true;
					foreach(DataColumn column in row.Table.Columns)
						{
						string fieldName = column.ColumnName;
						if(!ColumnIgnoredForFieldChanges(fieldName))
							{
							object newValue = GetFriendlyValue(dataService, row, column);
							object oldValue = GetFriendlyValue(dataService, historyRow, column);
							if(ShowAllHistoryFieldNames || !Equals(newValue, oldValue))
								yield return new FieldHistory(dataService, TableName, fieldName, newValue, oldValue);
							}
						}
					}
				}
			// With no partner row, only non-null, non-empty values are reported, each with an
			// unknown old value.
			if(!found)
				{
				foreach(DataColumn column in historyRow.Table.Columns)
					{
					string fieldName = column.ColumnName;
					if(!ColumnIgnoredForFieldChanges(fieldName))
						{
						object newValue = GetFriendlyValue(dataService, historyRow, column);
						if(!Equals(DBNull.Value, newValue) && !Equals(string.Empty, newValue))
							yield return new UnknownOldValueFieldHistory(dataService, TableName, fieldName, newValue);
						}
					}
				}
			}

		/// <summary>
		/// Returns false for every column when ShowAllHistoryFieldNames is set, so the bookkeeping
		/// columns are then reported too.
		/// </summary>
		private static bool ColumnIgnoredForFieldChanges(string columnName)
			{
			return !ShowAllHistoryFieldNames
				&& (columnName == PublishedFields.HistoryAction
					|| columnName == PublishedFields.HistoryActionKey
					|| columnName == PublishedFields.UpdateChangesetKey
					|| columnName == PublishedFields.ReviseChangesetKey
					|| columnName == PublishedFields.CreateChangesetKey
					|| columnName == PublishedFields.ReviseDateUtc
					|| columnName == PublishedFields.CreateDateUtc
					|| columnName == "row_version");
			}

		/// <summary>
		/// Lists the row's values as new values with DBNull as the old value. Null and empty values
		/// are skipped unless all field names are shown.
		/// </summary>
		private IEnumerable<FieldHistory> GetDeletedFieldChanges(IDataService dataService, DataRow row)
			{
			foreach(DataColumn column in row.Table.Columns)
				{
				string fieldName = column.ColumnName;
				if(!ColumnIgnoredForFieldChanges(fieldName))
					{
					object newValue = GetFriendlyValue(dataService, row, column);
					if(ShowAllHistoryFieldNames || !Equals(DBNull.Value, newValue) && !Equals(string.Empty, newValue))
						yield return new FieldHistory(dataService, TableName, fieldName, newValue, DBNull.Value);
					}
				}
			}

		/// <summary>
		/// Mirrors GetDeletedFieldChanges with the arguments swapped: DBNull goes in the first
		/// value position and the row's value in the second.
		/// </summary>
		private IEnumerable<FieldHistory> GetCreatedFieldChanges(IDataService dataService, DataRow row)
			{
			foreach(DataColumn column in row.Table.Columns)
				{
				string fieldName = column.ColumnName;
				if(!ColumnIgnoredForFieldChanges(fieldName))
					{
					object newValue = GetFriendlyValue(dataService, row, column);
					if(ShowAllHistoryFieldNames || !Equals(DBNull.Value, newValue) && !Equals(string.Empty, newValue))
						yield return new FieldHistory(dataService, TableName, fieldName, DBNull.Value, newValue);
					}
				}
			}

		/// <summary>
		/// Converts a raw column value into something displayable. It checks in order: null, enum
		/// lookup table, integer foreign key to an entity with a primary key, byte array. Anything
		/// else comes back unchanged.
		/// </summary>
		private object GetFriendlyValue(IDataService dataService, DataRow row, DataColumn column)
			{
			if(row.IsNull(column))
				return DBNull.Value;

			string columnName = column.ColumnName;
			object value = row[column];

			string tableName = GetForeignKeyTableName(columnName);
			if(tableName != null)
				{
				// A value not defined in the mapped enum falls through to the foreign key handling
				// below.
				Type enumType = EnumerationTableMapping.EnumForTableName(tableName);
				if(enumType != null && Enum.IsDefined(enumType, value))
					return Enum.ToObject(enumType, value);
				}
			int? intValue = value as int?;
			IEntity entityOfUniqueKey;
			if(intValue != null && IsForeignKey(dataService, columnName, out entityOfUniqueKey))
				{
				EntityBase entity = entityOfUniqueKey as EntityBase;
				if(entity != null && !string.IsNullOrEmpty(entity.PrimaryKeyName))
					{
					// The entity's own primary key column is not resolved into its own identifier.
					// A self-referencing foreign key column still is.
					if(entity != this || columnName != entity.PrimaryKeyName)
						{
						Expression identifier = entity.GetIdentityScalarExpression(dataService);
						if(identifier is not null)
							return new HistoryValueCalculation(() =>
								{
								FieldReference primaryKeyFieldReference = new FieldReference(entity.PrimaryKeyName);
								FieldReference identityFieldReference = new FieldReference("_id_");
								return dataService.QueryScalar(new TableReference(entity.TableName)
									.Restrict(primaryKeyFieldReference == intValue.Value)
									.Extend(identityFieldReference, identifier)
									.DropAllBut(identityFieldReference)) as string;
								}, value);
						}
					}
				}
			// Bytes become uppercase hex with no separators: { 0x0A, 0xFF } gives "0AFF".
			byte[] byteArray = value as byte[];
			if(byteArray != null)
				return BitConverter.ToString(byteArray).Replace("-", "");
			return value;
			}

		/// <summary>
		/// For a column name without the "_KEY" form, entityOfUniqueKey is set to null and false is
		/// returned without asking the data service.
		/// </summary>
		public static bool IsForeignKey(ICommonDataService dataService, string columnName, out IEntity entityOfUniqueKey)
			{
			string foreignKeyTableName = GetForeignKeyTableName(columnName);
			if(foreignKeyTableName != null)
				return dataService.TryGetEntity(foreignKeyTableName, out entityOfUniqueKey);
			entityOfUniqueKey = null;
			return false;
			}

		[CanBeNull]
		private static string GetForeignKeyTableName(string columnName)
			{
			// The suffix test is ordinal and case-sensitive. The table name is the text after the
			// last "__", or from the start if there is none. "update__staff_KEY" gives start 8 and
			// length 17 - 8 - 4 = 5, which is "staff". "entity_KEY" gives "entity".
			const string KEY = "_KEY";
			if(columnName.EndsWith(KEY, StringComparison.Ordinal))
				{
				int startIndex = columnName.LastIndexOf("__", System.StringComparison.Ordinal);
				if(startIndex < 0)
					startIndex = 0;
				else
					startIndex = startIndex + 2;
				return columnName.Substring(startIndex, columnName.Length - startIndex - KEY.Length);
				}
			return null;
			}
		}
	}
