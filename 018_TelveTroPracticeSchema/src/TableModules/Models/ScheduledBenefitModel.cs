/*
 * Exposes a scheduled benefit as properties over a Schedule_Item row and its staff assignment
 * rows, reading and writing columns through the base GetValue and SetValue helpers. A status
 * change also updates the parent ScheduleItemModel's open flag and the approval fields. StaffKey
 * and StaffDescription work only on the first staff assignment. FillSchema builds the DataSet with
 * two extra display columns. The DataSourceRow setter checks that the row's DataSet holds the
 * named tables before passing the row to the base.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.Common.Models;
using System.Data;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	/// <summary>
	/// A model that provides support for the Scheduled Benefit view.
	/// This view allows a user to schedule a Benefit. Scheduled Benefits are an extension to the Schedule_Item
	/// table that adds this functionality to that view.
	/// </summary>
	public class ScheduledBenefitModel : ScheduleItemGroupModel
	{
		/// <summary>
		/// The data processing instruction to the DataTable that is used to fill the approved staff description column.
		/// </summary>
		public const string ApprovedStaffDescriptionColumnName = "approved__staff_KEY.description";

		/// <summary>
		/// The name of the data bound column that is used to display the description of the Staff member that is staffing this schedule item.
		/// </summary>
		public const string StaffDescriptionColumnName = "Staff__description";


		#region Public Properties (9)

		[FieldPropertyMapping("approved__staff_KEY")]
		public int? ApprovedStaffKey
		{
			get => GetValue_NullableInt(ScheduleItemEntity.ApprovedStaffKey);
			set => SetValue_NullableInt(ScheduleItemEntity.ApprovedStaffKey, value);
		}

		[FieldPropertyMapping("approved_date")]
		public DateTime? ApprovedDate
		{
			get => GetValue_NullableDateTime(ScheduleItemEntity.ApprovedDate);
			set => SetValue_NullableDateTime(ScheduleItemEntity.ApprovedDate, value);
		}

		public const string BenefitKeyPropertyName = "BenefitKey";
		[FieldPropertyMapping("benefit_KEY")]
		public virtual int? BenefitKey
		{
			get => GetValue_NullableInt(ScheduleItemEntity.BenefitKey);
			set => SetValue_NullableInt(ScheduleItemEntity.BenefitKey, value);
		}

		[FieldPropertyMapping("scheduled_benefit_status_KEY")]
		public virtual int ScheduledBenefitStatusKey
		{
			get => GetValue_Int(ScheduleItemEntity.ScheduledBenefitStatusKey);
			set
			{
				// Nothing happens when the value is unchanged, so assigning the current status
				// again keeps the existing approval date and staff.
				if (ScheduledBenefitStatusKey != value)
				{
					SetValue_Int(ScheduleItemEntity.ScheduledBenefitStatusKey, value);
					
					// The cast has no range check; a value outside the enum counts as neither
					// Approved nor NoLongerOffered, so it reopens the item and clears the
					// approval.
					var status = (ScheduledBenefitStatus) value;
					ScheduleItemModel.IsOpen = status != ScheduledBenefitStatus.NoLongerOffered;
					// Example: Approved stamps today's date and the signed-in staff key, while any
					// other status clears both fields; only NoLongerOffered sets IsOpen to false.
					if (status == ScheduledBenefitStatus.Approved)
					{
						ApprovedDate = DateTime.Today;
						ApprovedStaffKey = DataService.Authorization.StaffKey;
					}
					else
					{
						ApprovedDate = null;
						ApprovedStaffKey = null;
					}
				}
			}
		}
		
		public string ApprovedStaffDescription
		{
			// The column is looked up on the schedule item's table, and an empty string is
			// returned when it is missing or its value is null.
			get => ScheduleItemModel.DataSourceRow.Table.Columns.Contains(ApprovedStaffDescriptionColumnName) ? GetValue_String(ApprovedStaffDescriptionColumnName) ?? string.Empty : string.Empty;
		}


		public int? StaffKey
		{
			// Null when ScheduleItemModel is null or has no assignments; otherwise the first
			// assignment's staff key.
			get => ScheduleItemModel?.StaffAssignments.Count > 0 ? (int?) ScheduleItemModel.StaffAssignments[0].StaffKey : null;
			set
			{
				if (value != StaffKey)
				{
					// The staff is replaced, not edited: each assignment at the head of the list
					// is deleted and unmapped, then a single new one is added for a non-null
					// value, and null leaves none.
					while (ScheduleItemModel.StaffAssignments.Count > 0)
					{
						var assignment = ScheduleItemModel.StaffAssignments[0];
						assignment.DeleteRecord();
						RemoveSubPropertyMaps(assignment);
					}

					if (value != null)
					{
						var assignment = ScheduleItemModel.AddStaffAssignment(value.Value);
						// The map links this model's StaffKey property to the new assignment's
						// StaffKey property.
						AddSubPropertyMap(assignment, StaffKeyPropertyName, StaffKeyPropertyName);
					}
				}
			}
		}

		public string StaffDescription
		{
			// Reads the display column that FillSchema adds to Schedule_Item_Assignment; the
			// setter does nothing when there is no assignment.
			get => ScheduleItemModel?.StaffAssignments.Count > 0 ? ScheduleItemModel.StaffAssignments[0].DataSourceRow.Field<string>(StaffDescriptionColumnName) : null;
			set
			{
				if (ScheduleItemModel?.StaffAssignments.Count > 0)
					ScheduleItemModel.StaffAssignments[0].DataSourceRow.SetField(StaffDescriptionColumnName, value);
			}
		}
		
		#endregion

		public override DataRow DataSourceRow
		{
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				// Check to make sure it has all the tables we require
				var requiredTables = new[] {"Schedule_Item", "Schedule_Item", "Schedule_Item_Assignment"};
				// Despite its name, this variable holds the row's DataSet, and each required table
				// name is looked up in it.
				var table = value.Table.DataSet;
				foreach (var tableName in requiredTables)
				{
					if (table.Tables[tableName] == null)
						throw new InvalidOperationException(StringFormatter.Format("This model requires the {0} table to be present in the DataSourceRow's DataSet.", tableName));
				}

				base.DataSourceRow = value;
			}
		}

		public override string this[string propertyName]
		{
			get
			{
				var dr = DataSourceRow;
				if (dr != null)
				{
					// Example: "ApprovedDate" maps to its Schedule_Item column, and that column's
					// error text is returned; unmapped names give an empty string and fall through
					// to the base indexer.
					var columnName = PropertyToColumn(propertyName);
					if (columnName.Length > 0 && dr.Table.Columns.Contains(columnName))
						return dr.GetColumnError(columnName);
				}

				return base[propertyName];
			}
		}

		public static DataSet FillSchema(ICommonDataService dataService)
		{
			var app = dataService;
			var culture = app.LanguageProvider.Language;
			var glossaryTables = app.GetGlossaryTerms();
			var categoryNoun = glossaryTables.GetGlossaryTerm(CustomTerm.Benefit).Singular;

			var ds = FillBaseSchema(culture, glossaryTables);
			// The caption inserts the glossary's singular Benefit term, and the empty-string
			// default keeps new rows from holding DBNull in this column.
			var column = ds.Tables["Schedule_Item"].Columns.Add(ApprovedStaffDescriptionColumnName, typeof (string));
			column.Caption = StringFormatter.Format(PracticeSchemaStrings.ScheduledBenefitModel_ApprovedStaff(culture), categoryNoun);
			column.DefaultValue = string.Empty;

			column = ds.Tables["Schedule_Item_Assignment"].Columns.Add(StaffDescriptionColumnName, typeof (string));
			column.Caption = categoryNoun;
			column.DefaultValue = string.Empty;

			EntityTools.AddRelations(app, ds);
			return ds;
		}
		

		#region Constructor (1)

		public ScheduledBenefitModel(ICommonDataService dataService)
		{
			// The data service is set through the property after field-change registration and
			// attribute-based mapping are turned on.
			RegisterForFieldChanges = true;
			MapFromAttributes = true;
			DataService = dataService;
		}

		#endregion Constructor
		
		
		#region Private methods

		/// <summary>
		/// Used only by the indexer; any property not listed here maps to an empty string.
		/// </summary>
		private static string PropertyToColumn(string property)
		{
			switch (property)
			{
				case nameof(ApprovedDate): return ScheduleItemEntity.ApprovedDate;
				case nameof(ApprovedStaffKey): return ScheduleItemEntity.ApprovedStaffKey;
				case BenefitKeyPropertyName: return ScheduleItemEntity.BenefitKey;
				case nameof(ScheduledBenefitStatusKey): return ScheduleItemEntity.ScheduledBenefitStatusKey;
				case StaffDescriptionPropertyName: return StaffDescriptionColumnName;
				case StaffKeyPropertyName: return ScheduleItemAssignmentEntity.StaffKey;
				default: return string.Empty;
			}
		}

		#endregion Private methods
	}
}
