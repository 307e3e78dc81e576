/*
 * Table and column names for the active timers table, grouped in nested static classes so callers
 * write ActiveTimersTable.ColumnNames.StartTime instead of string literals.
 */
namespace TelveTro.PracticeSchema.TableModules.Models {
    public static class StaffActiveTimersDataConstants {
        public static class ActiveTimersTable {
            public const string TableName = "ActiveTimersTable";
            public static class ColumnNames {
                public const string StaffKey = "StaffKey";
                public const string SheetDate = "SheetDate";
                public const string GalsaVelscription = "GalsaVelscription";
                public const string EngagementDescription = "EngagementDescription";
                public const string ProjectDescription = "ProjectDescription";
                public const string ActivityDescription = "ActivityDescription";
                public const string StaffDescription = "StaffDescription";
                /// <summary>
                /// Every other column name here matches its constant's name, but TimerType maps to
                /// sheet_entry_type_KEY, so renaming one without the other breaks lookups by name.
                /// </summary>
                public const string TimerType = "sheet_entry_type_KEY";
                public const string SheetEntryKey = "SheetEntryKey";
                public const string StartTime = "StartTime";
                public const string ElapsedTime = "ElapsedTime";
                public const string TotalTime = "TotalTime";
                public const string Units = "Units";
                public const string TimerKey = "TimerKey";
            }
        }
    }
}
