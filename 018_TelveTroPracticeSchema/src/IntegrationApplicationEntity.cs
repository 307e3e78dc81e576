/*
 * Describes the Integration_Application table to the data layer as a singleton entity: its five
 * column descriptors, the tables whose integration_application_KEY refers back to it, and how its
 * rows are shown to users. Stored descriptions for a few known applications are swapped for
 * localized or branded names. In C# this happens through TranslateKeyToBrandName. In queries it
 * happens through GetIdentityScalarExpression, which builds a CASE over the same key list so that
 * database results match what the static method returns.
 */
namespace TelveTro.PracticeSchema {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Settings;
    using TelveTro.Common.Model;
    using TelveTro.Common.Security;
    using TelveTro.Common.License;

    [CLSCompliant(false)]
    public class IntegrationApplicationEntity : EntityBase {
        /// <summary>
        /// Stored description values that GetIdentityScalarExpression maps to display names. A key
        /// left out of this list is shown in queries exactly as stored, even though
        /// TranslateKeyToBrandName would still try to translate it.
        /// </summary>
        private static readonly ReadOnlyCollection<string> TranslatableKeys = new ReadOnlyCollection<string>(new List<string>() {
            "Practice CS",
            "Mobile CS",
            "NetFirm CS",
            "CSA"
        });

        /// <summary>
        /// Turns a stored description into the name shown for the given culture. For example
        /// "Mobile CS" becomes the lookup key "Mobile_CS", and if BrandManager returns null or an
        /// empty string for it, "Mobile CS" itself comes back. A null or empty key is returned
        /// unchanged without any lookup.
        /// </summary>
        public static string TranslateKeyToBrandName(string key, System.Globalization.CultureInfo language) {
            switch (key) {
                case "Practice CS":
                    return BrandManager.GetProductName(language);
                case "CSA":
                    return "TelveTro Accounting";  // Ignore brand context
                // These labels share the default path, so they behave exactly like any other
                // unlisted string.
                case "Mobile CS":
                case "NetFirm CS":
                case "Accounting CS":
                case "FileCabinet CS":
                default:
                    if (!string.IsNullOrEmpty(key)) {
                        // Only spaces are replaced, so "NetFirm CS" is looked up as "NetFirm_CS"
                        // and other characters pass through as they are.
                        var fullKey = key.Replace(" ", "_");
                        var translation = BrandManager.GetString(fullKey, language);
                        if (!string.IsNullOrEmpty(translation)) {
                            return translation;
                        }
                    }

                    return key;
            }
        }

        /// <summary>
        /// Builds a list that alternates condition and result for Expression.Case: for each
        /// translatable key, a test that Description equals it, followed by its translated name in
        /// the data service's language. The closing true/Description pair catches every other row,
        /// so unknown descriptions come through as stored. The translations are computed once,
        /// while the expression is built, so they use the language reported at that moment.
        /// </summary>
        public override Expression GetIdentityScalarExpression(IDataService dataService) {
            var expression = new List<Expression>();
            foreach (string translatableKey in TranslatableKeys) {
                expression.Add(Fields.Description == translatableKey);
                expression.Add(TranslateKeyToBrandName(translatableKey, dataService.GetLanguageInfo()));
            }

            expression.Add(true);
            expression.Add(Fields.Description);

            return Expression.Case(expression);
        }

        public static readonly DataColumnDescriptor IntegrationApplicationKey = new DataColumnDescriptor("integration_application_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", System.Data.SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        /// <summary>
        /// Unlike the other nullable columns, the updating staff key defaults to 0 instead of
        /// DBNull.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.AllowDBNull);

        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        /// <summary>
        /// Required column (no AllowDBNull) that defaults to an empty string and holds up to 250
        /// characters. Its case-insensitive collation means the equality tests built in
        /// GetIdentityScalarExpression ignore case when the database evaluates them.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

        private static readonly IntegrationApplicationEntity _instance = new IntegrationApplicationEntity();
        public const string _TableName = "Integration_Application";
        private static DataColumnDescriptorCollection _columnDescriptors;

        public static IntegrationApplicationEntity Instance {
            get { return _instance; }
        }

        private IntegrationApplicationEntity() {
        }

        public override string TableName {
            get { return _TableName; }
        }

        public override string PrimaryKeyName {
            // The descriptor converts implicitly to its column name here and in IdentifierName.
            get { return IntegrationApplicationKey; }
        }

        public override string ReadSource {
            get { return _TableName; }
        }

        public override bool HasIdentifier {
            get { return true; }
        }

        public override string IdentifierName {
            get { return Description; }
        }

        /// <summary>
        /// A new collection is built on every read. It lists the five tables whose
        /// integration_application_KEY column points at this table's key.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables {
            get {
                return new RelatedTableEntryCollection(new RelatedTableEntry[] {
                                                                                                                                         new RelatedTableEntry("Client_Financial_Data", "integration_application_KEY", _TableName, IntegrationApplicationKey),
                                                                                                      new RelatedTableEntry("Integration_Invoice", "integration_application_KEY", _TableName, IntegrationApplicationKey),
                                                                                                                                         new RelatedTableEntry("Interaction", "integration_application_KEY", _TableName, IntegrationApplicationKey),
                                                                                                                                         new RelatedTableEntry("Sheet_Entry", "integration_application_KEY", _TableName, IntegrationApplicationKey),
                                                                                                                                         new RelatedTableEntry("Status_Event", "integration_application_KEY", _TableName, IntegrationApplicationKey)});
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors {
            get{
                // Built on first read and cached for all later reads. The array order sets the
                // order of columns in the collection.
                if (_columnDescriptors == null) {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {IntegrationApplicationKey,                                     RowVersion,     UpdateStaffKey,     UpdateDateUtc,                                    Description});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges {
            get { return true; }
        }
    }
}
