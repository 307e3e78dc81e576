/*
 * Builds the in-memory schema an import fills: a DataSet of typed tables, each with a fixed set of
 * columns, limits and defaults. Each public table field creates its own DataTable, whose nested
 * Definition declares public DataColumn fields. The ColumnDefinitionsBase constructor finds those
 * columns by reflection and adds them to the table. Global's constructor then finds every table
 * field the same way, puts its table into Data and records it in a map keyed by table name, which
 * the indexer reads. Dispose passes down to every registered table definition, and each one
 * deletes the files listed in its SortedFiles.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace TelveTro.Practice.Presentation.Main.Import {
    /// <summary>
    /// Represents a strongly typed in-memory cache of data.
    /// </summary>
    internal class Global : IDisposable {
        /// <summary>
        /// Receives every DataTable that the constructor finds among the public table fields. The
        /// invariant culture fixes how the set compares, sorts and formats values, so results do
        /// not depend on the regional settings of the machine running the import. The field is
        /// public and is returned by the constructor's reflection scan. It is not a
        /// TableDefinitionBase, so the as-cast there turns it into null and it is skipped.
        /// </summary>
        public System.Data.DataSet Data = new DataSet {Locale = CultureInfo.InvariantCulture};
        /// <summary>
        /// Each table field below builds its DataTable and columns in its initializer, before the
        /// constructor body runs. The constructor registers whatever it finds, so a new public
        /// field of a TableDefinitionBase subtype is enough to add its table to Data and to the
        /// name lookup. Table names must stay distinct across all these fields, because both
        /// Data.Tables.Add and Hashtable.Add throw on a repeated name.
        /// </summary>
        public ActivityTable Activity = new ActivityTable();
        public AdditionalContactTable AdditionalContact = new AdditionalContactTable();
        public BankAccountTable BankAccount = new BankAccountTable();
        public BillingDecisionTable BillingDecision = new BillingDecisionTable();
        public BillingDecisionTaxingAuthorityTable BillingDecisionTaxingAuthority = new BillingDecisionTaxingAuthorityTable();
        public ClientTable Client = new ClientTable();
        public CustomFieldTable CustomField = new CustomFieldTable();
        public CustomGroupingTable CustomGrouping = new CustomGroupingTable();
        public CustomValueTable CustomValue = new CustomValueTable();
        /// <summary>
        /// Engagement and EngagementTemplate share one definition class but are separate DataTables
        /// with separate column objects. Only the table name passed in differs, and that difference
        /// is what keeps the two registrations apart in Data and in the name lookup.
        /// </summary>
        public EngagementTable Engagement = new EngagementTable("Engagement");
        public EngagementTable EngagementTemplate = new EngagementTable("Engagement_Template");
        public FirmTable Firm = new FirmTable();
        public FirmDateTable FirmDate = new FirmDateTable();
        public GroupingTable Grouping = new GroupingTable();
        public InvoiceTable Invoice = new InvoiceTable();
        public LedgerEntryTable LedgerEntry = new LedgerEntryTable();
        public LedgerEntryApplicationTable LedgerEntryApplication = new LedgerEntryApplicationTable();
        public OfficeTable Office = new OfficeTable();
        public ProjectExtensionTable ProjectExtension = new ProjectExtensionTable();
        /// <summary>
        /// The field name and the registered table name can differ in form. The indexer is keyed by
        /// the string each table class passes to its base constructor, such as "Project" here, not
        /// by the C# field name.
        /// </summary>
        public ProjectTable Project = new ProjectTable();
        public ProjectTemplateEntityTable ProjectTemplateEntity = new ProjectTemplateEntityTable();
        public ProjectTemplateExtensionTable ProjectTemplateExtension = new ProjectTemplateExtensionTable();
        public ProjectTemplateTable ProjectTemplate = new ProjectTemplateTable();
        public SheetEntryTable SheetEntry = new SheetEntryTable();
        public ServiceChargeTable ServiceCharge = new ServiceChargeTable();
        public ProjectStaffAssignmentTable ProjectStaffAssignment = new ProjectStaffAssignmentTable();
        public StaffBillingRateTable StaffBillingRate = new StaffBillingRateTable();
        public StaffBenefitTable StaffBenefit = new StaffBenefitTable();
        public StaffBenefitEntryTable StaffBenefitEntry = new StaffBenefitEntryTable();
        public StaffTable Staff = new StaffTable();
        public StaffTargetRangeTable StaffTargetRange = new StaffTargetRangeTable();
        public StandardTextTable StandardText = new StandardTextTable();
        /// <summary>
        /// Registered under the table name "_STATUS_". Anything that looks the table up by name,
        /// through the indexer or through Data.Tables, must use that exact string.
        /// </summary>
        public StatusTable Status = new StatusTable();
        /// <summary>
        /// Registered under "XML Conversion Data", a name that contains spaces and does not
        /// resemble the field name. Lookups by string must use it exactly as written.
        /// </summary>
        public XmlLoadErrorTable XmlLoadError = new XmlLoadErrorTable();
        public TaskStaffAssignmentTable TaskStaffAssignment = new TaskStaffAssignmentTable();
        public TaskTable Task = new TaskTable();
        public TaskTemplateTable TaskTemplate = new TaskTemplateTable();
        public TaxAreaTable TaxArea = new TaxAreaTable();
        public TaxAreaTaxingAuthorityTable TaxAreaTaxingAuthority = new TaxAreaTaxingAuthorityTable();
        public TaxingAuthorityTable TaxingAuthority = new TaxingAuthorityTable();
        public TrackingDescriptionTable TrackingDescription = new TrackingDescriptionTable();

        /// <summary>
        /// Field initializers have already run when this body starts, so every table field already
        /// holds a fully built definition. GetFields is called on the runtime type and returns its
        /// public fields, including any public fields a derived class adds. Private fields such as
        /// tdBase and recordCount are not returned. The Hashtable is sized to the total number of
        /// public fields, which includes Data, so its starting capacity is at least one more than
        /// the number of tables it will hold.
        /// </summary>
        public Global() {
            FieldInfo[] fields = GetType().GetFields();
            tdBase = new Hashtable(fields.Length);
            foreach (FieldInfo field in fields) {
                // The as-cast yields null for Data and for any other public field that is not a
                // table definition, and the check below skips those fields.
                TableDefinitionBase tableDefinition = field.GetValue(this) as TableDefinitionBase;
                if (tableDefinition != null) {
                    // A DataTable can belong to only one DataSet, and table names must be unique
                    // within it. A second field that reuses a table name therefore throws here,
                    // before its hashtable entry is made, and construction of the whole object
                    // fails.
                    Data.Tables.Add(tableDefinition.Table);
                    // The key is the DataTable's name, not the field name. A Hashtable with the
                    // default comparer matches string keys case-sensitively, so later lookups must
                    // spell the name exactly as it was given to the definition's base constructor.
                    tdBase.Add(tableDefinition.Table.TableName, tableDefinition);
                }
            }
        }
        /// <summary>
        /// Returns the live map itself, not a copy. Adding or removing entries through it changes
        /// what the indexer and Dispose see, but it does not change Data.Tables, so the two can
        /// drift apart.
        /// </summary>
        public Hashtable BaseTables {
            get { return tdBase; }
        }
        /// <summary>
        /// Looks up a definition by table name. An unknown name gives null instead of an exception,
        /// because Hashtable returns null for a missing key and the cast lets null through. A null
        /// name throws ArgumentNullException from the Hashtable. For example,
        /// this["Engagement_Template"] returns the EngagementTemplate field, while
        /// this["EngagementTemplate"] returns null.
        /// </summary>
        public TableDefinitionBase this[string tableName] {
            get {
                // The cast is needed because Hashtable stores its values as object. Only
                // definitions are ever added, so the cast cannot fail for entries the constructor
                // made.
                TableDefinitionBase tableDefinition = (TableDefinitionBase) tdBase[tableName];
                return tableDefinition;
            }
        }
        /// <summary>
        /// Increments first, then returns the new total, so the first call returns 1 and the n-th
        /// call returns n. RecordCount reads the same value without changing it. Nothing in this
        /// class resets the counter, so it counts across the whole lifetime of the instance.
        /// </summary>
        public int IncrementRecordCount() {
            ++recordCount;
            return recordCount;
        }
        public int RecordCount {
            get { return recordCount; }
        }
        /// <summary>
        /// Starts at zero, so RecordCount reports 0 until IncrementRecordCount is first called.
        /// </summary>
        private int recordCount;
        #region IDisposable Members
        /// <summary>
        /// Disposes every registered table definition, then tells the garbage collector to skip the
        /// finalizer, because the finalizer's work has already been done.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The disposed flag makes repeat calls return at once, so calling Dispose several times is
        /// harmless. The disposing argument is not read: the same loop runs when called from
        /// Dispose and when called from the finalizer. Only definitions still present in tdBase are
        /// reached, so an entry removed through BaseTables is never disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposed) return;
            // Each definition's Dispose deletes the files listed by its own conversion object. The
            // order follows the Hashtable's enumeration order, which is not the order in which the
            // fields are declared.
            foreach (TableDefinitionBase tableDefinition in tdBase.Values) {
                tableDefinition.Dispose();
            }
            // The flag is set only after the loop. An exception that escapes one definition's
            // Dispose leaves the flag false and ends this call before the remaining definitions
            // are reached.
            disposed = true;
        }
        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization. It then
        /// takes the same route through Dispose(false).
        /// </summary>
        ~Global() {
            Dispose(false);
        }
        #endregion

        private bool disposed = false;
        /// <summary>
        /// Maps each DataTable name to its definition. The constructor fills it once, and the
        /// indexer, BaseTables and Dispose read it afterwards.
        /// </summary>
        private readonly Hashtable tdBase;

        /// <summary>
        /// Base class for every nested Definition. A derived class declares public DataColumn
        /// fields built by the static helpers below, and this constructor adds those columns to the
        /// table it is given.
        /// </summary>
        public class ColumnDefinitionsBase {
            /// <summary>
            /// Private, so the constructor's reflection scan, which reads public fields only, never
            /// returns it.
            /// </summary>
            private readonly DataTable table;

            /// <summary>
            /// C# runs a derived class's field initializers before it calls the base constructor,
            /// so every DataColumn field of the Definition subclass already exists when this body
            /// executes. GetType gives the derived type, and each public field holding a DataColumn
            /// is added to the table. Reflection does not promise declaration order, so column
            /// positions follow whatever order GetFields returns. Callers should address columns by
            /// name or through the typed fields, not by position.
            /// </summary>
            public ColumnDefinitionsBase(DataTable table) {
                this.table = table;
                FieldInfo[] fields = GetType().GetFields();
                foreach (FieldInfo field in fields) {
                    DataColumn column = field.GetValue(this) as DataColumn;
                    // A public field that is null, or that holds something other than a
                    // DataColumn, is skipped rather than added.
                    if (column == null) continue;
                    // Adding a column whose name already exists in the table throws
                    // DuplicateNameException, so two fields mapped to the same column name would
                    // fail here. The fields are instance initializers, so each Definition instance
                    // creates fresh DataColumn objects. That is what lets two tables built from
                    // one definition class each own a separate set, since a column can belong to
                    // only one table.
                    this.table.Columns.Add(column);
                }
            }
            /// <summary>
            /// Builds a string column limited to maxLength characters. DataTable rejects a longer
            /// value with an ArgumentException when it is written into a row. The limit of
            /// 1073741823 used for large text fields admits values far longer than any other column
            /// here allows.
            /// </summary>
            protected static DataColumn CreateStringColumn(String name, int maxLength, Object defaultValue) {
                DataColumn column = new DataColumn(name, typeof (string));
                column.MaxLength = maxLength;
                return column;
            }
            /// <summary>
            /// Builds the same string column as the method above, but a non-null defaultValue
            /// becomes the column's DefaultValue, so rows created by NewRow start with it. With
            /// null, the default stays DBNull. For example, a new Project row starts with
            /// engagement_id "DEFAULT" and description "&lt;Description&gt;", while its client_id
            /// holds DBNull until it is set.
            /// </summary>
            protected static DataColumn CreateStringColumnD(String name, int maxLength, Object defaultValue) {
                DataColumn column = new DataColumn(name, typeof(string));
                column.MaxLength = maxLength;
                if (defaultValue != null) {
                    column.DefaultValue = defaultValue;
                }
                return column;
            }
            /// <summary>
            /// A null defaultValue keeps DataColumn's own default of DBNull, so new rows hold
            /// DBNull in this column until a value is written. Any other value becomes the default
            /// for every row made by NewRow. For example, a 0.00M default means that sums over
            /// untouched rows see zero rather than DBNull.
            /// </summary>
            protected static DataColumn CreateDecimalColumn(String name, Object defaultValue) {
                DataColumn column = new DataColumn(name, typeof (decimal));
                if (defaultValue != null) {
                    column.DefaultValue = defaultValue;
                }
                return column;
            }
            /// <summary>
            /// Follows the same rule for Int32 columns: null keeps DBNull. Key and number columns
            /// here mostly pass null, so those rows must be given a value explicitly. Counters such
            /// as extension_number pass 0, and completion_order passes 1.
            /// </summary>
            protected static DataColumn CreateInt32Column(String name, Object defaultValue) {
                DataColumn column = new DataColumn(name, typeof (Int32));
                if (defaultValue != null) {
                    column.DefaultValue = defaultValue;
                }
                return column;
            }
            /// <summary>
            /// Follows the same default rule as the other helpers. The method also tags the column
            /// with an IsDate extended property whose value is the string "true". The tag stays on
            /// the DataColumn's metadata, so code that reads column properties can find the date
            /// columns without checking DataType.
            /// </summary>
            protected static DataColumn CreateDateColumn(String name, Object defaultValue) {
                DataColumn column = new DataColumn(name, typeof (DateTime));
                if (defaultValue != null) {
                    column.DefaultValue = defaultValue;
                }
                column.ExtendedProperties["IsDate"] = "true";
                return column;
            }
        }
        /// <summary>
        /// Owns one DataTable and one ConversionTableObject bound to that table. A derived class
        /// adds the columns and any primary key in its own constructor, which runs after this one
        /// returns.
        /// </summary>
        public abstract class TableDefinitionBase : IDisposable {
            protected TableDefinitionBase(String tableName) {
                // The invariant culture keeps this table's string comparison, sorting and
                // formatting the same on every machine. The table keeps this Locale of its own
                // after it is added to the DataSet.
                table = new DataTable(tableName) { Locale = CultureInfo.InvariantCulture };
                // The conversion object receives the table here, before any derived constructor
                // has added columns, so at this point the table still has no columns.
                cto = new ConversionTableObject(table);
            }

            /// <summary>
            /// Returns the owned table itself. Global adds this same instance to its DataSet, so
            /// rows written here are visible through Data as well.
            /// </summary>
            public DataTable Table {
                get { return table; }
            }

            /// <summary>
            /// Exposes the conversion object created with the table. Its SortedFiles list decides
            /// which files Dispose deletes.
            /// </summary>
            public ConversionTableObject TableObj {
                get { return cto; }
            }
            #region IDisposable Members
            /// <summary>
            /// Deletes the listed files, then suppresses the finalizer, because the cleanup has
            /// already run.
            /// </summary>
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// Deletes each path listed in SortedFiles. File.Delete does not throw when a file is
            /// already gone. Other failures, such as a file that is still open, are logged as
            /// warnings and skipped, so the remaining files are still tried. The disposed flag
            /// makes later calls return at once.
            /// </summary>
            protected virtual void Dispose(bool disposing) {
                if (disposed) return;
                // Reads the list from the conversion object at the moment of disposal, so files
                // added to it at any earlier point are included.
                foreach (String sortedFile in cto.SortedFiles) {
                    try {
                        System.IO.File.Delete(sortedFile);
                    } catch(Exception ex) {
                        TelveTro.Common.Log.Logger.Warning(ex);
                    }
                }
                disposed = true;
            }
            /// <summary>
            /// Runs only when Dispose was not called, and it takes the same deletion path.
            /// </summary>
            ~TableDefinitionBase() {
                Dispose(false);
            }
            #endregion
            private readonly DataTable table;
            private readonly ConversionTableObject cto;
            /// <summary>
            /// False until the first Dispose finishes its loop. Any later call then returns at
            /// once.
            /// </summary>
            private bool disposed;
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ActivityTable : TableDefinitionBase {
            /// <summary>
            /// Gives typed access to each column, for example row[Columns.unit_price], so callers
            /// need not repeat column-name strings. The field is assigned in the constructor after
            /// the base class has created Table.
            /// </summary>
            public Definition Columns;
            /// <summary>
            /// Creating the Definition both builds the columns and adds them to Table. This table
            /// sets no primary key, so it accepts duplicate rows.
            /// </summary>
            public ActivityTable()
                : base("Activity") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// A null default leaves this Int32 column as DBNull in new rows until a value is
                /// assigned.
                /// </summary>
                public DataColumn activity_KEY = CreateInt32Column("activity_KEY", null);
                public DataColumn activity_id = CreateStringColumn("activity_id", 11, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                /// <summary>
                /// A limit of 1073741823 characters, which admits long free text; every other
                /// string column in this table is far shorter.
                /// </summary>
                public DataColumn long_description = CreateStringColumn("long_description",1073741823, "");
                public DataColumn activity_category_id = CreateStringColumn("activity_category_id", 11, "");
                /// <summary>
                /// The column is named "class", which is a C# keyword, so the field uses a
                /// different name. Lookups by string must use "class".
                /// </summary>
                public DataColumn activity_class = CreateStringColumn("class", 14, "");
                public DataColumn status = CreateStringColumn("status", 11, "");
                public DataColumn billing_rate_type = CreateStringColumn("billing_rate_type", 250, "");
                /// <summary>
                /// Decimal columns here start at 0 on new rows, so arithmetic over untouched prices
                /// and costs sees zero rather than DBNull.
                /// </summary>
                public DataColumn unit_price = CreateDecimalColumn("unit_price", 0M);
                public DataColumn unit_cost = CreateDecimalColumn("unit_cost", 0M);
                /// <summary>
                /// Flag columns allow a single character, so "Y" or "N" fits while a longer word
                /// such as "Yes" is rejected when written.
                /// </summary>
                public DataColumn round_extension = CreateStringColumn("round_extension", 1, "N");
                public DataColumn charge_sales_tax = CreateStringColumn("charge_sales_tax", 1, "N");
                public DataColumn charge_service_tax = CreateStringColumn("charge_service_tax", 1, "N");
                public DataColumn gl_account = CreateStringColumn("gl_account", 60, "");
                public DataColumn rate_type = CreateStringColumn("rate_type", 10, "");
                public DataColumn activity_method = CreateStringColumn("activity_method", 7, "");
                public DataColumn activity_surcharge_method = CreateStringColumn("activity_surcharge_method", 12, "");
                public DataColumn surcharge_rate = CreateDecimalColumn("surcharge_rate", 0M);
                public DataColumn administrative_activity_type = CreateStringColumn("administrative_activity_type", 30, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class AdditionalContactTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles to the contact columns. This table defines no primary key, so the same
            /// id may appear in several rows.
            /// </summary>
            public Definition Columns;
            public AdditionalContactTable()
                : base("Additional_Contact") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn id = CreateStringColumn("id", 11, "");
                public DataColumn type = CreateStringColumn("type", 10, "");
                public DataColumn name = CreateStringColumn("name", 250, "");
                public DataColumn company = CreateStringColumn("company", 250, "");
                public DataColumn title = CreateStringColumn("title", 250, "");
                public DataColumn salutation = CreateStringColumn("salutation", 40, "");
                public DataColumn url = CreateStringColumn("url", 40, "");
                public DataColumn phone_position = CreateStringColumn("phone_position", 14, "");
                public DataColumn address_position = CreateStringColumn("address_position", 4, "");
                public DataColumn email_position = CreateStringColumn("email_position", 6, "");
                /// <summary>
                /// The limit of 8 characters is exactly the length of "Business". The same limit
                /// applies to the three type columns declared here.
                /// </summary>
                public DataColumn primary_phone_type = CreateStringColumn("primary_phone_type", 8, "Business");
                public DataColumn primary_address_type = CreateStringColumn("primary_address_type", 8, "Business");
                public DataColumn mailing_address_type = CreateStringColumn("mailing_address_type", 8, "Business");
                public DataColumn file_as = CreateStringColumn("file_as", 250, "");
                /// <summary>
                /// Email columns allow 320 characters, much more than the 40-character address and
                /// url columns nearby.
                /// </summary>
                public DataColumn email = CreateStringColumn("email", 320, "");
                public DataColumn email_display_as = CreateStringColumn("email_display_as", 320, "");
                public DataColumn email_2 = CreateStringColumn("email_2", 320, "");
                public DataColumn email_2_display_as = CreateStringColumn("email_2_display_as", 320, "");
                public DataColumn email_3 = CreateStringColumn("email_3", 320, "");
                public DataColumn email_3_display_as = CreateStringColumn("email_3_display_as", 320, "");
                public DataColumn business_address_1 = CreateStringColumn("business_address_1", 40, "");
                public DataColumn business_address_2 = CreateStringColumn("business_address_2", 40, "");
                public DataColumn business_city = CreateStringColumn("business_city", 25, "");
                /// <summary>
                /// State abbreviations are limited to 2 characters. A longer value throws when it
                /// is written.
                /// </summary>
                public DataColumn business_state_abbreviation = CreateStringColumn("business_state_abbreviation", 2, "");
                public DataColumn business_postal_code = CreateStringColumn("business_postal_code", 11, "");
                public DataColumn business_county = CreateStringColumn("business_county", 25, "");
                public DataColumn business_country = CreateStringColumn("business_country", 25, "");
                public DataColumn home_address_1 = CreateStringColumn("home_address_1", 40, "");
                public DataColumn home_address_2 = CreateStringColumn("home_address_2", 40, "");
                public DataColumn home_city = CreateStringColumn("home_city", 25, "");
                public DataColumn home_state_abbreviation = CreateStringColumn("home_state_abbreviation", 2, "");
                public DataColumn home_postal_code = CreateStringColumn("home_postal_code", 11, "");
                public DataColumn home_county = CreateStringColumn("home_county", 25, "");
                public DataColumn home_country = CreateStringColumn("home_country", 25, "");
                public DataColumn other_address_1 = CreateStringColumn("other_address_1", 40, "");
                public DataColumn other_address_2 = CreateStringColumn("other_address_2", 40, "");
                public DataColumn other_city = CreateStringColumn("other_city", 25, "");
                public DataColumn other_state_abbreviation = CreateStringColumn("other_state_abbreviation", 2, "");
                public DataColumn other_postal_code = CreateStringColumn("other_postal_code", 11, "");
                public DataColumn other_county = CreateStringColumn("other_county", 25, "");
                public DataColumn other_country = CreateStringColumn("other_country", 25, "");
                /// <summary>
                /// Phone columns in this table allow 25 characters. Client's phone columns allow
                /// 30, so a value copied from a Client row can be too long here.
                /// </summary>
                public DataColumn business_phone = CreateStringColumn("business_phone", 25, "");
                public DataColumn business_extension = CreateStringColumn("business_extension", 5, "");
                public DataColumn car_phone = CreateStringColumn("car_phone", 25, "");

                public DataColumn car_extension = CreateStringColumn("car_extension", 5, "");
                public DataColumn fax_phone = CreateStringColumn("fax_phone", 25, "");
                public DataColumn fax_extension = CreateStringColumn("fax_extension", 5, "");
                public DataColumn home_phone = CreateStringColumn("home_phone", 25, "");
                public DataColumn home_extension = CreateStringColumn("home_extension", 5, "");
                public DataColumn mobile_phone = CreateStringColumn("mobile_phone", 25, "");
                public DataColumn mobile_extension = CreateStringColumn("mobile_extension", 5, "");
                public DataColumn other_phone = CreateStringColumn("other_phone", 25, "");
                public DataColumn other_extension = CreateStringColumn("other_extension", 5, "");
                public DataColumn pager_phone = CreateStringColumn("pager_phone", 25, "");
                public DataColumn pager_extension = CreateStringColumn("pager_extension", 5, "");
                public DataColumn contact_category_id_1 = CreateStringColumn("contact_category_id_1", 11, "");
                public DataColumn contact_category_id_2 = CreateStringColumn("contact_category_id_2", 11, "");
                public DataColumn contact_category_id_3 = CreateStringColumn("contact_category_id_3", 11, "");
                public DataColumn contact_category_id_4 = CreateStringColumn("contact_category_id_4", 11, "");
                public DataColumn contact_category_id_5 = CreateStringColumn("contact_category_id_5", 11, "");
                public DataColumn contact_category_id_6 = CreateStringColumn("contact_category_id_6", 11, "");
                public DataColumn contact_category_id_7 = CreateStringColumn("contact_category_id_7", 11, "");
                public DataColumn contact_category_id_8 = CreateStringColumn("contact_category_id_8", 11, "");
                public DataColumn contact_category_id_9 = CreateStringColumn("contact_category_id_9", 11, "");
                public DataColumn contact_category_id_10 = CreateStringColumn("contact_category_id_10", 11, "");
                /// <summary>
                /// Kept as a string of up to 70 characters, unlike Billing_Decision's guid column,
                /// which is typed as Guid.
                /// </summary>
                public DataColumn contact_guid = CreateStringColumn("contact_guid", 70, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class BankAccountTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles to the two bank account columns. No key is defined, so the table
            /// accepts duplicate ids.
            /// </summary>
            public Definition Columns;
            public BankAccountTable()
                : base("Bank_Account") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn bank_account_id = CreateStringColumn("bank_account_id", 11, "");
                public DataColumn bank_account_description = CreateStringColumn("bank_account_description", 250, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class BillingDecisionTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Billing_Decision. The constructor also gives this table a primary
            /// key.
            /// </summary>
            public Definition Columns;
            public BillingDecisionTable()
                : base("Billing_Decision") {
                Columns = new Definition(Table);
                // Setting PrimaryKey makes billing_decision_number unique and non-nullable. Its
                // default is DBNull, so every row needs a number before Rows.Add, or a
                // NoNullAllowedException is thrown. A repeated number, such as two rows numbered
                // 7, raises a ConstraintException while the DataSet enforces constraints.
                Table.PrimaryKey = new DataColumn[] {Columns.billing_decision_number};
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn billing_decision_KEY = CreateInt32Column("billing_decision_KEY", null);
                /// <summary>
                /// Serves as the table's primary key. The other Int32 numbers in this table also
                /// start as DBNull but may stay empty or repeat.
                /// </summary>
                public DataColumn billing_decision_number = CreateInt32Column("billing_decision_number", null);
                public DataColumn sheet_entry_number = CreateInt32Column("sheet_entry_number", null);
                public DataColumn invoice_number = CreateInt32Column("invoice_number", null);
                public DataColumn bill_amount = CreateDecimalColumn("bill_amount", 0.00M);
                public DataColumn adjustment = CreateDecimalColumn("adjustment", 0.00M);
                public DataColumn units_closed = CreateDecimalColumn("units_closed", 0.00M);
                public DataColumn surcharge = CreateDecimalColumn("surcharge", 0.00M);
                public DataColumn discount = CreateDecimalColumn("discount", 0.00M);
                /// <summary>
                /// Built directly rather than through a helper, so the column is typed Guid, has no
                /// length limit and defaults to DBNull.
                /// </summary>
                public DataColumn billing_decision_guid = new DataColumn("billing_decision_guid", typeof(Guid));
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class BillingDecisionTaxingAuthorityTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for the tax rows. The invoice and billing decision numbers are plain
            /// Int32 columns: this class defines no DataRelation, so nothing here checks that
            /// matching Invoice or Billing_Decision rows exist.
            /// </summary>
            public Definition Columns;
            public BillingDecisionTaxingAuthorityTable()
                : base("Billing_Decision_Taxing_Authority") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn invoice_number = CreateInt32Column("invoice_number", null);
                public DataColumn billing_decision_number = CreateInt32Column("billing_decision_number", null);
                public DataColumn taxing_authority_description = CreateStringColumn("taxing_authority_description", 250, "");
                public DataColumn amount = CreateDecimalColumn("amount", 0.00M);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ClientTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Client, which has no primary key, so client_id values are not
            /// checked for uniqueness.
            /// </summary>
            public Definition Columns;
            public ClientTable()
                : base("Client") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// Starts as DBNull in new rows, since the Int32 helper keeps DBNull when the
                /// default is null.
                /// </summary>
                public DataColumn client_KEY = CreateInt32Column("client_KEY", null);
                public DataColumn client_id = CreateStringColumn("client_id", 11, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                /// <summary>
                /// The field maps to a column named "class". String lookups must use that name, not
                /// the field name.
                /// </summary>
                public DataColumn client_class = CreateStringColumn("class", 14, "Client");
                public DataColumn name_1 = CreateStringColumn("name_1", 250, "");
                public DataColumn name_2 = CreateStringColumn("name_2", 250, "");
                public DataColumn federal_tin = CreateStringColumn("federal_tin", 11, "");
                public DataColumn individual_first_name = CreateStringColumn("individual_first_name", 100, "");
                public DataColumn individual_last_name = CreateStringColumn("individual_last_name", 100, "");
                /// <summary>
                /// A date column with DBNull as its default, tagged IsDate like every other column
                /// built by CreateDateColumn.
                /// </summary>
                public DataColumn individual_date_of_birth = CreateDateColumn("individual_date_of_birth", null);
                public DataColumn spouse_first_name = CreateStringColumn("spouse_first_name", 100, "");
                public DataColumn spouse_last_name = CreateStringColumn("spouse_last_name", 100, "");
                public DataColumn spouse_federal_tin = CreateStringColumn("spouse_federal_tin", 11, "");
                public DataColumn spouse_date_of_birth = CreateDateColumn("spouse_date_of_birth", null);
                public DataColumn status = CreateStringColumn("status", 8, "Active");
                public DataColumn office_id = CreateStringColumn("office_id", 11, "");
                public DataColumn entity_id = CreateStringColumn("entity_id", 11, "");
                public DataColumn partner_staff_id = CreateStringColumn("partner_staff_id", 11, "");
                public DataColumn manager_staff_id = CreateStringColumn("manager_staff_id", 11, "");
                public DataColumn associate_staff_id = CreateStringColumn("associate_staff_id", 11, "");
                public DataColumn industry_code = CreateStringColumn("industry_code", 6, "");
                /// <summary>
                /// The Int32 helper applies non-null defaults, so new rows start with
                /// fiscal_year_end_month at 12 and days_to_due_date at 0.
                /// </summary>
                public DataColumn fiscal_year_end_month = CreateInt32Column("fiscal_year_end_month", 12);
                public DataColumn date_opened = CreateDateColumn("date_opened", null);
                public DataColumn date_left = CreateDateColumn("date_left", null);
                /// <summary>
                /// The large text limit is also used for billing_instructions below.
                /// </summary>
                public DataColumn comments = CreateStringColumn("comments", 1073741823, "");
                public DataColumn principal_client_id = CreateStringColumn("principal_client_id", 11, "");
                public DataColumn bill_principal = CreateStringColumn("bill_principal", 1, "N");
                public DataColumn assess_service_charge = CreateStringColumn("assess_service_charge", 1, "N");
                public DataColumn service_charge_description = CreateStringColumn("service_charge_description", 250, "");
                public DataColumn invoice_format_description = CreateStringColumn("invoice_format_description", 250, "");
                public DataColumn print_statements = CreateStringColumn("print_statements", 1, "N");
                public DataColumn statement_format_description = CreateStringColumn("statement_format_description", 250, "");
                public DataColumn days_to_due_date = CreateInt32Column("days_to_due_date", 0);
                public DataColumn billing_instructions = CreateStringColumn("billing_instructions",1073741823, "");
                public DataColumn name = CreateStringColumn("name", 250, "");
                public DataColumn company = CreateStringColumn("company", 250, "");
                public DataColumn title = CreateStringColumn("title", 250, "");
                public DataColumn salutation = CreateStringColumn("salutation", 40, "");
                public DataColumn url = CreateStringColumn("url", 40, "");
                public DataColumn phone_position = CreateStringColumn("phone_position", 14, "");
                public DataColumn address_position = CreateStringColumn("address_position", 4, "");
                public DataColumn email_position = CreateStringColumn("email_position", 6, "");
                public DataColumn primary_phone_type = CreateStringColumn("primary_phone_type", 8, "Business");
                public DataColumn primary_address_type = CreateStringColumn("primary_address_type", 8, "Business");
                public DataColumn mailing_address_type = CreateStringColumn("mailing_address_type", 8, "Business");
                public DataColumn file_as = CreateStringColumn("file_as", 250, "");
                public DataColumn email = CreateStringColumn("email", 320, "");
                /// <summary>
                /// Declared between email and email_display_as, unlike the same column in
                /// Additional_Contact. Where GetFields follows declaration order, this column's
                /// position differs between the two tables, so code should address it by name or
                /// field rather than by position.
                /// </summary>
                public DataColumn business_address_1 = CreateStringColumn("business_address_1", 40, "");
                public DataColumn email_display_as = CreateStringColumn("email_display_as", 320, "");
                public DataColumn email_2 = CreateStringColumn("email_2", 320, "");
                public DataColumn email_2_display_as = CreateStringColumn("email_2_display_as", 320, "");
                public DataColumn email_3 = CreateStringColumn("email_3", 320, "");
                public DataColumn email_3_display_as = CreateStringColumn("email_3_display_as", 320, "");
                public DataColumn business_address_2 = CreateStringColumn("business_address_2", 40, "");
                public DataColumn business_city = CreateStringColumn("business_city", 25, "");
                public DataColumn business_state_abbreviation = CreateStringColumn("business_state_abbreviation", 2, "");
                public DataColumn business_postal_code = CreateStringColumn("business_postal_code", 11, "");
                public DataColumn business_county = CreateStringColumn("business_county", 25, "");
                public DataColumn business_country = CreateStringColumn("business_country", 25, "");
                public DataColumn home_address_1 = CreateStringColumn("home_address_1", 40, "");
                public DataColumn home_address_2 = CreateStringColumn("home_address_2", 40, "");
                public DataColumn home_city = CreateStringColumn("home_city", 25, "");
                public DataColumn home_state_abbreviation = CreateStringColumn("home_state_abbreviation", 2, "");
                public DataColumn home_postal_code = CreateStringColumn("home_postal_code", 11, "");
                public DataColumn home_county = CreateStringColumn("home_county", 25, "");
                public DataColumn home_country = CreateStringColumn("home_country", 25, "");
                public DataColumn other_address_1 = CreateStringColumn("other_address_1", 40, "");
                public DataColumn other_address_2 = CreateStringColumn("other_address_2", 40, "");
                public DataColumn other_city = CreateStringColumn("other_city", 25, "");
                public DataColumn other_state_abbreviation = CreateStringColumn("other_state_abbreviation", 2, "");
                public DataColumn other_postal_code = CreateStringColumn("other_postal_code", 11, "");
                public DataColumn other_county = CreateStringColumn("other_county", 25, "");
                public DataColumn other_country = CreateStringColumn("other_country", 25, "");
                /// <summary>
                /// Client phone columns allow 30 characters, compared with 25 in
                /// Additional_Contact, Office and Staff.
                /// </summary>
                public DataColumn business_phone = CreateStringColumn("business_phone", 30, "");
                public DataColumn business_extension = CreateStringColumn("business_extension", 5, "");
                public DataColumn car_phone = CreateStringColumn("car_phone", 30, "");
                public DataColumn car_extension = CreateStringColumn("car_extension", 5, "");
                public DataColumn fax_phone = CreateStringColumn("fax_phone", 30, "");
                public DataColumn fax_extension = CreateStringColumn("fax_extension", 5, "");
                public DataColumn home_phone = CreateStringColumn("home_phone", 30, "");
                public DataColumn home_extension = CreateStringColumn("home_extension", 5, "");
                public DataColumn mobile_phone = CreateStringColumn("mobile_phone", 30, "");
                public DataColumn mobile_extension = CreateStringColumn("mobile_extension", 5, "");
                public DataColumn other_phone = CreateStringColumn("other_phone", 30, "");
                public DataColumn other_extension = CreateStringColumn("other_extension", 5, "");
                public DataColumn pager_phone = CreateStringColumn("pager_phone", 30, "");
                public DataColumn pager_extension = CreateStringColumn("pager_extension", 5, "");
                public DataColumn contact_category_id_1 = CreateStringColumn("contact_category_id_1", 11, "");
                public DataColumn contact_category_id_2 = CreateStringColumn("contact_category_id_2", 11, "");
                public DataColumn contact_category_id_3 = CreateStringColumn("contact_category_id_3", 11, "");
                public DataColumn contact_category_id_4 = CreateStringColumn("contact_category_id_4", 11, "");
                public DataColumn contact_category_id_5 = CreateStringColumn("contact_category_id_5", 11, "");
                public DataColumn contact_category_id_6 = CreateStringColumn("contact_category_id_6", 11, "");
                public DataColumn contact_category_id_7 = CreateStringColumn("contact_category_id_7", 11, "");
                public DataColumn contact_category_id_8 = CreateStringColumn("contact_category_id_8", 11, "");
                public DataColumn contact_category_id_9 = CreateStringColumn("contact_category_id_9", 11, "");
                public DataColumn contact_category_id_10 = CreateStringColumn("contact_category_id_10", 11, "");
                public DataColumn contact_guid = CreateStringColumn("contact_guid", 70, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class CustomFieldTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for the custom field definitions. No key is set.
            /// </summary>
            public Definition Columns;
            public CustomFieldTable()
                : base("Custom_Field") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn type = CreateStringColumn("type", 30, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                /// <summary>
                /// String columns here use the non-D helper. The numeric defaults below are applied
                /// by the Int32 helper.
                /// </summary>
                public DataColumn field_type = CreateStringColumn("field_type", 10, "Text");
                public DataColumn custom_field_KEY = CreateInt32Column("custom_field_KEY", null);
                /// <summary>
                /// New rows start with length 30, while sort stays DBNull until it is set.
                /// </summary>
                public DataColumn length = CreateInt32Column("length", 30);
                public DataColumn sort = CreateInt32Column("sort", null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class CustomGroupingTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for custom grouping rows. The table defines no key, so it may hold
            /// repeated rows.
            /// </summary>
            public Definition Columns;
            public CustomGroupingTable()
                : base("Custom_Grouping") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn type = CreateStringColumn("type", 30, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                public DataColumn list_id = CreateStringColumn("list_id", 11, "");
                public DataColumn list_description = CreateStringColumn("list_description", 250, "");
                public DataColumn custom_grouping_KEY = CreateInt32Column("custom_grouping_KEY", null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class CustomValueTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for the custom values.
            /// </summary>
            public Definition Columns;
            public CustomValueTable()
                : base("Custom_Value") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn type = CreateStringColumn("type", 30, "");
                public DataColumn id = CreateStringColumn("id", 11, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                /// <summary>
                /// Allows values of up to 4000 characters, the largest limit in this table.
                /// </summary>
                public DataColumn value = CreateStringColumn("value", 4000, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class EngagementTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for whichever of the two engagement tables this instance builds.
            /// </summary>
            public Definition Columns;
            /// <summary>
            /// The table name is supplied by the caller, which lets Global build both "Engagement"
            /// and "Engagement_Template" from this class with identical columns.
            /// </summary>
            public EngagementTable(string tableName)
                : base(tableName) {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn client_id = CreateStringColumn("client_id", 11, "");
                public DataColumn engagement_id = CreateStringColumn("engagement_id", 11, "");
                /// <summary>
                /// The field is named description, but the column is "engagement_description".
                /// Lookups by string must use the column name.
                /// </summary>
                public DataColumn description = CreateStringColumn("engagement_description", 250, "");
                public DataColumn long_description = CreateStringColumn("engagement_long_description", 1073741823, "");
                public DataColumn engagement_type_id = CreateStringColumn("engagement_type_id", 11, "");
                public DataColumn engagement_status = CreateStringColumn("engagement_status", 8, "Active");
                public DataColumn office_id = CreateStringColumn("office_id", 11, "");
                /// <summary>
                /// The field name has a double underscore, while the column is "biller_staff_id".
                /// The same pattern applies to the reviewer, manager and recurring-bill columns.
                /// </summary>
                public DataColumn biller__staff_id = CreateStringColumn("biller_staff_id", 11, "");
                public DataColumn reviewer__staff_id = CreateStringColumn("reviewer_staff_id", 11, "");
                public DataColumn manager__staff_id = CreateStringColumn("manager_staff_id", 11, "");
                public DataColumn rate_type = CreateStringColumn("rate_type", 10, "");
                public DataColumn billing_rate_type = CreateStringColumn("billing_rate_type", 250, "");
                /// <summary>
                /// Numeric rate and amount columns start at 0.00 on new rows rather than DBNull.
                /// </summary>
                public DataColumn fixed_rate = CreateDecimalColumn("fixed_rate", 0.00M);
                public DataColumn markup_factor = CreateDecimalColumn("markup_factor", 0.00M);
                public DataColumn tax_area_id = CreateStringColumn("tax_area_id", 11, "");
                public DataColumn recurring_bill_description = CreateStringColumn("recurring_bill_description", 250, "");
                public DataColumn recurring_bill_method = CreateStringColumn("recurring_bill_method", 35, "");
                public DataColumn recurring_bill_amount = CreateDecimalColumn("recurring_bill_amount", 0.00M);
                public DataColumn recurring_bill__staff_id = CreateStringColumn("recurring_bill_staff_id", 11, "");
                public DataColumn recurring_bill__activity_id = CreateStringColumn("recurring_bill_activity_id", 11, "");
                public DataColumn gl_account = CreateStringColumn("gl_account", 60, "");
                /// <summary>
                /// Limited to 17 characters. A method description longer than that throws when it
                /// is written.
                /// </summary>
                public DataColumn engagement_surcharge_method = CreateStringColumn("engagement_surcharge_method", 17, "No surcharge");
                public DataColumn surcharge_amount = CreateDecimalColumn("surcharge_amount", 0.00M);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class FirmTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Firm. No key is set.
            /// </summary>
            public Definition Columns;
            public FirmTable()
                : base("Firm") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// Yes/no settings use single-character columns.
                /// </summary>
                public DataColumn remember_logon_allowed = CreateStringColumn("remember_logon_allowed", 1, "Y");
                public DataColumn home_office_id = CreateStringColumn("home_office_id", 11, "");
                public DataColumn name_1 = CreateStringColumn("name_1", 250, "");
                public DataColumn name_2 = CreateStringColumn("name_2", 250, "");
                public DataColumn federal_tin = CreateStringColumn("federal_tin", 11, "");
                public DataColumn days_to_due_date = CreateInt32Column("days_to_due_date", 0);
                public DataColumn assess_service_charge = CreateStringColumn("assess_service_charge", 1, "Y");
                public DataColumn service_charge_description = CreateStringColumn("service_charge_description", 250, "");
                public DataColumn require_sheet_approval = CreateStringColumn("require_sheet_approval", 1, "N");
                public DataColumn require_billing_approval = CreateStringColumn("require_billing_approval", 1, "N");
                public DataColumn require_receipt_approval = CreateStringColumn("require_receipt_approval", 1, "N");
                /// <summary>
                /// The period and year boundary dates start as DBNull and are tagged IsDate.
                /// </summary>
                public DataColumn period_begin_date = CreateDateColumn("period_begin_date", null);
                public DataColumn period_end_date = CreateDateColumn("period_end_date", null);
                public DataColumn year_begin_date = CreateDateColumn("year_begin_date", null);
                public DataColumn year_end_date = CreateDateColumn("year_end_date", null);
                /// <summary>
                /// Each of the five dunning text columns uses the large text limit.
                /// </summary>
                public DataColumn accounts_receivable_dunning_1 = CreateStringColumn("accounts_receivable_dunning_1",1073741823, "");
                public DataColumn accounts_receivable_dunning_2 = CreateStringColumn("accounts_receivable_dunning_2",1073741823, "");
                public DataColumn accounts_receivable_dunning_3 = CreateStringColumn("accounts_receivable_dunning_3",1073741823, "");
                public DataColumn accounts_receivable_dunning_4 = CreateStringColumn("accounts_receivable_dunning_4",1073741823, "");
                public DataColumn accounts_receivable_dunning_5 = CreateStringColumn("accounts_receivable_dunning_5",1073741823, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class FirmDateTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Firm_Date. The class also offers helpers that add typed rows.
            /// </summary>
            public Definition Columns;
            public FirmDateTable()
                : base("Firm_Date") {
                Columns = new Definition(Table);
            }

            /// <summary>
            /// Adds a row of type "Year" with the given ending date, and returns it.
            /// </summary>
            public DataRow AddYearRow(DateTime endingDate) {
                return AddRow("Year", endingDate);
            }
            /// <summary>
            /// Adds a row of type "Period" with the given ending date, and returns it.
            /// </summary>
            public DataRow AddPeriodRow(DateTime endingDate) {
                return AddRow("Period", endingDate);
            }
            /// <summary>
            /// NewRow fills in the column defaults, which are DBNull for both columns here, before
            /// the two values are set. The row is then added and returned, so callers can read or
            /// change it further. firm_date_type allows 6 characters: "Period" is exactly 6 and
            /// "Year" is 4, so a type string longer than 6 would throw on assignment.
            /// </summary>
            private DataRow AddRow(String firmDateType, DateTime endingDate) {
                DataRow row = Table.NewRow();
                row[Columns.firm_date_type] = firmDateType;
                row[Columns.ending_date] = endingDate;
                // Rows.Add attaches the row to the table. Until this call, the row built by NewRow
                // is not part of the table.
                Table.Rows.Add(row);
                return row;
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// Passes null, so the type column stays DBNull until AddRow writes it.
                /// </summary>
                public DataColumn firm_date_type = CreateStringColumn("firm_date_type", 6, null);
                public DataColumn ending_date = CreateDateColumn("ending_date", null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class GroupingTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Grouping rows. No key is set.
            /// </summary>
            public Definition Columns;
            public GroupingTable()
                : base("Grouping") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn grouping_type = CreateStringColumn("grouping_type", 20, "");
                public DataColumn grouping_id = CreateStringColumn("grouping_id", 11, "");
                public DataColumn grouping_description = CreateStringColumn("grouping_description", 250, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class InvoiceTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Invoice. The constructor keys the table on entry_number.
            /// </summary>
            public Definition Columns;
            public InvoiceTable()
                : base("Invoice") {
                Columns = new Definition(Table);
                // entry_number becomes unique and non-nullable. Because its default is DBNull,
                // each invoice row must have a number before it is added, and a repeated number
                // raises a ConstraintException while constraints are enforced.
                Table.PrimaryKey = new DataColumn[] {Columns.entry_number};
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn invoice_KEY = CreateInt32Column("invoice_KEY", null);
                /// <summary>
                /// Holds an Int32 value only. No relation to Ledger_Entry is declared here, so
                /// matching rows are not checked.
                /// </summary>
                public DataColumn ledger_entry_KEY = CreateInt32Column("ledger_entry_KEY", null);
                public DataColumn invoice_type = CreateStringColumn("invoice_type", 8, "");
                public DataColumn invoice_date = CreateDateColumn("invoice_date", null);
                public DataColumn due_date = CreateDateColumn("due_date", null);
                public DataColumn billed_date = CreateDateColumn("billed_date", null);
                /// <summary>
                /// This column name keeps the double underscore, as "billed__staff_id".
                /// Ledger_Entry maps similar fields to single-underscore names, so the two tables
                /// differ in their column names.
                /// </summary>
                public DataColumn billed__staff_id = CreateStringColumn("billed__staff_id", 11, "");
                public DataColumn time_amount_billed = CreateDecimalColumn("time_amount_billed", 0.00M);
                public DataColumn time_amount_adjusted = CreateDecimalColumn("time_amount_adjusted", 0.00M);
                public DataColumn expense_amount_billed = CreateDecimalColumn("expense_amount_billed", 0.00M);
                public DataColumn expense_amount_adjusted = CreateDecimalColumn("expense_amount_adjusted", 0.00M);
                public DataColumn progress_amount_billed = CreateDecimalColumn("progress_amount_billed", 0.00M);
                public DataColumn surcharge = CreateDecimalColumn("surcharge", 0.00M);
                public DataColumn discount = CreateDecimalColumn("discount", 0.00M);
                public DataColumn sales_tax = CreateDecimalColumn("sales_tax", 0.00M);
                public DataColumn service_tax = CreateDecimalColumn("service_tax", 0.00M);
                public DataColumn client_id = CreateStringColumn("client_id", 11, "");
                public DataColumn entry_date = CreateDateColumn("entry_date", null);
                public DataColumn reference = CreateStringColumn("reference", 30, "");
                public DataColumn amount = CreateDecimalColumn("amount", 0.00M);
                public DataColumn approved_date = CreateDateColumn("approved_date", null);
                public DataColumn approved__staff_id = CreateStringColumn("approved__staff_id", 11, "");
                public DataColumn posted_date = CreateDateColumn("posted_date", null);
                public DataColumn posted__staff_id = CreateStringColumn("posted__staff_id", 11, "");
                /// <summary>
                /// Serves as the primary key for this table, although it is declared late in the
                /// field list.
                /// </summary>
                public DataColumn entry_number = CreateInt32Column("entry_number", null);
                public DataColumn comments = CreateStringColumn("comments",1073741823, "");
                /// <summary>
                /// A single-character flag, so only a one-letter value fits.
                /// </summary>
                public DataColumn printed = CreateStringColumn("printed", 1, "N");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class LedgerEntryTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Ledger_Entry. No key is set here, so entry_number may repeat
            /// within this table.
            /// </summary>
            public Definition Columns;
            public LedgerEntryTable()
                : base("Ledger_Entry") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn ledger_entry_KEY = CreateInt32Column("ledger_entry_KEY", null);
                public DataColumn bank_account_id = CreateStringColumn("bank_account_id", 11, "");
                public DataColumn control_date = CreateDateColumn("control_date", null);
                /// <summary>
                /// The field is named ledger_entry_type, but the column is "entry_type", limited to
                /// 19 characters.
                /// </summary>
                public DataColumn ledger_entry_type = CreateStringColumn("entry_type", 19, "");
                public DataColumn client_id = CreateStringColumn("client_id", 11, "");
                public DataColumn entry_date = CreateDateColumn("entry_date", null);
                public DataColumn reference = CreateStringColumn("reference", 30, "");
                public DataColumn amount = CreateDecimalColumn("amount", 0.00M);
                public DataColumn comments = CreateStringColumn("comments",1073741823, "");
                public DataColumn approved_date = CreateDateColumn("approved_date", null);
                /// <summary>
                /// The field has a double underscore, while the column is "approved_staff_id". The
                /// same applies to posted__staff_id below.
                /// </summary>
                public DataColumn approved__staff_id = CreateStringColumn("approved_staff_id", 11, "");
                public DataColumn posted_date = CreateDateColumn("posted_date", null);
                public DataColumn posted__staff_id = CreateStringColumn("posted_staff_id", 11, "");
                /// <summary>
                /// An ordinary Int32 column here, not a key, unlike Invoice's entry_number.
                /// </summary>
                public DataColumn entry_number = CreateInt32Column("entry_number", null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class LedgerEntryApplicationTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for applications of one entry to another. No key or relation is
            /// defined.
            /// </summary>
            public Definition Columns;
            public LedgerEntryApplicationTable()
                : base("Ledger_Entry_Application") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// The entry types on both sides are limited to 3 characters.
                /// </summary>
                public DataColumn from_type = CreateStringColumn("from_type", 3, "");
                public DataColumn from_entry_number = CreateInt32Column("from_entry_number", null);
                public DataColumn to_type = CreateStringColumn("to_type", 3, "");
                public DataColumn to_entry_number = CreateInt32Column("to_entry_number", null);
                /// <summary>
                /// Starts at 0.00 on new rows.
                /// </summary>
                public DataColumn applied_amount = CreateDecimalColumn("applied_amount", 0.00M);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class OfficeTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Office. It has the same contact layout as Additional_Contact and
            /// Staff, with 25-character phone columns.
            /// </summary>
            public Definition Columns;
            public OfficeTable()
                : base("Office") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn office_id = CreateStringColumn("office_id", 11, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                public DataColumn name = CreateStringColumn("name", 250, "");
                public DataColumn company = CreateStringColumn("company", 250, "");
                public DataColumn title = CreateStringColumn("title", 250, "");
                public DataColumn salutation = CreateStringColumn("salutation", 40, "");
                public DataColumn url = CreateStringColumn("url", 40, "");
                public DataColumn phone_position = CreateStringColumn("phone_position", 14, "");
                public DataColumn address_position = CreateStringColumn("address_position", 4, "");
                public DataColumn email_position = CreateStringColumn("email_position", 6, "");
                public DataColumn primary_phone_type = CreateStringColumn("primary_phone_type", 8, "Business");
                public DataColumn primary_address_type = CreateStringColumn("primary_address_type", 8, "Business");
                public DataColumn mailing_address_type = CreateStringColumn("mailing_address_type", 8, "Business");
                public DataColumn file_as = CreateStringColumn("file_as", 250, "");
                public DataColumn email = CreateStringColumn("email", 320, "");
                /// <summary>
                /// Declared between email and email_display_as, matching Client's order rather than
                /// Additional_Contact's.
                /// </summary>
                public DataColumn business_address_1 = CreateStringColumn("business_address_1", 40, "");
                public DataColumn email_display_as = CreateStringColumn("email_display_as", 320, "");
                public DataColumn email_2 = CreateStringColumn("email_2", 320, "");
                public DataColumn email_2_display_as = CreateStringColumn("email_2_display_as", 320, "");
                public DataColumn email_3 = CreateStringColumn("email_3", 320, "");
                public DataColumn email_3_display_as = CreateStringColumn("email_3_display_as", 320, "");
                public DataColumn business_address_2 = CreateStringColumn("business_address_2", 40, "");
                public DataColumn business_city = CreateStringColumn("business_city", 25, "");
                public DataColumn business_state_abbreviation = CreateStringColumn("business_state_abbreviation", 2, "");
                public DataColumn business_postal_code = CreateStringColumn("business_postal_code", 11, "");
                public DataColumn business_county = CreateStringColumn("business_county", 25, "");
                public DataColumn business_country = CreateStringColumn("business_country", 25, "");
                public DataColumn home_address_1 = CreateStringColumn("home_address_1", 40, "");
                public DataColumn home_address_2 = CreateStringColumn("home_address_2", 40, "");
                public DataColumn home_city = CreateStringColumn("home_city", 25, "");
                public DataColumn home_state_abbreviation = CreateStringColumn("home_state_abbreviation", 2, "");
                public DataColumn home_postal_code = CreateStringColumn("home_postal_code", 11, "");
                public DataColumn home_county = CreateStringColumn("home_county", 25, "");
                public DataColumn home_country = CreateStringColumn("home_country", 25, "");
                public DataColumn other_address_1 = CreateStringColumn("other_address_1", 40, "");
                public DataColumn other_address_2 = CreateStringColumn("other_address_2", 40, "");
                public DataColumn other_city = CreateStringColumn("other_city", 25, "");
                public DataColumn other_state_abbreviation = CreateStringColumn("other_state_abbreviation", 2, "");
                public DataColumn other_postal_code = CreateStringColumn("other_postal_code", 11, "");
                public DataColumn other_county = CreateStringColumn("other_county", 25, "");
                public DataColumn other_country = CreateStringColumn("other_country", 25, "");
                public DataColumn business_phone = CreateStringColumn("business_phone", 25, "");
                public DataColumn business_extension = CreateStringColumn("business_extension", 5, "");
                public DataColumn car_phone = CreateStringColumn("car_phone", 25, "");
                public DataColumn car_extension = CreateStringColumn("car_extension", 5, "");
                public DataColumn fax_phone = CreateStringColumn("fax_phone", 25, "");
                public DataColumn fax_extension = CreateStringColumn("fax_extension", 5, "");
                public DataColumn home_phone = CreateStringColumn("home_phone", 25, "");
                public DataColumn home_extension = CreateStringColumn("home_extension", 5, "");
                public DataColumn mobile_phone = CreateStringColumn("mobile_phone", 25, "");
                public DataColumn mobile_extension = CreateStringColumn("mobile_extension", 5, "");
                public DataColumn other_phone = CreateStringColumn("other_phone", 25, "");
                public DataColumn other_extension = CreateStringColumn("other_extension", 5, "");
                public DataColumn pager_phone = CreateStringColumn("pager_phone", 25, "");
                public DataColumn pager_extension = CreateStringColumn("pager_extension", 5, "");
                public DataColumn contact_category_id_1 = CreateStringColumn("contact_category_id_1", 11, "");
                public DataColumn contact_category_id_2 = CreateStringColumn("contact_category_id_2", 11, "");
                public DataColumn contact_category_id_3 = CreateStringColumn("contact_category_id_3", 11, "");
                public DataColumn contact_category_id_4 = CreateStringColumn("contact_category_id_4", 11, "");
                public DataColumn contact_category_id_5 = CreateStringColumn("contact_category_id_5", 11, "");
                public DataColumn contact_category_id_6 = CreateStringColumn("contact_category_id_6", 11, "");
                public DataColumn contact_category_id_7 = CreateStringColumn("contact_category_id_7", 11, "");
                public DataColumn contact_category_id_8 = CreateStringColumn("contact_category_id_8", 11, "");
                public DataColumn contact_category_id_9 = CreateStringColumn("contact_category_id_9", 11, "");
                public DataColumn contact_category_id_10 = CreateStringColumn("contact_category_id_10", 11, "");
                public DataColumn contact_guid = CreateStringColumn("contact_guid", 70, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ProjectExtensionTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Project_Extension rows. No key is set.
            /// </summary>
            public Definition Columns;
            public ProjectExtensionTable()
                : base("Project_Extension") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn project_number = CreateInt32Column("project_number", null);
                /// <summary>
                /// New rows start at 0, while project_number stays DBNull until it is set.
                /// </summary>
                public DataColumn extension_number = CreateInt32Column("extension_number", 0);
                public DataColumn due_date = CreateDateColumn("due_date", null);
                public DataColumn original_due_date = CreateDateColumn("original_due_date", null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ProjectTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Project. Most string columns use the D helper, so their defaults
            /// apply.
            /// </summary>
            public Definition Columns;
            public ProjectTable()
                : base("Project") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// New rows get -1 rather than DBNull. The table has no primary key, so several
                /// unnumbered rows can exist together, each holding -1.
                /// </summary>
                public DataColumn project_number = CreateInt32Column("project_number", -1);
                /// <summary>
                /// New rows start with "&lt;Description&gt;". long_description starts as an empty
                /// string rather than DBNull.
                /// </summary>
                public DataColumn description = CreateStringColumnD("description", 250, "<Description>");
                public DataColumn long_description = CreateStringColumnD("long_description",1073741823, "");
                /// <summary>
                /// Passes null, so project_template_id stays DBNull until it is set. client_id, the
                /// staff ids and department_id behave the same way.
                /// </summary>
                public DataColumn project_template_id = CreateStringColumnD("project_template_id", 11, null);
                public DataColumn client_id = CreateStringColumnD("client_id", 11, null);
                /// <summary>
                /// New rows start with "DEFAULT", 7 characters within the 11-character limit.
                /// </summary>
                public DataColumn engagement_id = CreateStringColumnD("engagement_id", 11, "DEFAULT");
                public DataColumn priority = CreateStringColumnD("priority", 250, "Normal");
                /// <summary>
                /// New rows start with "Not Started", 11 characters within the 250-character limit.
                /// </summary>
                public DataColumn tracking_description = CreateStringColumnD("tracking_description", 250, "Not Started");
                public DataColumn responsible_staff_id = CreateStringColumnD("responsible_staff_id", 11, null);
                public DataColumn assigned_staff_id = CreateStringColumnD("assigned_staff_id", 11, null);
                public DataColumn department_id = CreateStringColumnD("department_id", 11, null);
                public DataColumn solution_type_name = CreateStringColumnD("solution_type_name", 50, "");
                /// <summary>
                /// The target text is capped at 1000 characters, shorter than the large text
                /// columns.
                /// </summary>
                public DataColumn target = CreateStringColumnD("target",1000, "");
                public DataColumn completion_event = CreateStringColumnD("completion_event", 25, "");
                public DataColumn completion_event_recorded_date = CreateDateColumn("completion_event_recorded_date", null);
                /// <summary>
                /// New rows start with "Y", the one character this column allows.
                /// </summary>
                public DataColumn budgeted_based_on_tasks = CreateStringColumnD("budgeted_based_on_tasks", 1, "Y");
                public DataColumn budgeted_hours = CreateDecimalColumn("budgeted_hours", 0.00M);
                public DataColumn budgeted_amount = CreateDecimalColumn("budgeted_amount", 0.00M);
                /// <summary>
                /// The budget and progress decimals all start at 0.00.
                /// </summary>
                public DataColumn percent_complete = CreateDecimalColumn("percent_complete", 0.00M);
                public DataColumn recieved_date = CreateDateColumn("recieved_date", null);
                /// <summary>
                /// Every date column here starts as DBNull and carries the IsDate tag.
                /// </summary>
                public DataColumn target_start_date = CreateDateColumn("target_start_date", null);
                public DataColumn target_complete_date = CreateDateColumn("target_complete_date", null);
                public DataColumn actual_start_date = CreateDateColumn("actual_start_date", null);
                public DataColumn actual_complete_date = CreateDateColumn("actual_complete_date", null);
                public DataColumn comments = CreateStringColumnD("comments", 1073741823, "");
                public DataColumn original_due_date = CreateDateColumn("original_due_date", null);
                public DataColumn current_due_date = CreateDateColumn("current_due_date", null);
                /// <summary>
                /// New rows start at extension number 0.
                /// </summary>
                public DataColumn extension_number = CreateInt32Column("extension_number", 0);
                /// <summary>
                /// New rows start with "Y".
                /// </summary>
                public DataColumn recurring = CreateStringColumnD("recurring", 1, "Y");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ProjectStaffAssignmentTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for project staff assignments. No key is set.
            /// </summary>
            public Definition Columns;
            public ProjectStaffAssignmentTable()
                : base("Project_Staff_Assignment") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// New rows start with project_number -1 and budgeted_hours -1, while staff_id
                /// stays DBNull.
                /// </summary>
                public DataColumn project_number = CreateInt32Column("project_number", -1);
                public DataColumn staff_id = CreateStringColumnD("staff_id", 11, null);
                public DataColumn budgeted_hours = CreateDecimalColumn("budgeted_hours", -1);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ProjectTemplateEntityTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles pairing templates with entities. Both columns start as empty strings.
            /// </summary>
            public Definition Columns;
            public ProjectTemplateEntityTable()
                : base("Project_Template_Entity") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn project_template_id = CreateStringColumnD("project_template_id", 11, "");
                public DataColumn entity_id = CreateStringColumnD("entity_id", 11, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ProjectTemplateExtensionTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for template extensions. The Int32 columns start at 0, and the
            /// template id starts as DBNull.
            /// </summary>
            public Definition Columns;
            public ProjectTemplateExtensionTable()
                : base("Project_Template_Extension") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn project_template_id = CreateStringColumnD("project_template_id", 11, null);
                public DataColumn extension_number = CreateInt32Column("extension_number", 0);
                public DataColumn extension_month = CreateInt32Column("extension_month", 0);
                public DataColumn extension_day = CreateInt32Column("extension_day", 0);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ProjectTemplateTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Project_Template. Its defaults mirror Project's, with added
            /// generation and target-date settings.
            /// </summary>
            public Definition Columns;
            public ProjectTemplateTable()
                : base("Project_Template") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn project_template_id = CreateStringColumnD("project_template_id", 11, "");
                public DataColumn description = CreateStringColumnD("description", 250, "<Description>");
                public DataColumn long_description = CreateStringColumnD("long_description",1073741823, "");
                public DataColumn engagement_id = CreateStringColumnD("engagement_id", 11, "DEFAULT");
                public DataColumn priority = CreateStringColumnD("priority", 250, "Normal");
                public DataColumn tracking_description = CreateStringColumnD("tracking_description", 250, "Not Started");
                /// <summary>
                /// The grouping type descriptions start as "Specified Staff", or "Specified
                /// Department" for the department column, well within 250 characters.
                /// </summary>
                public DataColumn responsible_staff_grouping_type_description = CreateStringColumnD("responsible_staff_grouping_type_description", 250, "Specified Staff");
                public DataColumn responsible_staff_id = CreateStringColumnD("responsible_staff_id", 11, null);
                public DataColumn assigned_staff_grouping_type_description = CreateStringColumnD("assigned_staff_grouping_type_description", 250, "Specified Staff");
                public DataColumn assigned_staff_id = CreateStringColumnD("assigned_staff_id", 11, null);
                public DataColumn department_grouping_type_description = CreateStringColumnD("department_grouping_type_description", 250, "Specified Department");
                public DataColumn department_id = CreateStringColumnD("department_id", 11, null);
                public DataColumn solution_type_name = CreateStringColumnD("solution_type_name", 50, "");
                public DataColumn target = CreateStringColumnD("target",1000, "");
                public DataColumn completion_event = CreateStringColumnD("completion_event", 25, "");
                public DataColumn budgeted_based_on_tasks = CreateStringColumnD("budgeted_based_on_tasks", 1, "Y");
                public DataColumn budgeted_hours = CreateDecimalColumn("budgeted_hours", 0.00M);
                public DataColumn budgeted_amount = CreateDecimalColumn("budgeted_amount", 0.00M);
                /// <summary>
                /// The default, "When the current project is complete", has 36 characters, which
                /// fits the 40-character limit. A longer method description throws when it is
                /// written.
                /// </summary>
                public DataColumn project_generation_method_description = CreateStringColumnD("project_generation_method_description", 40, "When the current project is complete");
                /// <summary>
                /// New rows start with generation month 2 and generation day 15.
                /// </summary>
                public DataColumn generation_month = CreateInt32Column("generation_month", 2);
                public DataColumn generation_day = CreateInt32Column("generation_day", 15);
                /// <summary>
                /// The default is written in iCalendar recurrence-rule syntax. BYMONTHDAY=-1 counts
                /// back from the end of the month, so with BYMONTH=1 it recurs every year on the
                /// last day of January. The lines are separated by CR LF.
                /// </summary>
                public DataColumn recurrence_rule = CreateStringColumnD("recurrence_rule",1073741823, "X-THOMSONCS-RECURRENCETYPE:Yearly\r\nRRULE:FREQ=YEARLY;BYMONTH=1;BYMONTHDAY=-1\r\n");
                /// <summary>
                /// Both flags are single characters. They start as "Y" for weekdays and "N" for
                /// fiscal year end.
                /// </summary>
                public DataColumn due_date_must_occur_on_weekdays = CreateStringColumnD("due_date_must_occur_on_weekdays", 1, "Y");
                public DataColumn due_date_based_on_fiscal_year_end = CreateStringColumnD("due_date_based_on_fiscal_year_end", 1, "N");
                public DataColumn start_target_date_method_description = CreateStringColumnD("start_target_date_method_description", 250, "Before due date");
                /// <summary>
                /// New rows start with target start month 1 and day 0, and with target complete
                /// month 0 and day 1.
                /// </summary>
                public DataColumn target_start_month = CreateInt32Column("target_start_month", 1);
                public DataColumn target_start_day = CreateInt32Column("target_start_day", 0);
                public DataColumn complete_target_date_method_description = CreateStringColumnD("complete_target_date_method_description", 250, "Before due date");
                public DataColumn target_complete_month = CreateInt32Column("target_complete_month", 0);
                public DataColumn target_complete_day = CreateInt32Column("target_complete_day", 1);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class SheetEntryTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Sheet_Entry. The constructor keys the table on sheet_entry_number.
            /// </summary>
            public Definition Columns;
            public SheetEntryTable()
                : base("Sheet_Entry") {
                Columns = new Definition(Table);
                // Setting the key makes sheet_entry_number unique and non-nullable. Each row needs
                // its own number before Rows.Add, because the default is DBNull.
                Table.PrimaryKey = new DataColumn[] {Columns.sheet_entry_number};
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn sheet_entry_KEY = CreateInt32Column("sheet_entry_KEY", null);
                public DataColumn sheet_entry_number = CreateInt32Column("sheet_entry_number", null);
                public DataColumn client_id = CreateStringColumn("client_id", 11, "");
                public DataColumn engagement_id = CreateStringColumn("engagement_id", 11, "");
                /// <summary>
                /// The project and task numbers start as DBNull. No relation to Project or Task is
                /// declared.
                /// </summary>
                public DataColumn project_number = CreateInt32Column("project_number", null);
                public DataColumn task_number = CreateInt32Column("task_number", null);
                public DataColumn activity_id = CreateStringColumn("activity_id", 11, "");
                public DataColumn entry_date = CreateDateColumn("entry_date", null);
                public DataColumn staff_billing_rate_description = CreateStringColumn("staff_billing_rate_description", 250, "");
                public DataColumn units = CreateDecimalColumn("units", 0.00M);
                public DataColumn unit_cost = CreateDecimalColumn("unit_cost", 0.00M);
                public DataColumn unit_price = CreateDecimalColumn("unit_price", 0.00M);
                public DataColumn amount = CreateDecimalColumn("amount", 0.00M);
                /// <summary>
                /// Built with the D helper, so new rows start with "Y". The other string columns
                /// here use the non-D helper.
                /// </summary>
                public DataColumn amount_is_overridden = CreateStringColumnD("amount_is_overridden", 1, "Y");
                public DataColumn comment = CreateStringColumn("comment",1073741823, "");
                public DataColumn biller_note = CreateStringColumn("biller_note",1073741823, "");
                /// <summary>
                /// Limited to 18 characters.
                /// </summary>
                public DataColumn sheet_entry_type = CreateStringColumn("sheet_entry_type", 18, "");
                public DataColumn staff_id = CreateStringColumn("staff_id", 11, "");
                public DataColumn sheet_date = CreateDateColumn("sheet_date", null);
                public DataColumn approved_date = CreateDateColumn("approved_date", null);
                public DataColumn approved_staff_id = CreateStringColumn("approved_staff_id", 11, "");
                public DataColumn posted_date = CreateDateColumn("posted_date", null);
                public DataColumn posted_staff_id = CreateStringColumn("posted_staff_id", 11, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class ServiceChargeTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Service_Charge. No key is set.
            /// </summary>
            public Definition Columns;
            public ServiceChargeTable()
                : base("Service_Charge") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn description = CreateStringColumn("description", 250, "");
                /// <summary>
                /// New rows start with annual_rate 0.01 rather than zero. The other decimals here
                /// start at 0.00.
                /// </summary>
                public DataColumn annual_rate = CreateDecimalColumn("annual_rate", 0.01M);
                public DataColumn service_charge_type = CreateStringColumn("service_charge_type", 21, "");
                /// <summary>
                /// New rows start with 0 grace days.
                /// </summary>
                public DataColumn grace_days = CreateInt32Column("grace_days", 0);
                public DataColumn minimum_balance = CreateDecimalColumn("minimum_balance", 0.00M);
                public DataColumn minimum_charge = CreateDecimalColumn("minimum_charge", 0.00M);
                public DataColumn use_maximum_charge = CreateStringColumn("use_maximum_charge", 1, "N");
                public DataColumn maximum_charge = CreateDecimalColumn("maximum_charge", 0.00M);
                public DataColumn compound = CreateStringColumn("compound", 1, "N");
                public DataColumn round = CreateStringColumn("round", 1, "N");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StaffBillingRateTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for staff billing rates. No key is set, so one staff id may have
            /// several rate rows.
            /// </summary>
            public Definition Columns;
            public StaffBillingRateTable()
                : base("Staff_Billing_Rate") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn staff_id = CreateStringColumn("staff_id", 11, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                public DataColumn billable_rate = CreateDecimalColumn("billable_rate", 0.00M);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StaffBenefitTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for staff benefits. Every default here is null, so new rows hold
            /// DBNull until they are written.
            /// </summary>
            public Definition Columns;
            public StaffBenefitTable()
                : base("Staff_Benefit") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn activity_id = CreateStringColumn("activity_id", 11, null);
                public DataColumn staff_id = CreateStringColumn("staff_id", 11, null);
                public DataColumn effective_date = CreateDateColumn("effective_date", null);
                /// <summary>
                /// Limited to 5 characters.
                /// </summary>
                public DataColumn active = CreateStringColumn("active", 5, null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StaffBenefitEntryTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for benefit entries. Every default here is null, so new rows hold
            /// DBNull in every column.
            /// </summary>
            public Definition Columns;
            public StaffBenefitEntryTable()
                : base("Staff_Benefit_Entry") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn sheet_date = CreateDateColumn("sheet_date", null);
                public DataColumn entry_date = CreateDateColumn("entry_date", null);
                public DataColumn benefit_entry_type = CreateStringColumn("benefit_entry_type", 250, null);
                public DataColumn comments = CreateStringColumn("comments",1073741823, null);
                /// <summary>
                /// Passes null, so both hours columns start as DBNull rather than zero, unlike most
                /// decimal columns in this schema.
                /// </summary>
                public DataColumn hours_entered = CreateDecimalColumn("hours_entered", null);
                public DataColumn hours = CreateDecimalColumn("hours", null);
                public DataColumn activity_id = CreateStringColumn("activity_id", 11, null);
                public DataColumn staff_id = CreateStringColumn("staff_id", 11, null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StaffTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Staff. The constructor keys the table on staff_id.
            /// </summary>
            public Definition Columns;
            public StaffTable()
                : base("Staff") {
                Columns = new Definition(Table);
                // The key makes staff_id unique and non-nullable. DataTable string comparison is
                // case-insensitive unless CaseSensitive is set, so "ab1" and "AB1" count as the
                // same staff, and adding the second row raises a ConstraintException.
                Table.PrimaryKey = new DataColumn[] {Columns.staff_id};
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn staff_KEY = CreateInt32Column("staff_KEY", null);
                /// <summary>
                /// Limited to 11 characters. As the key, it must hold a distinct value in every
                /// row.
                /// </summary>
                public DataColumn staff_id = CreateStringColumn("staff_id", 11, "");
                public DataColumn description = CreateStringColumn("description", 250, "");
                public DataColumn user_name = CreateStringColumn("user_name", 30, "");
                public DataColumn first_name = CreateStringColumn("first_name", 30, "");
                public DataColumn middle_name = CreateStringColumn("middle_name", 30, "");
                public DataColumn last_name = CreateStringColumn("last_name", 30, "");
                public DataColumn social_security_number = CreateStringColumn("social_security_number", 11, "");
                /// <summary>
                /// Allows up to the large text limit.
                /// </summary>
                public DataColumn photograph = CreateStringColumn("photograph",1073741823, null);
                public DataColumn comments = CreateStringColumn("comments",1073741823, "");
                /// <summary>
                /// The hire, leave and certification dates start as DBNull and carry the IsDate
                /// tag.
                /// </summary>
                public DataColumn date_hired = CreateDateColumn("date_hired", null);
                public DataColumn date_left = CreateDateColumn("date_left", null);
                public DataColumn date_education_met = CreateDateColumn("date_education_met", null);
                public DataColumn date_exam_passed = CreateDateColumn("date_exam_passed", null);
                public DataColumn date_experience_met = CreateDateColumn("date_experience_met", null);
                public DataColumn date_certified = CreateDateColumn("date_certified", null);
                public DataColumn certification_number = CreateStringColumn("certification_number", 10, "");
                public DataColumn status = CreateStringColumn("status", 8, "Active");
                /// <summary>
                /// New rows start with hourly_cost 0.00.
                /// </summary>
                public DataColumn hourly_cost = CreateDecimalColumn("hourly_cost", 0.00M);
                public DataColumn staff_level_id = CreateStringColumn("staff_level_id", 11, "");
                public DataColumn office_id = CreateStringColumn("office_id", 11, "");
                public DataColumn department_id = CreateStringColumn("department_id", 11, "");
                public DataColumn supervisor_staff_id = CreateStringColumn("supervisor_staff_id", 11, "");
                public DataColumn name = CreateStringColumn("name", 250, "");
                public DataColumn company = CreateStringColumn("company", 250, "");
                public DataColumn title = CreateStringColumn("title", 250, "");
                public DataColumn salutation = CreateStringColumn("salutation", 40, "");
                public DataColumn url = CreateStringColumn("url", 40, "");
                public DataColumn phone_position = CreateStringColumn("phone_position", 14, "");
                public DataColumn address_position = CreateStringColumn("address_position", 4, "");
                public DataColumn email_position = CreateStringColumn("email_position", 6, "");
                public DataColumn primary_phone_type = CreateStringColumn("primary_phone_type", 8, "Business");
                public DataColumn primary_address_type = CreateStringColumn("primary_address_type", 8, "Business");
                public DataColumn mailing_address_type = CreateStringColumn("mailing_address_type", 8, "Business");
                public DataColumn file_as = CreateStringColumn("file_as", 250, "");
                public DataColumn email = CreateStringColumn("email", 320, "");
                public DataColumn email_display_as = CreateStringColumn("email_display_as", 320, "");
                public DataColumn email_2 = CreateStringColumn("email_2", 320, "");
                public DataColumn email_2_display_as = CreateStringColumn("email_2_display_as", 320, "");
                public DataColumn email_3 = CreateStringColumn("email_3", 320, "");
                public DataColumn email_3_display_as = CreateStringColumn("email_3_display_as", 320, "");
                public DataColumn business_address_1 = CreateStringColumn("business_address_1", 40, "");
                public DataColumn business_address_2 = CreateStringColumn("business_address_2", 40, "");
                public DataColumn business_city = CreateStringColumn("business_city", 25, "");
                public DataColumn business_state_abbreviation = CreateStringColumn("business_state_abbreviation", 2, "");
                public DataColumn business_postal_code = CreateStringColumn("business_postal_code", 11, "");
                public DataColumn business_county = CreateStringColumn("business_county", 25, "");
                public DataColumn business_country = CreateStringColumn("business_country", 25, "");
                public DataColumn home_address_1 = CreateStringColumn("home_address_1", 40, "");
                public DataColumn home_address_2 = CreateStringColumn("home_address_2", 40, "");
                public DataColumn home_city = CreateStringColumn("home_city", 25, "");
                public DataColumn home_state_abbreviation = CreateStringColumn("home_state_abbreviation", 2, "");
                public DataColumn home_postal_code = CreateStringColumn("home_postal_code", 11, "");
                public DataColumn home_county = CreateStringColumn("home_county", 25, "");
                public DataColumn home_country = CreateStringColumn("home_country", 25, "");
                public DataColumn other_address_1 = CreateStringColumn("other_address_1", 40, "");
                public DataColumn other_address_2 = CreateStringColumn("other_address_2", 40, "");
                public DataColumn other_city = CreateStringColumn("other_city", 25, "");
                public DataColumn other_state_abbreviation = CreateStringColumn("other_state_abbreviation", 2, "");
                public DataColumn other_postal_code = CreateStringColumn("other_postal_code", 11, "");
                public DataColumn other_county = CreateStringColumn("other_county", 25, "");
                public DataColumn other_country = CreateStringColumn("other_country", 25, "");
                public DataColumn business_phone = CreateStringColumn("business_phone", 25, "");
                public DataColumn business_extension = CreateStringColumn("business_extension", 5, "");
                public DataColumn car_phone = CreateStringColumn("car_phone", 25, "");
                public DataColumn car_extension = CreateStringColumn("car_extension", 5, "");
                public DataColumn fax_phone = CreateStringColumn("fax_phone", 25, "");
                public DataColumn fax_extension = CreateStringColumn("fax_extension", 5, "");
                public DataColumn home_phone = CreateStringColumn("home_phone", 25, "");
                public DataColumn home_extension = CreateStringColumn("home_extension", 5, "");
                public DataColumn mobile_phone = CreateStringColumn("mobile_phone", 25, "");
                public DataColumn mobile_extension = CreateStringColumn("mobile_extension", 5, "");
                public DataColumn other_phone = CreateStringColumn("other_phone", 25, "");
                public DataColumn other_extension = CreateStringColumn("other_extension", 5, "");
                public DataColumn pager_phone = CreateStringColumn("pager_phone", 25, "");
                public DataColumn pager_extension = CreateStringColumn("pager_extension", 5, "");
                public DataColumn contact_category_id_1 = CreateStringColumn("contact_category_id_1", 11, "");
                public DataColumn contact_category_id_2 = CreateStringColumn("contact_category_id_2", 11, "");
                public DataColumn contact_category_id_3 = CreateStringColumn("contact_category_id_3", 11, "");
                public DataColumn contact_category_id_4 = CreateStringColumn("contact_category_id_4", 11, "");
                public DataColumn contact_category_id_5 = CreateStringColumn("contact_category_id_5", 11, "");
                public DataColumn contact_category_id_6 = CreateStringColumn("contact_category_id_6", 11, "");
                public DataColumn contact_category_id_7 = CreateStringColumn("contact_category_id_7", 11, "");
                public DataColumn contact_category_id_8 = CreateStringColumn("contact_category_id_8", 11, "");
                public DataColumn contact_category_id_9 = CreateStringColumn("contact_category_id_9", 11, "");
                public DataColumn contact_category_id_10 = CreateStringColumn("contact_category_id_10", 11, "");
                public DataColumn contact_guid = CreateStringColumn("contact_guid", 70, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StaffTargetRangeTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for staff target ranges. No key is set.
            /// </summary>
            public Definition Columns;
            public StaffTargetRangeTable()
                : base("Staff_Target_Range") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// Built with the D helper and a null default, so staff_id stays DBNull until it is
                /// set.
                /// </summary>
                public DataColumn staff_id = CreateStringColumnD("staff_id", 11, null);
                public DataColumn from_date = CreateDateColumn("from_date", null);
                public DataColumn to_date = CreateDateColumn("to_date", null);
                public DataColumn staff_rate_description = CreateStringColumn("staff_rate_description", 250, null);
                /// <summary>
                /// Each weekday's target hours, and the billable figures below, start at 0.00.
                /// </summary>
                public DataColumn target_hours_sunday = CreateDecimalColumn("target_hours_sunday", 0.00M);
                public DataColumn target_hours_monday = CreateDecimalColumn("target_hours_monday", 0.00M);
                public DataColumn target_hours_tuesday = CreateDecimalColumn("target_hours_tuesday", 0.00M);
                public DataColumn target_hours_wednesday = CreateDecimalColumn("target_hours_wednesday", 0.00M);
                public DataColumn target_hours_thursday = CreateDecimalColumn("target_hours_thursday", 0.00M);
                public DataColumn target_hours_friday = CreateDecimalColumn("target_hours_friday", 0.00M);
                public DataColumn target_hours_saturday = CreateDecimalColumn("target_hours_saturday", 0.00M);
                public DataColumn billable_percent = CreateDecimalColumn("billable_percent", 0.00M);
                public DataColumn billable_amount = CreateDecimalColumn("billable_amount", 0.00M);
                /// <summary>
                /// A single-character flag.
                /// </summary>
                public DataColumn billable_amount_is_overridden = CreateStringColumn("billable_amount_is_overridden", 1, null);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StandardTextTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for standard text entries.
            /// </summary>
            public Definition Columns;
            public StandardTextTable()
                : base("Standard_Text") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn standard_text_id = CreateStringColumn("standard_text_id", 11, "");
                /// <summary>
                /// The description column uses the large text limit.
                /// </summary>
                public DataColumn standard_text_description = CreateStringColumn("standard_text_description",1073741823, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class StatusTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for the status table, which has a single message column.
            /// </summary>
            public Definition Columns;
            public StatusTable()
                : base("_STATUS_") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn message = CreateStringColumn("message",1073741823, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class XmlLoadErrorTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for load errors. The column names contain spaces and capitals, so
            /// string lookups must match them exactly.
            /// </summary>
            public Definition Columns;
            public XmlLoadErrorTable()
                : base("XML Conversion Data") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// The field is named message, but the column is "Message".
                /// </summary>
                public DataColumn message = CreateStringColumn("Message",1073741823, "");
                public DataColumn source = CreateStringColumn("Source",1073741823, "");
                /// <summary>
                /// The line number and line position columns start at 0 rather than DBNull.
                /// </summary>
                public DataColumn lineNumber = CreateInt32Column("Line Number", 0);
                public DataColumn linePosition = CreateInt32Column("Line Position", 0);
                public DataColumn xmlRecordType = CreateStringColumn("Record Type",1073741823, "");
                public DataColumn xmlRecord = CreateStringColumn("Record",1073741823, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TaskTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Task. No key is set, so project and task number pairs are not
            /// checked for uniqueness.
            /// </summary>
            public Definition Columns;
            public TaskTable()
                : base("Task") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                /// <summary>
                /// Both numbers start as DBNull. completion_order starts at 1.
                /// </summary>
                public DataColumn project_number = CreateInt32Column("project_number", null);
                public DataColumn task_number = CreateInt32Column("task_number", null);
                public DataColumn completion_order = CreateInt32Column("completion_order", 1);
                public DataColumn activity_id = CreateStringColumnD("activity_id", 11, null);
                public DataColumn staff_id = CreateStringColumnD("staff_id", 11, null);
                /// <summary>
                /// New rows start with "Not Started". The budget decimals start at 0.00.
                /// </summary>
                public DataColumn tracking_description = CreateStringColumnD("tracking_description", 250, "Not Started");
                public DataColumn budgeted_hours = CreateDecimalColumn("budgeted_hours", 0.00M);
                public DataColumn budgeted_amount = CreateDecimalColumn("budgeted_amount", 0.00M);
                public DataColumn target_start_date = CreateDateColumn("target_start_date", null);
                public DataColumn target_complete_date = CreateDateColumn("target_complete_date", null);
                public DataColumn actual_start_date = CreateDateColumn("actual_start_date", null);
                public DataColumn actual_complete_date = CreateDateColumn("actual_complete_date", null);
                public DataColumn solution_type_name = CreateStringColumnD("solution_type_name", 50, "");
                public DataColumn target = CreateStringColumnD("target",1000, "");
                public DataColumn completion_event = CreateStringColumnD("completion_event", 25, "");
                public DataColumn completion_event_recorded_date = CreateDateColumn("completion_event_recorded_date", null);
                public DataColumn comments = CreateStringColumnD("comments", 1073741823, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TaskStaffAssignmentTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for task staff assignments. No key is set.
            /// </summary>
            public Definition Columns;
            public TaskStaffAssignmentTable()
                : base("Task_Staff_Assignment") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn project_number = CreateInt32Column("project_number", null);
                /// <summary>
                /// New rows start with task_number 0, while project_number stays DBNull.
                /// budgeted_hours starts at -1.
                /// </summary>
                public DataColumn task_number = CreateInt32Column("task_number", 0);
                /// <summary>
                /// This staff_id allows 25 characters, more than the 11 allowed by staff_id in the
                /// Staff table.
                /// </summary>
                public DataColumn staff_id = CreateStringColumnD("staff_id", 25, 0);
                public DataColumn budgeted_hours = CreateDecimalColumn("budgeted_hours", -1);
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TaskTemplateTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for Task_Template. Its target-date defaults match Project_Template's.
            /// </summary>
            public Definition Columns;
            public TaskTemplateTable()
                : base("Task_Template") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn project_template_id = CreateStringColumnD("project_template_id", 11, null);
                /// <summary>
                /// New rows start with completion_order 1.
                /// </summary>
                public DataColumn completion_order = CreateInt32Column("completion_order", 1);
                public DataColumn activity_id = CreateStringColumnD("activity_id", 11, null);
                public DataColumn staff_id = CreateStringColumnD("staff_id", 11, null);
                public DataColumn tracking_description = CreateStringColumnD("tracking_description", 250, "Not Started");
                public DataColumn budgeted_hours = CreateDecimalColumn("budgeted_hours", 0.00M);
                public DataColumn budgeted_amount = CreateDecimalColumn("budgeted_amount", 0.00M);
                public DataColumn start_target_date_method_description = CreateStringColumnD("start_target_date_method_description", 250, "Before due date");
                /// <summary>
                /// New rows start with target start month 1 and day 0, and with target complete
                /// month 0 and day 1.
                /// </summary>
                public DataColumn target_start_month = CreateInt32Column("target_start_month", 1);
                public DataColumn target_start_day = CreateInt32Column("target_start_day", 0);
                public DataColumn complete_target_date_method_description = CreateStringColumnD("complete_target_date_method_description", 250, "Before due date");
                public DataColumn target_complete_month = CreateInt32Column("target_complete_month", 0);
                public DataColumn target_complete_day = CreateInt32Column("target_complete_day", 1);
                public DataColumn comments = CreateStringColumnD("comments",1073741823, "");
                public DataColumn solution_type_name = CreateStringColumnD("solution_type_name", 50, "");
                public DataColumn target = CreateStringColumnD("target",1000, "");
                public DataColumn completion_event = CreateStringColumnD("completion_event", 25, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TaxAreaTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for tax areas, which have a single description column.
            /// </summary>
            public Definition Columns;
            public TaxAreaTable()
                : base("Tax_Area") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn tax_area_description = CreateStringColumn("tax_area_description", 250, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TaxAreaTaxingAuthorityTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for rows pairing a tax area with a taxing authority. No relation to
            /// either table is declared.
            /// </summary>
            public Definition Columns;
            public TaxAreaTaxingAuthorityTable()
                : base("Tax_Area_Taxing_Authority") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn tax_area_description = CreateStringColumn("tax_area_description", 250, "");
                public DataColumn taxing_authority_description = CreateStringColumn("taxing_authority_description", 250, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TaxingAuthorityTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for taxing authorities. No key is set.
            /// </summary>
            public Definition Columns;
            public TaxingAuthorityTable()
                : base("Taxing_Authority") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn taxing_authority_description = CreateStringColumn("taxing_authority_description", 250, "");
                /// <summary>
                /// New rows start with rate 0.00.
                /// </summary>
                public DataColumn rate = CreateDecimalColumn("rate", 0.00M);
                /// <summary>
                /// Limited to 8 characters.
                /// </summary>
                public DataColumn type = CreateStringColumn("type", 8, "Sales");
                public DataColumn gl_account = CreateStringColumn("gl_account", 60, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public class TrackingDescriptionTable : TableDefinitionBase {
            /// <summary>
            /// Typed handles for tracking descriptions, which have a single description column
            /// limited to 250 characters.
            /// </summary>
            public Definition Columns;
            public TrackingDescriptionTable()
                : base("Tracking_Description") {
                Columns = new Definition(Table);
            }

            public class Definition : ColumnDefinitionsBase {
                public DataColumn description = CreateStringColumn("description", 250, "");
                public Definition(DataTable table) : base(table) { }
            }
        }
    }
}
