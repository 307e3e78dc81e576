/*
 * Describes the Benefit table's six columns through static descriptors that are built lazily and
 * gathered by the ColumnDescriptors override for the base table module. A static helper copies a
 * benefit's Active value onto the matching rows of the Staff_Benefit table in whatever DataSet it
 * is given. It filters that table by the benefit key and writes the new value only where the
 * stored one differs. The helper needs no module instance.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{ 
    public class Benefit : TableModuleBase
    {
        public Benefit(System.Data.DataSet data, IDataService dataService)
            : base(data, "Benefit", dataService)
        {
        }

        #region Column descriptors

        private static KeyColumnDescriptor _benefitKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitKeyColumnDescriptor
        {
            get
            {
                if (_benefitKeyColumnDescriptor == null)
                {
                    _benefitKeyColumnDescriptor = new KeyColumnDescriptor(BenefitEntity.BenefitKey,
                            true, true, true, "Benefit");
                }
                return _benefitKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _benefitTypeKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitTypeKeyColumnDescriptor
        {
            get
            {
                if(_benefitTypeKeyColumnDescriptor == null)
                {
                    // Unlike the Benefit key above, all three flags are false here, and the string
                    // names the Benefit_Type table instead of this one.
                    _benefitTypeKeyColumnDescriptor = new KeyColumnDescriptor(BenefitEntity.BenefitTypeKey,
                            false, false, false, "Benefit_Type");
                }
                return _benefitTypeKeyColumnDescriptor;
            }
        }

        private static BooleanColumnDescriptor _activeColumnDescriptor;
        public static BooleanColumnDescriptor ActiveColumnDescriptor
        {
            get
            {
                if(_activeColumnDescriptor == null)
                {
                    _activeColumnDescriptor = new BooleanColumnDescriptor(BenefitEntity.Active, false, false);
                }

                return _activeColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _recurrenceRuleColumnDescriptor;
        public static StringColumnDescriptor RecurrenceRuleColumnDescriptor
        {
            get
            {
                if(_recurrenceRuleColumnDescriptor == null)
                {
                    _recurrenceRuleColumnDescriptor = new StringColumnDescriptor(BenefitEntity.RecurrenceRule,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _recurrenceRuleColumnDescriptor;
            }
        }

        private static BooleanColumnDescriptor _useMaximumCarryoverColumnDescriptor;
        public static BooleanColumnDescriptor UseMaximumCarryoverColumnDescriptor
        {
            get
            {
                if(_useMaximumCarryoverColumnDescriptor == null)
                {
                    _useMaximumCarryoverColumnDescriptor = new BooleanColumnDescriptor(BenefitEntity.UseMaximumCarryover, false,
                        false);
                }

                return _useMaximumCarryoverColumnDescriptor;
            }
        }

        private static DecimalColumnDescriptor _maximumCarryoverColumnDescriptor;
        public static DecimalColumnDescriptor MaximumCarryoverColumnDescriptor
        {
            get
            {
                if(_maximumCarryoverColumnDescriptor == null)
                {
                    // The bounds 0 and decimal.MaxValue are passed directly, without the named
                    // constants the other modules use, so a negative carryover lies below the
                    // range.
                    _maximumCarryoverColumnDescriptor = new DecimalColumnDescriptor(BenefitEntity.MaximumCarryover, false,
                        false, 0m, decimal.MaxValue, false);
                }

                return _maximumCarryoverColumnDescriptor;
            }
        }
        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The array order is the order the collection receives the six descriptors;
                    // reading this property also builds any descriptor still null.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        BenefitKeyColumnDescriptor, BenefitTypeKeyColumnDescriptor, ActiveColumnDescriptor, 
                        RecurrenceRuleColumnDescriptor, UseMaximumCarryoverColumnDescriptor,
                        MaximumCarryoverColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Sets the Active column of the rows related to the BenefitKey
        /// when Benefit.Active is updated.
        /// </summary>
        /// <param name="dataSet">The dataset being worked with</param>
        /// <param name="benefitKey">BenefitKey</param>
        /// <param name="isActive">New value of Benefit.Active that is used to update
        /// the Active column of the rows related to that BenefitKey.</param>
        public static void ChangeStatusByBenefitKey(DataSet dataSet, object benefitKey, bool isActive)
        {
            // The DataTableCollection indexer returns null when no table has the given name, and
            // the null check below relies on that.
            DataTable benefitTable = dataSet.Tables["Staff_Benefit"];
            // If the DataSet has no Staff_Benefit table, this is a no-op.
            if (benefitTable != null)
            {
                // Find the rows associated with the BenefitKey
                string selectExpression = string.Format(new DataSetExpressionFormatter(), 
                    "{0:@} = {1}", BenefitEntity.BenefitKey, benefitKey);

                // Select returns an array of the matching rows, so assigning to them inside the
                // loop does not disturb the enumeration. The filter uses the Benefit key column
                // name from BenefitEntity, so Staff_Benefit must have a column under that name.
                foreach (DataRow row in benefitTable.Select(selectExpression))
                {
                    // Set the status to the new status of the Benefit
                    if(!row[StaffBenefitEntity.Active].Equals(isActive))
                    {
                        // Reached only when the stored value is not equal to isActive. A DBNull
                        // value never equals a bool, so a row with no status is set as well, while
                        // a row already holding true when isActive is true is skipped and not
                        // written.
                        row[StaffBenefitEntity.Active] = isActive;
                    }
                }
            }
        }
    }
}
