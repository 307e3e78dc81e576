/*
 * Describes and validates a table whose rows link a benefit key and a staff-level key to a decimal
 * allowance. Each column descriptor is built on first read and cached in a static field, so every
 * instance of the module shares the same objects, and ColumnDescriptors gathers all four into one
 * collection. DataValidation adds a uniqueness rule on the staff level and benefit pair for added
 * or modified rows, then passes the row on to the base validation.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using static TelveTro.PracticeSchema.Entities;

namespace TelveTro.PracticeSchema.TableModules {
    public class AccruableBenefitAllowanceByStaffLevel : TableModuleBase {
        /// <summary>
        /// Binds the module to the AccruableBenefitAllowanceByStaffLevel table in the given data
        /// set and keeps the data service that DataValidation later passes into the uniqueness
        /// error text.
        /// </summary>
        public AccruableBenefitAllowanceByStaffLevel(DataSet data, IDataService dataService) : base(data, TableNames.AccruableBenefitAllowanceByStaffLevel, dataService) { }

        /// <summary>
        /// Backing fields for the properties below; each stays null until its property is first
        /// read.
        /// </summary>
        private static KeyColumnDescriptor _accruableBenefitAllowanceByStaffLevelKeyColumnDescriptor;
        private static KeyColumnDescriptor _benefitKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffLevelKeyColumnDescriptor;
        private static DecimalColumnDescriptor _allowanceColumnDescriptor;

        public static KeyColumnDescriptor AccruableBenefitAllowanceByStaffLevelKeyColumnDescriptor {
            get {
                if (_accruableBenefitAllowanceByStaffLevelKeyColumnDescriptor == null) {
                    _accruableBenefitAllowanceByStaffLevelKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitAllowanceByStaffLevelEntity.AccruableBenefitAllowanceByStaffLevelKey, true, true, true, TableNames.AccruableBenefitAllowanceByStaffLevel);
                }
                return _accruableBenefitAllowanceByStaffLevelKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor BenefitKeyColumnDescriptor {
            get {
                if (_benefitKeyColumnDescriptor == null) {
                    // Passes TableNames.Benefit rather than this table, unlike the row key above,
                    // whose descriptor names its own table.
                    _benefitKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitAllowanceByStaffLevelEntity.BenefitKey, true, false, false, TableNames.Benefit);
                }
                return _benefitKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StaffLevelKeyColumnDescriptor {
            get {
                if (_staffLevelKeyColumnDescriptor == null) {
                    _staffLevelKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey, true, false, false, TableNames.StaffLevel);
                }
                return _staffLevelKeyColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor AllowanceColumnDescriptor {
            get {
                if (_allowanceColumnDescriptor == null) {
                    _allowanceColumnDescriptor = new DecimalColumnDescriptor(AccruableBenefitAllowanceByStaffLevelEntity.Allowance,
                        false,
                        false,
                        0m,
                        decimal.MaxValue,
                        false);
                }
                return _allowanceColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    // Lists the row key first, then the two referenced keys, then the allowance;
                    // built once and shared by all instances, like the descriptors it holds.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        AccruableBenefitAllowanceByStaffLevelKeyColumnDescriptor,
                        BenefitKeyColumnDescriptor,
                        StaffLevelKeyColumnDescriptor,
                        AllowanceColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }

        public override bool DataValidation(DataRow row) {
            DataColumnDescriptor staffLevelKeyColumn = AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey;
            DataColumnDescriptor benefitKeyColumn = AccruableBenefitAllowanceByStaffLevelEntity.BenefitKey;

            // Unchanged and deleted rows skip the pair check entirely.
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified) {
                // If either key is null the pair check is skipped and the row goes straight to
                // base validation.
                if (!row.IsNull(staffLevelKeyColumn) && !row.IsNull(benefitKeyColumn)) {
                    string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", staffLevelKeyColumn, row[staffLevelKeyColumn], benefitKeyColumn, row[benefitKeyColumn]);
                    // The row being validated is itself in the table, so one match is expected.
                    // For example, two current rows that both hold staff level 5 and benefit 7
                    // return 2 and fail. Select without a row-state argument returns current rows
                    // only, so a deleted duplicate does not count.
                    if (Table.Select(filter).Length > 1) {
                        // The error is attached to the staff-level column only, although the clash
                        // is on the pair, and false is returned without running base validation.
                        row.SetColumnError(staffLevelKeyColumn, TableModuleData.GetColumnMustBeUniqueError(TableNames.AccruableBenefitAllowanceByStaffLevel, staffLevelKeyColumn, DataService, row));
                        return false;
                    }
                }
            }
            return base.DataValidation(row); //returns true if no errors found
        }
    }
}
