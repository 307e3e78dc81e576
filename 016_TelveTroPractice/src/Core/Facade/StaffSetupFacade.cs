/*
 * Holds one staff member's records in a single in-memory DataSet: the staff row, its rate tables,
 * billing rates, area ratings, security groups and target ranges. Contact, benefit and custom
 * field data come through child facades that share the same DataSet and the dirty handlers
 * overridden here. Load fetches the staff row with its related tables and merges them in, Validate
 * runs every entity check, and Delete removes the staff and its contact before saving. Column and
 * row change events feed dirty tracking, which is suspended while loading. Benefit balances are
 * recomputed in memory from entry rows against the firm's benefit year dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// The facade is itself the DataSet, so Tables, Merge, Update, AcceptChanges and RejectChanges
	/// used below act on the same tables the child facades were given.
	/// </summary>
	public class StaffSetupFacade : SetupFacade
	{
		[NotNull]
		private readonly DataTable _staffTable;
		[NotNull]
		private readonly DataTable _staffRateTableTable;
		[NotNull]
		private readonly DataTable _staffBillingRateTable;
		[NotNull]
		private readonly DataTable _staffAreaRatingTable;
		[NotNull]
		private readonly DataTable _staffSecurityGroupTable;
		[NotNull]
		private readonly DataTable _staffTargetRangeTable;

		/// <summary>
		/// Entity singletons add their table schemas in the constructor and supply table and key
		/// names to Load.
		/// </summary>
		private readonly StaffEntity _staffEntity = StaffEntity.Instance;
		private readonly StaffRateTableEntity _staffRateTableEntity = StaffRateTableEntity.Instance;
		private readonly StaffBillingRateEntity _staffBillingRateEntity = StaffBillingRateEntity.Instance;
		private readonly StaffSecurityGroupEntity _staffSecurityGroupEntity = StaffSecurityGroupEntity.Instance;
		private readonly StaffAreaRatingEntity _staffAreaRatingEntity = StaffAreaRatingEntity.Instance;

		[NotNull]
		private readonly ContactSetupFacade _contactSetupFacade;
		[NotNull]
		private readonly StaffBenefitSetupFacade _staffBenefitSetupFacade;
		[NotNull]
		private readonly CustomFieldSetupFacade _customFieldSetupFacade;
		/// <summary>
		/// Set by every Load call, even when no staff row is found; zero means nothing has been
		/// loaded, and the security group refresh reloads only when it is non-zero.
		/// </summary>
		private int _lastLoadedPrimaryKey;
		/// <summary>
		/// Makes Dispose run its body once, so the static event is unsubscribed and the custom
		/// field facade disposed a single time.
		/// </summary>
		private bool _isDisposed;

		public StaffSetupFacade()
		{
			// Returning here leaves the table fields and child facades null.
			if(ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			// Schemas must be in place before the table lookups below; the target range table
			// arrives through Merge from its own schema DataSet, together with its relations.
			_staffEntity.FillSchema(this, false);
			_staffRateTableEntity.FillSchema(this, false);
			_staffBillingRateEntity.FillSchema(this, false);
			_staffAreaRatingEntity.FillSchema(this, false);
			_staffSecurityGroupEntity.FillSchema(this, false);
			EntityBase.BuildSchema(this, LinksControlData.RequiredEntities);
			Merge(GetStaffTargetSchema());

			// Each null-forgiving lookup relies on the schema steps above having created a table
			// of that name.
			_staffTable = Tables[StaffEntity._TableName]!;
			_staffRateTableTable = Tables[StaffRateTableEntity._TableName]!;
			_staffBillingRateTable = Tables[StaffBillingRateEntity._TableName]!;
			_staffAreaRatingTable = Tables[StaffAreaRatingEntity._TableName]!;
			_staffSecurityGroupTable = Tables[StaffSecurityGroupEntity._TableName]!;
			_staffTargetRangeTable = Tables[StaffTargetRangeEntity._TableName]!;

			// Both keys are allowed to be null in memory, overriding the schema, so area rating
			// rows can exist without them.
			_staffAreaRatingTable.Columns[StaffAreaRatingEntity.StaffSkillAreaKey.ColumnName]!.AllowDBNull = true;
			_staffAreaRatingTable.Columns[StaffAreaRatingEntity.StaffSkillRatingKey.ColumnName]!.AllowDBNull = true;

			// Each child facade is handed this DataSet and the overridden dirty handlers, so the
			// suspension and filtering rules below also reach the child tables.
			_contactSetupFacade = new ContactSetupFacade(this, ColumnChangedDirty, RowChangedDirty);
			_staffBenefitSetupFacade = new StaffBenefitSetupFacade(this, ColumnChangedDirty, RowChangedDirty);
			_customFieldSetupFacade = new CustomFieldSetupFacade(this, "Staff", ColumnChangedDirty, RowChangedDirty);
		}

		public DataTable StaffBillingRateTable
		{
			get
			{
				return _staffBillingRateTable;
			}
		}

		public DataTable StaffAreaRatingTable
		{
			get
			{
				return _staffAreaRatingTable;
			}
		}

		public DataTable StaffRateTableTable
		{
			get
			{
				return _staffRateTableTable;
			}
		}

		public DataTable StaffSecurityGroupTable
		{
			get
			{
				return _staffSecurityGroupTable;
			}
		}

		public DataTable StaffTable
		{
			get
			{
				return _staffTable;
			}
		}

		public DataTable StaffTargetRangeTable
		{
			get
			{
				return _staffTargetRangeTable;
			}
		}

		public void ClearData()
		{
			// Constraints are off while clearing so related tables can be emptied in any order;
			// turning them back on at the end checks what remains.
			EnforceConstraints = false;
			StaffTable.Clear();
			StaffRateTableTable.Clear();
			StaffBillingRateTable.Clear();
			StaffAreaRatingTable.Clear();
			StaffSecurityGroupTable.Clear();
			_staffTargetRangeTable.Clear();
			// Staff_Locator and Legacy_Contact_Portal_Mapping are looked up by name and may be
			// absent, so each is cleared only when present.
			DataTable? staffLocatorTable = Tables["Staff_Locator"];
			if(staffLocatorTable != null) staffLocatorTable.Clear();
			_contactSetupFacade.ClearData();
			_staffBenefitSetupFacade.ClearData();
			_customFieldSetupFacade.ClearData();

			LinksControlData.ClearData(this);

			DataTable? portalMappingTable = Tables["Legacy_Contact_Portal_Mapping"];
			portalMappingTable?.Clear();

			EnforceConstraints = true;
		}

		/// <summary>
		/// Returns false with no changes when no current staff row has the key. The print option
		/// reset is saved on its own before this DataSet is saved, so RejectChanges after a failed
		/// save does not undo it.
		/// </summary>
		public bool Delete(int primaryKey)
		{
			// CurrentRows excludes rows already marked deleted, so deleting the same key twice
			// returns false the second time.
			DataView staffView = new DataView(Tables[StaffEntity._TableName]!, String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffEntity.StaffKey, primaryKey), String.Empty, DataViewRowState.CurrentRows);
			if(staffView.Count == 0)
			{
				return false;
			}

			// The linked contact is deleted before the staff row. A null contact key skips the
			// contact delete.
			Object contactKey = staffView[0]["contact_KEY"];
			if(contactKey != DBNull.Value)
			{
				_contactSetupFacade.Delete((int)contactKey);
			}
			if(staffView.Count > 0)
			{
				staffView[0].Delete();
			}

			//Reset the FCS staff pointer on print options that refer to this staff
			DataSet printOptionDataSet = InvariantCulture.NewDataSet();
			PrintOptionEntity.Instance.FillSchema(printOptionDataSet, false);
			// Loads only print options whose FcsStaffKey is this staff and whose StaffKey is a
			// different staff; the & combines the two conditions into one query.
			DataService.CreateDataAdapter(printOptionDataSet, PrintOptionEntity._TableName)
				.Fill(printOptionDataSet, Fields.FcsStaffKey == primaryKey & Fields.StaffKey != primaryKey);

			foreach(DataRow printOptionRow in printOptionDataSet.Tables[PrintOptionEntity._TableName]!.Rows)
			{
				printOptionRow[PrintOptionEntity.FcsStaffKey] = DBNull.Value;
			}

			DataService.Update(printOptionDataSet);

			// On a successful save, AcceptChanges turns the deletions into committed state and the
			// dirty flag is cleared.
			if(Update())
			{
				AcceptChanges();
				SetDirty(false);
				return true;
			}

			RejectChanges();
			SetDirty(false);
			// On failure, pending changes are discarded and the method reports failure.
			return false;
		}

		public void AddStaffBenefits(int staffKey)
		{
			StaffBenefit.CreateMissingStaffBenefitsByStaffKey(DataService, this, staffKey);
		}

		/// <summary>
		/// Entries are written into the Staff_Benefit_Entry table, which must already exist, using
		/// the firm's current benefit year bounds.
		/// </summary>
		public void GenerateStaffBenefitEntries(bool useEffectiveDate, DateTime? dateHired, int? staffLevel, DataRow staffBenefitRow)
		{
			StaffBenefitEntry.GenerateBenefitEntries(
				DataService, FirmSettings.Instance.BenefitYearBeginDate, FirmSettings.Instance.BenefitYearEndDate, useEffectiveDate,
				dateHired, staffLevel, staffBenefitRow, Tables[StaffBenefitEntryEntity._TableName]!);
		}

		/// <summary>
		/// A count that comes back null, or as any type other than int, becomes 0 through the as
		/// int? conversion.
		/// </summary>
		public int GetAccruableBenefitByMonthCount(int benefitKey)
		{
			Expression query = Entities.AccruableBenefitAllowanceByMonth.Restrict(Fields.BenefitKey == benefitKey).SummarizeBy(new FieldReference("count").DefinedAs(Expression.Count()));

			int? count = DataService.QueryScalar(query) as int?;

			return count.GetValueOrDefault();
		}

		/// <summary>
		/// True when an allowance row exists for that benefit and staff level pair.
		/// </summary>
		public bool IsStaffLevelValid(int benefitKey, int staffLevelKey)
		{
			Expression query =
				Entities.AccruableBenefitAllowanceByStaffLevel.Restrict(Fields.BenefitKey == benefitKey & Fields.StaffLevelKey == staffLevelKey);
			return DataService.Exists(query);
		}

		/// <summary>
		/// The staff key is cast directly, so it must hold an int; the hire date may be null.
		/// </summary>
		public void GenerateStaffBenefitEntriesByMonth(DataRow staffRow, bool useEffectiveDate)
		{
			StaffBenefitEntry.GenerateBenefitEntriesByMonth(
				DataService, FirmSettings.Instance.BenefitYearBeginDate, FirmSettings.Instance.BenefitYearEndDate, useEffectiveDate,
				(int)staffRow[StaffEntity.StaffKey], StaffBenefitEntry.GetNullableDateTime(staffRow[StaffEntity.DateHired]),
				Tables[StaffBenefitEntity._TableName]!, Tables[StaffBenefitEntryEntity._TableName]!);
		}

		public void GenerateStaffBenefitEntriesByStaffLevel(DataRow staffRow, bool useEffectiveDate)
		{
			StaffBenefitEntry.GenerateBenefitEntriesByStaffLevel(
				DataService, FirmSettings.Instance.BenefitYearBeginDate, FirmSettings.Instance.BenefitYearEndDate, useEffectiveDate,
				(int)staffRow[StaffEntity.StaffKey], StaffBenefitEntry.GetNullableInt(staffRow[StaffEntity.StaffLevelKey]),
				Tables[StaffBenefitEntity._TableName]!, Tables[StaffBenefitEntryEntity._TableName]!);
		}

		/// <summary>
		/// Each benefit row of the staff that is not already false, including a DBNull Active value
		/// since false.Equals(DBNull) is false, is set inactive and has its entries regenerated
		/// with no effective date, hire date or level.
		/// </summary>
		public void MakeInactiveByStaffKey(Object staffKey)
		{
			DataTable? staffBenefitTable = Tables[StaffBenefitEntity._TableName];
			if(staffBenefitTable != null)
			{
				// The key object is formatted into the filter text as given.
				String filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffBenefitEntity.StaffKey, staffKey);
				DataRow[] updatableRows = staffBenefitTable.Select(filter);

				foreach(DataRow updatableRow in updatableRows)
				{
					Object active = updatableRow[StaffBenefitEntity.Active]!;
					if(false.Equals(active))
					{
						continue;
					}

					updatableRow[StaffBenefitEntity.Active] = false;
					GenerateStaffBenefitEntries(false, null, null, updatableRow);
				}
			}
		}

		public void Load(int primaryKey, bool preserveChanges)
		{
			// Dirty tracking is off for the whole load so merged rows do not mark the facade as
			// changed.
			IsDirtySuspended = true;

			_lastLoadedPrimaryKey = primaryKey;
			// One call returns the staff row and the four related tables, all restricted by the
			// staff primary key.
			DataSet dataSet = DataService.Get(_staffEntity.TableName,
				RelatedTableInfo.BuildArray(_staffRateTableEntity.TableName, _staffBillingRateEntity.TableName, _staffAreaRatingEntity.TableName, _staffSecurityGroupEntity.TableName),
				NameValuePair.Build(_staffEntity.PrimaryKeyName, primaryKey)
			);

			// When the staff row is not found, nothing is merged and the current in-memory data
			// stays as it is.
			if(dataSet.Tables[StaffEntity._TableName]!.Rows.Count > 0)
			{
				RemoveDeletedRows(_staffRateTableTable, dataSet.Tables[StaffRateTableEntity._TableName]!,
				                  StaffRateTableEntity.StaffRateTableKey, String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffRateTableEntity.StaffKey, primaryKey));
				// Unlike the other three calls, the billing rate call passes no filter restricting
				// rows to this staff.
				RemoveDeletedRows(_staffBillingRateTable, dataSet.Tables[StaffBillingRateEntity._TableName]!, StaffBillingRateEntity.StaffBillingRateKey, null);
				RemoveDeletedRows(_staffAreaRatingTable, dataSet.Tables[StaffAreaRatingEntity._TableName]!,
						  StaffAreaRatingEntity.StaffAreaRatingKey, String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffAreaRatingEntity.StaffKey, primaryKey));
				RemoveDeletedRows(_staffSecurityGroupTable, dataSet.Tables[StaffSecurityGroupEntity._TableName]!,
				                  StaffSecurityGroupEntity.StaffSecurityGroupKey, String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", StaffSecurityGroupEntity.StaffKey, primaryKey));

				// A null contact key skips the contact load.
				Object contactKey = dataSet.Tables[StaffEntity._TableName]!.Rows[0]["contact_KEY"]!;
				if(contactKey != DBNull.Value)
				{
					_contactSetupFacade.Load((int)contactKey, preserveChanges, true, false);
				}

				ClientSetupFacade.Merge(dataSet, this, preserveChanges);
				_staffBenefitSetupFacade.LoadByStaffKey(primaryKey);
				_customFieldSetupFacade.Load(primaryKey, preserveChanges);

				// Target ranges are filled into a fresh schema DataSet restricted to this staff,
				// then merged in with the same preserveChanges rule.
				DataSet staffTargetSchema = GetStaffTargetSchema();
				var da = DataService.CreateDataAdapter(staffTargetSchema, StaffTargetRangeEntity._TableName);

				da.Fill(staffTargetSchema, Fields.StaffKey == primaryKey);

				ClientSetupFacade.Merge(staffTargetSchema, this, preserveChanges);
			}

			IsDirtySuspended = false;
		}

		public void LoadStaffBenefits(int staffKey)
		{
			IsDirtySuspended = true;
			// The finally block resumes dirty tracking even if the benefit load throws.
			try
			{
				_staffBenefitSetupFacade.LoadByStaffKey(staffKey);
			}
			finally
			{
				IsDirtySuspended = false;
			}
		}

		/// <summary>
		/// Used both by the constructor, to add the target range table and relations, and by Load,
		/// as an empty fill target.
		/// </summary>
		private static DataSet GetStaffTargetSchema()
		{
			DataSet? dataSet = InvariantCulture.NewDataSet();
			StaffTargetRangeEntity.Instance.FillSchema(dataSet, false);
			StaffTargetRangeEntity.Instance.AddRelations(dataSet);
			return dataSet;
		}

		protected override void ColumnChangedDirty(object? sender, DataColumnChangeEventArgs e)
		{
			// Changes made while suspended, or on rows not yet in a table, are ignored.
			if(IsDirtySuspended || e.Row.RowState == DataRowState.Detached)
			{
				return;
			}

			// Setting the contact key on a newly added staff row does not mark the facade dirty;
			// any other column of that row does.
			if(e.Row.RowState == DataRowState.Added && e.Row.Table.TableName == StaffEntity._TableName && e.Column.ColumnName == StaffEntity.ContactKey)
			{
				return;
			}

			base.ColumnChangedDirty(sender, e);
		}

		protected override void RowChangedDirty(object? sender, DataRowChangeEventArgs e)
		{
			// && binds tighter than ||, so the proposed-version test applies only to Modified
			// rows: a Modified row with no proposed version is ignored.
			if(IsDirtySuspended || e.Row.RowState == DataRowState.Modified && !e.Row.HasVersion(DataRowVersion.Proposed))
			{
				return;
			}

			// When a child row is deleted in any table but these three, each unchanged parent row
			// gets its first writable column assigned to itself, which moves the parent to the
			// Modified state; the Original version is used because a deleted row has no current
			// version.
			if(e.Row.RowState == DataRowState.Deleted && !e.Row.Table.TableName.Equals(AdditionalContactEntity._TableName, StringComparison.Ordinal) &&
				!e.Row.Table.TableName.Equals(StaffBenefitEntryEntity._TableName, StringComparison.Ordinal) && !e.Row.Table.TableName.Equals(StaffTargetRangeEntity._TableName, StringComparison.Ordinal))
			{
				foreach(DataRelation relation in e.Row.Table.ParentRelations)
				{
					foreach(DataRow row in e.Row.GetParentRows(relation, DataRowVersion.Original))
					{
						if(row.RowState == DataRowState.Unchanged)
						{
							foreach(DataColumn column in row.Table.Columns)
							{
								if(!column.ReadOnly)
								{
									row[column] = row[column];
									break;
								}
							}
						}
					}
				}
			}

			base.RowChangedDirty(sender, e);
		}

		protected override void OnInitialize()
		{
			// The data service must be set before relations are added, since AddRelations receives
			// it.
			DataService = ServiceManager.CurrentDataService!;
			EntityTools.AddRelations(DataService, this);

			_contactSetupFacade.Initialize();
			_staffBenefitSetupFacade.Initialize();
			_customFieldSetupFacade.Initialize();

			_staffTable.ColumnChanged += ColumnChangedDirty;
			_staffRateTableTable.ColumnChanged += ColumnChangedDirty;
			_staffBillingRateTable.ColumnChanged += ColumnChangedDirty;
			_staffAreaRatingTable.ColumnChanged += ColumnChangedDirty;
			_staffSecurityGroupTable.ColumnChanged += ColumnChangedDirty;
			_staffTargetRangeTable.ColumnChanged += ColumnChangedDirty;

			// RowDeleted is hooked on five tables but RowChanged on only three; the staff table
			// gets column events alone here.
			_staffRateTableTable.RowDeleted += RowChangedDirty;
			_staffBillingRateTable.RowDeleted += RowChangedDirty;
			_staffAreaRatingTable.RowDeleted += RowChangedDirty;
			_staffSecurityGroupTable.RowDeleted += RowChangedDirty;
			_staffTargetRangeTable.RowDeleted += RowChangedDirty;

			_staffRateTableTable.RowChanged += RowChangedDirty;
			_staffBillingRateTable.RowChanged += RowChangedDirty;
			_staffAreaRatingTable.RowChanged += RowChangedDirty;

			// These null-forgiving lookups expect the schema built in the constructor to include
			// the link tables.
			RegisterChangedDirty(Tables[LinkGroupEntity._TableName]!, ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[LinkEntity._TableName]!, ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[InteractionLinkEntity._TableName]!, ColumnChangedDirty, RowChangedDirty);


			// A static event holds a reference to this instance until Dispose removes the handler.
			SecurityGroupSetupFacade.FacadeUpdated += SecurityGroupSetupFacade_FacadeUpdated;
			base.OnInitialize();
		}

		public override bool Validate(DataSet dataSet)
		{
			// Each validator is called before && valid is evaluated, so every check runs even
			// after an earlier one fails.
			Boolean valid = new Staff(dataSet, DataService).DataValidation();
			valid = new StaffRateTable(dataSet, DataService).DataValidation() && valid;
			valid = new StaffBillingRate(dataSet, DataService).DataValidation() && valid;
			valid = new StaffSecurityGroup(dataSet, DataService).DataValidation() && valid;
			valid = new StaffAreaRating(dataSet, DataService).DataValidation() && valid;

			valid = _contactSetupFacade.Validate(dataSet) && valid;
			valid = _staffBenefitSetupFacade.Validate(dataSet) && valid;
			valid = _customFieldSetupFacade.Validate(dataSet) && valid;

			return valid;
		}

		public void UpdateBenefitBalances(int? staffBenefitKey)
		{
			// A null key does nothing, as ComputeBenefitBalances returns at once.
			ComputeBenefitBalances(this, staffBenefitKey);
		}

		/// <summary>
		/// Recomputes the balances of every staff benefit row that is not deleted.
		/// </summary>
		public void UpdateBenefitBalances()
		{
			foreach(DataRow staffBenefitRow in Tables["Staff_Benefit"]!.Rows)
			{
				if(staffBenefitRow.RowState != DataRowState.Deleted && staffBenefitRow.RowState != DataRowState.Detached)
				{
					ComputeBenefitBalances(this, (int)staffBenefitRow[StaffBenefitEntity.StaffBenefitKey]);
				}
			}
		}

		public static void ComputeBenefitBalances(DataSet benefitDataSet, int? staffBenefitKey)
		{
			// Works on any DataSet holding Staff_Benefit, which needs a primary key for Rows.Find,
			// and Staff_Benefit_Entry; a null key or an unknown row leaves everything unchanged.
			if(!staffBenefitKey.HasValue)
			{
				return;
			}

			FirmSettings firmSettings = FirmSettings.Instance;
			DateTime yearBeginDate = firmSettings.BenefitYearBeginDate;
			DateTime yearEndDate = firmSettings.BenefitYearEndDate;
			DateTime today = DateTime.Today;

			DataRow? staffBenefitRow = benefitDataSet.Tables["Staff_Benefit"]!.Rows.Find(staffBenefitKey.Value);

			if(staffBenefitRow == null)
			{
				return;
			}

			decimal totalUsed = 0m;
			decimal previousEarned = 0m;
			decimal totalEarned = 0m;
			decimal totalOfEarnedEntries = 0m;
			decimal remaining = 0;

			//get the remaining up until now from the staff benefit
			if(DataSetTools.GetMostRecentValue(staffBenefitRow, StaffBenefitEntity.Remaining) is decimal remainingYtd)
			{
				remaining = remainingYtd;
			}

			// Entries are matched on their most recent staff benefit key, so an entry whose key
			// was edited but not yet saved is counted under its new benefit.
			IEnumerable<DataRow> entryEnumerator = DataSetToolsInPractice.RowsOfTable(benefitDataSet, "Staff_Benefit_Entry").Where(
				r => DataSetTools.GetMostRecentValue(r, StaffBenefitEntryEntity.StaffBenefitKey).Equals(staffBenefitKey.Value));
			foreach(DataRow benefitEntryRow in entryEnumerator)
			{
				if(benefitEntryRow.RowState == DataRowState.Deleted || benefitEntryRow.RowState == DataRowState.Detached)
				{
					continue;
				}

				// Both casts need a non-null entry date and hours on every matching entry.
				DateTime entryDate = (DateTime)DataSetTools.GetMostRecentValue(benefitEntryRow, StaffBenefitEntryEntity.EntryDate)!;
				decimal entryHours = (decimal)DataSetTools.GetMostRecentValue(benefitEntryRow, StaffBenefitEntryEntity.Hours)!;

				// Example: stored Remaining 10; entries of 8 before the year begins, +16 and -4 in
				// the year up to today, +8 later this year. Then previousEarned 8,
				// totalOfEarnedEntries 16, totalUsed -4, totalEarned 12, remaining 18.
				if(entryDate < yearBeginDate)
				{
					//If we have an entry that is older than the beginning date, it happened pre-new benefit year and needs to be credited to the balance
					previousEarned += entryHours;
					continue;
				}

				// Entries after today, or after the year end, fall through to the remaining total.
				if(entryDate >= yearBeginDate && entryDate <= today && entryDate <= yearEndDate)
				{
					//All entries in the current benefit year are earned as of today
					totalOfEarnedEntries += entryHours < 0m ? 0m : entryHours;
					totalUsed += entryHours < 0m ? entryHours : 0m;
					totalEarned += entryHours;
					continue;
				}

				//this entry is in the future and will move the remaining
				remaining += entryHours;
			}

			// UsedYtd is zero or negative, as only negative hours are summed into it; BalanceYtd
			// adds pre-year hours to the net current-year hours, giving 20 in the example above.
			staffBenefitRow[StaffBenefitEntity.EarnedYtd] = totalOfEarnedEntries;
			staffBenefitRow[StaffBenefitEntity.UsedYtd] = totalUsed;
			staffBenefitRow[StaffBenefitEntity.BalanceYtd] = totalEarned + previousEarned;
			staffBenefitRow[StaffBenefitEntity.Remaining] = remaining;
			staffBenefitRow.EndEdit();
		}

		protected override void Dispose(bool disposing)
		{
			if(_isDisposed)
			{
				return;
			}

			// Only the custom field facade is disposed here; the static handler is removed so this
			// instance no longer receives updates.
			if(disposing)
			{
				_customFieldSetupFacade.Dispose();

				SecurityGroupSetupFacade.FacadeUpdated -= SecurityGroupSetupFacade_FacadeUpdated;
			}

			base.Dispose(disposing);
			_isDisposed = true;
		}

		private void SecurityGroupSetupFacade_FacadeUpdated(object? sender, EventArgs args)
		{
			// Reloads the last staff, passing IsDirty as preserveChanges, so unsaved edits are
			// kept when the facade is dirty.
			if(_lastLoadedPrimaryKey != default)
			{
				Load(_lastLoadedPrimaryKey, IsDirty);
			}
		}

		public int GetStaffUniqueKey()
		{
			// The identifier comes from the data service for the staff entity, not from the rows
			// held in memory.
			return DataService.AllocateUniqueIdentifier(StaffEntity.Instance);
		}
	}
}
