/*
 * Defines the Activity table's eighteen columns for TableModuleBase, adds a row rule that ties
 * activity class to the two tax flags, and offers two static lookups of activity class. Every
 * column descriptor is created lazily in a static field and shared by all instances, and
 * ColumnDescriptors lists them in property order. DataValidation runs the base checks first and
 * only then applies the tax rule. It skips that rule when any of the three columns involved
 * already carries an error. GetActivityClass searches a DataTable already in memory, while
 * ClientClassAndActivityClassCompatible builds a query expression and asks the data service
 * whether a matching row exists.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;


namespace TelveTro.PracticeSchema.TableModules
{


    /// <summary>
    /// Provides access to the Activity table.
    /// </summary>
    public class Activity : TableModuleBase
    {

        /// <summary>
        /// Each field stays null until its property is first read. Once set it is never replaced,
        /// so every Activity instance sees the same descriptor object.
        /// </summary>
        private static StringColumnDescriptor _activityIdColumnDescriptor;
        private static StringColumnDescriptor _descriptionColumnDescriptor;
        private static StringColumnDescriptor _longDescriptionColumnDescriptor;
        private static KeyColumnDescriptor _activityCategoryKeyColumnDescriptor;
        private static KeyColumnDescriptor _activityClassKeyColumnDescriptor;
        private static KeyColumnDescriptor _activityStatusKeyColumnDescriptor;
        private static KeyColumnDescriptor _billingRateTypeKeyColumnDescriptor;
        private static DecimalColumnDescriptor _unitPriceColumnDescriptor;
        private static DecimalColumnDescriptor _unitCostColumnDescriptor;
        private static BooleanColumnDescriptor _roundExtensionColumnDescriptor;
        private static BooleanColumnDescriptor _chargeSalesTaxColumnDescriptor;
        private static BooleanColumnDescriptor _chargeServiceTaxColumnDescriptor;
        private static StringColumnDescriptor _gLAccountColumnDescriptor;
        private static KeyColumnDescriptor _rateTypeKeyColumnDescriptor;
        private static KeyColumnDescriptor _activityMethodKeyColumnDescriptor;
        private static KeyColumnDescriptor _activitySurchargeMethodKeyColumnDescriptor;
        private static DecimalColumnDescriptor _surchargeRateColumnDescriptor;
        private static KeyColumnDescriptor _administrativeActivityTypeKeyColumnDescriptor;

        /// <summary>
        /// This field is filled on the first read of ColumnDescriptors. The getter reads the public
        /// properties, which in turn create any descriptor not yet built.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        public Activity(DataSet data, IDataService dataService) : base(data, "Activity", dataService)
        {
        }

        //	Column Descriptors
        public static StringColumnDescriptor ActivityIdColumnDescriptor
        {
            get
            {
                if (_activityIdColumnDescriptor == null)
                {
                    // The ID column uses alphanumeric style with upper casing and passes true for
                    // both leading flags, where Description passes true and then false.
                    _activityIdColumnDescriptor = new StringColumnDescriptor(ActivityEntity.ActivityId, true, true, 1, false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
                }

                return _activityIdColumnDescriptor;
            }
        }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_descriptionColumnDescriptor == null)
                {
                    _descriptionColumnDescriptor = new StringColumnDescriptor(ActivityEntity.Description, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _descriptionColumnDescriptor;
            }
        }

        public static StringColumnDescriptor LongDescriptionColumnDescriptor
        {
            get
            {
                if (_longDescriptionColumnDescriptor == null)
                {
                    // LongDescription differs from Description only in its first flag, which is
                    // false here and true there.
                    _longDescriptionColumnDescriptor = new StringColumnDescriptor(ActivityEntity.LongDescription, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _longDescriptionColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ActivityCategoryKeyColumnDescriptor
        {
            get
            {
                if (_activityCategoryKeyColumnDescriptor == null)
                {
                    // The category, class, status, billing rate type and administrative type keys
                    // pass false as the fourth argument. The rate type, activity method and
                    // surcharge method keys pass true.
                    _activityCategoryKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.ActivityCategoryKey, false, false, false, "Activity_Category");
                }

                return _activityCategoryKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ActivityClassKeyColumnDescriptor
        {
            get
            {
                if (_activityClassKeyColumnDescriptor == null)
                {
                    _activityClassKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.ActivityClassKey, false, false, false, "Activity_Class");
                }

                return _activityClassKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ActivityStatusKeyColumnDescriptor
        {
            get
            {
                if (_activityStatusKeyColumnDescriptor == null)
                {
                    _activityStatusKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.ActivityStatusKey, false, false, false, "Activity_Status");
                }

                return _activityStatusKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor BillingRateTypeKeyColumnDescriptor
        {
            get
            {
                if (_billingRateTypeKeyColumnDescriptor == null)
                {
                    _billingRateTypeKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.BillingRateTypeKey, false, false, false, "Billing_Rate_Type");
                }

                return _billingRateTypeKeyColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor UnitPriceColumnDescriptor
        {
            get
            {
                if (_unitPriceColumnDescriptor == null)
                {
                    // Unit price, unit cost and surcharge rate share the same arguments: zero as
                    // the lower value, the same fixed upper value, and false as the last flag.
                    _unitPriceColumnDescriptor = new DecimalColumnDescriptor(ActivityEntity.UnitPrice, false, false, decimal.Zero, 922337203685477.5807m, false);
                }

                return _unitPriceColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor UnitCostColumnDescriptor
        {
            get
            {
                if (_unitCostColumnDescriptor == null)
                {
                    _unitCostColumnDescriptor = new DecimalColumnDescriptor(ActivityEntity.UnitCost, false, false, decimal.Zero, 922337203685477.5807m, false);
                }

                return _unitCostColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor RoundExtensionColumnDescriptor
        {
            get
            {
                if (_roundExtensionColumnDescriptor == null)
                {
                    _roundExtensionColumnDescriptor = new BooleanColumnDescriptor(ActivityEntity.RoundExtension, false, false);
                }

                return _roundExtensionColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor ChargeSalesTaxColumnDescriptor
        {
            get
            {
                if (_chargeSalesTaxColumnDescriptor == null)
                {
                    _chargeSalesTaxColumnDescriptor = new BooleanColumnDescriptor(ActivityEntity.ChargeSalesTax, false, false);
                }

                return _chargeSalesTaxColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor ChargeServiceTaxColumnDescriptor
        {
            get
            {
                if (_chargeServiceTaxColumnDescriptor == null)
                {
                    _chargeServiceTaxColumnDescriptor = new BooleanColumnDescriptor(ActivityEntity.ChargeServiceTax, false, false);
                }

                return _chargeServiceTaxColumnDescriptor;
            }
        }

        public static StringColumnDescriptor GLAccountColumnDescriptor
        {
            get
            {
                if (_gLAccountColumnDescriptor == null)
                {
                    // Only this descriptor uses the overload with an extra string, "./-", placed
                    // between the style and the casing.
                    _gLAccountColumnDescriptor = new StringColumnDescriptor(ActivityEntity.GLAccount, false, false, 0, true, StringColumnDescriptor.Style.AlphaNumeric, "./-", CharacterCasing.Upper);
                }

                return _gLAccountColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor RateTypeKeyColumnDescriptor
        {
            get
            {
                if (_rateTypeKeyColumnDescriptor == null)
                {
                    _rateTypeKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.RateTypeKey, false, false, true, "Rate_Type");
                }

                return _rateTypeKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ActivityMethodKeyColumnDescriptor
        {
            get
            {
                if (_activityMethodKeyColumnDescriptor == null)
                {
                    _activityMethodKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.ActivityMethodKey, false, false, true, "Activity_Method");
                }

                return _activityMethodKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ActivitySurchargeMethodKeyColumnDescriptor
        {
            get
            {
                if (_activitySurchargeMethodKeyColumnDescriptor == null)
                {
                    // The surcharge method key passes the same name, Activity_Method, as the
                    // activity method key above.
                    _activitySurchargeMethodKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.ActivitySurchargeMethodKey, false, false, true, "Activity_Method");
                }

                return _activitySurchargeMethodKeyColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor SurchargeRateColumnDescriptor
        {
            get
            {
                if (_surchargeRateColumnDescriptor == null)
                {
                    _surchargeRateColumnDescriptor = new DecimalColumnDescriptor(ActivityEntity.SurchargeRate, false, false, decimal.Zero, 922337203685477.5807m, false);
                }

                return _surchargeRateColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor AdministrativeActivityTypeKeyColumnDescriptor
        {
            get
            {
                if (_administrativeActivityTypeKeyColumnDescriptor == null)
                {
                    _administrativeActivityTypeKeyColumnDescriptor = new KeyColumnDescriptor(ActivityEntity.AdministrativeActivityTypeKey, false, false, false, "Administrative_Activity_Type");
                }

                return _administrativeActivityTypeKeyColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The argument order here sets the order of the collection, and it matches the
                    // order in which the properties are declared.
                    _columnDescriptors = new ColumnDescriptorCollection(ActivityIdColumnDescriptor, DescriptionColumnDescriptor, LongDescriptionColumnDescriptor, ActivityCategoryKeyColumnDescriptor, ActivityClassKeyColumnDescriptor, ActivityStatusKeyColumnDescriptor, BillingRateTypeKeyColumnDescriptor, UnitPriceColumnDescriptor, UnitCostColumnDescriptor, RoundExtensionColumnDescriptor, ChargeSalesTaxColumnDescriptor, ChargeServiceTaxColumnDescriptor, GLAccountColumnDescriptor, RateTypeKeyColumnDescriptor, ActivityMethodKeyColumnDescriptor, ActivitySurchargeMethodKeyColumnDescriptor, SurchargeRateColumnDescriptor, AdministrativeActivityTypeKeyColumnDescriptor);
                }

                return _columnDescriptors;
            }
        }

        //Validation
        public override bool DataValidation(DataRow row)
        {
            // The base result is discarded. This method's own result is read from the table's
            // error state at the end.
            base.DataValidation(row);

            // Deleted and unchanged rows get no business-rule checks beyond whatever the base call
            // does.
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {

                //	Validate business rules.
                if (row.GetColumnError(ActivityEntity.ActivityClassKey).Length <= 0 && row.GetColumnError(ActivityEntity.ChargeSalesTax).Length <= 0 && row.GetColumnError(ActivityEntity.ChargeServiceTax).Length <= 0)
                {
                    // This runs only when none of the class, sales tax or service tax columns
                    // already has a column error, so a row never gets this rule's message on top
                    // of a field-level error in those columns.
                    object activityClassValue = row[ActivityEntity.ActivityClassKey];

                    // A null class passes. Any class other than Billable, including Unknown, must
                    // have both tax flags off.
                    if (!activityClassValue.Equals(System.DBNull.Value) && (Enumerations.ActivityClass) activityClassValue != Enumerations.ActivityClass.Billable)
                    {
                        // Service tax is checked first, so when both flags are true only the
                        // service tax message is written. The sales tax message appears only after
                        // that flag is cleared and the row is validated again. For example, a
                        // class that is not Billable with service tax false and sales tax true
                        // reaches the sales tax branch.
                        if ((bool)row[ActivityEntity.ChargeServiceTax])
                        {
                            // The message is looked up for the data service's current language and
                            // filled with the captions of the tax column and the class column, so
                            // it shows the names the user sees.
                            row.RowError = StringFormatter.Format(PracticeSchemaStrings.Activity_ChargeServiceTaxNotBillableError(DataService.LanguageProvider.Language), row.Table.Columns[ActivityEntity.ChargeServiceTax].Caption, row.Table.Columns[ActivityEntity.ActivityClassKey].Caption);
                        }
                        else if ((bool)row[ActivityEntity.ChargeSalesTax])
                        {
                            row.RowError = StringFormatter.Format(PracticeSchemaStrings.Activity_ChargeSalesTaxNotBillableError(DataService.LanguageProvider.Language), row.Table.Columns[ActivityEntity.ChargeSalesTax].Caption, row.Table.Columns[ActivityEntity.ActivityClassKey].Caption);

                        }
                    }
                }
            }

            // Returns false if any row in the table has an error, not only this row. A clean row
            // therefore still reports failure while other rows are in error.
            return !Table.HasErrors;
        }

        #region Utility procedures

        /// <summary>
        /// Looks the activity up by key in a table already loaded in memory and returns its class.
        /// The filter string is built through DataSetExpressionFormatter, which formats the column
        /// name through the {0:@} placeholder.
        /// </summary>
        public static Enumerations.ActivityClass GetActivityClass(int activityKEY, DataTable activityTable)
        {
            DataRow[] rows = activityTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ActivityEntity.ActivityKey, activityKEY));

            // Both no match and more than one match give Unknown, so a caller cannot tell a
            // missing key from a duplicated one.
            if (rows.Length != 1)
            {
                return Enumerations.ActivityClass.Unknown;
            }

            // The class key of the single matching row is returned as the enumeration value.
            return (Enumerations.ActivityClass)rows[0][ActivityEntity.ActivityClassKey];
        }

        /// <summary>
        /// Returns true only when the client exists, the activity exists with Active status, and
        /// both fall on the same side of the incident split: either the client class is Incidents
        /// and the activity class is Incident, or neither is. For example, an Incidents client with
        /// an active Incident activity gives true. The same client with a Billable activity gives
        /// false, as does an inactive Incident activity.
        /// </summary>
        public static bool ClientClassAndActivityClassCompatible(IDataService dataService, int clientKey, int activityKey)
        {
            // These two tests are combined below into a condition that requires both to hold or
            // neither.
            Expression clientIsIncidents = Fields.ClientClassKey == (Expression)Enumerations.ClientClass.Incidents;
            Expression activityIsIncident = Fields.ActivityClassKey == (Expression)Enumerations.ActivityClass.Incident;

            // Each side is narrowed to one key and cut down to its class column before the join,
            // so the final restriction sees only the two class values. An inactive activity drops
            // out before the class test.
            Expression restriction = Expression.Constant(Entities.Client.Restrict(Fields.ClientKey == Expression.Varying(clientKey)).DropAllBut(Fields.ClientClassKey).Join(Entities.Activity.Restrict(Fields.ActivityKey == Expression.Varying(activityKey)).Restrict(Fields.ActivityStatusKey == (Expression)Enumerations.ActivityStatus.Active).DropAllBut(Fields.ActivityClassKey)).Restrict((!clientIsIncidents & !activityIsIncident) | (clientIsIncidents & activityIsIncident)));

            // The expression goes to the data service as an existence check, so no rows come back,
            // only whether the restricted result has any row.
            return dataService.Exists(restriction);

        }

        #endregion

    }
}
