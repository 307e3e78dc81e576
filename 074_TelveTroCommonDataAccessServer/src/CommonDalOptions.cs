namespace TelveTro.Common.DataAccess.Server
{
    // contains common data access options, unrelated to the specific database being accessed
    public class CommonDalOptions
    {
        // BuildTsql(true): automatically promotes constants in expressions to query arguments; must be true when using
        // scalar predicate constraints for security purposes
        public const string KeyAutomaticallyParameterizeExpressionQueries = "AutomaticallyParameterizeExpressionQueries";

        // BuildTsql(): for SQL Server, the total number of scalar arguments representable by an IN predicate:
        // 2,100 Maximum number of parameters in stored procedures, conversion functions, triggers, and user-defined table type
        // https://msdn.microsoft.com/en-us/library/ms143432.aspx
        public const string KeyMaxScalarArgsForInPredicate = "TsqlMaxScalarArgsForInPredicate";

        // ResultSetTable-related key: the depth beyond which members cannot access properties of prior results without
        // storing them in cache namespaces
        public const string KeyPriorResultComplexityThreshold = "CacheResultsPriorResultThreshold";

        /// <summary>
        /// Both this and KeyUseSmallQueriesForHierarchicalFill are read by the instance
        /// constructor; renaming a value breaks existing config entries.
        /// </summary>
        public const string KeyTsqlMaxBatchSize = "TsqlMaxBatchSize";
        public const string KeyUseSmallQueriesForHierarchicalFill = "CDAFillUsingSmallQueries";

        /// <summary>
        /// Private because it is only used as the prefix and fallback key in
        /// GetConstraintFilteringOptions.
        /// </summary>
        private const string KeyConstraintsFilteringOptions = "ConstraintOptions";

        /// <summary>
        /// Static, so it applies to every CommonDalOptions instance and is set once by the static
        /// constructor.
        /// </summary>
        public static bool AssertAboutIgnoredFilterConditions { get; set; } // default value set from app.config

        /// <summary>
        /// Looks for "ConstraintOptions.&lt;constraintName&gt;" first and falls back to plain
        /// "ConstraintOptions"; the result is null when neither key exists.
        /// </summary>
        public static string GetConstraintFilteringOptions(string constraintName)
        {
            // see if the application happens to have specified fill redirection for this particular constraint
            return AppConfigFile.GetKeyData($"{KeyConstraintsFilteringOptions}.{constraintName}", null) ??
                // return the global option instead, which defaults to null if unspecified by the app author
                AppConfigFile.GetKeyData(KeyConstraintsFilteringOptions, null);
        }

        // options that can be specified via app.config but can also be overridden by a parameter where technically
        // useful - eg DataAccess.Export(), Filter
        // DataAccess.Fill()
        public static bool UsePessimisticFilterOverride { get {
            // Read from config on every access, not cached, so it follows the file rather than a
            // value set in code.
            return AppConfigFile.GetKeyData("UsePessimisticFilterOverride", defaultValue: false); } }

        // DataAccess.ExportReport()
        public static bool UsePessimisticFilterRangeForReportsOverride
        {
            get
            {
                return AppConfigFile.GetKeyData("UsePessimisticFilterRangeForReports", defaultValue: false);
            }
        }

        // Filter(): warns the user per instance if any part of a filter range is ignored by the constraint
        public static bool WarnUserAboutIgnoredFilterConditions { get; set; }  // default value set from app.config

        // BuildTsql(bool parameterize = true): automatically promotes constants in expressions to query arguments; must
        // be true when using scalar predicate constraints for security purposes
        public bool AutomaticallyParameterizeExpressionQueries { get; set; }

        // BuildTsql(): annotate each query with inline data such as line number and file name for easier debugging
        public bool EnableQuerySourceComments { get; set; }

        // BuildTsql(): the total number of scalar arguments supported by the current database; exceeding this limit
        // will result in an exception
        public int MaxBatchParameters { get; set; }

        // BuildTsql(): the depth beyond which members cannot access properties of prior results without storing them
        // in cache namespaces
        public int PriorResultComplexityThreshold { get; set; }

        // causes an exception to be thrown if data modification is attempted when the current database connection does
        // not have its isolation level set to a compatible level (ReadCommitted or ReadUncommitted); generally this
        // should be set from app.config, because changing it downstream would be a hack
        public bool ThrowOnIsolationLevelMismatch { get; set; }

        // DataAccess.Fill(): forces hierarchy filling logic to query the database in the smallest batches possible
        // to minimize latency at the potential cost of data consistency errors; likely to be removed at some point since
        // this should only be required until joins are optimized fully
        public bool CDAFillUsingSmallQueries { get; set; }

        // DataAccess.BuildTsql(): add validation code to scripts that checks the copy of one or more database objects
        // on the server matches the corresponding object(s) used when initializing this object, causing the script to
        // fail and roll back if the schemas do not match; defaults to true
        public bool ValidateDataAccessScriptArguments { get; set; }

        // BuildTsql(): sets TsqlTableArgumentRepresentation to XmlWithXmlPrepareDocument for simplicity; raw bytes can
        // be less performant than XML under many common TSQL conditions
        public bool TsqlAlwaysParameterizeTableValues { get; set; }

        // BuildTsql(): the size of query batches that will cause multiple INSERT statements to be generated during
        // ReplaceRows constraint processing
        public int TsqlMaxBatchSize { get; set; }

        // BuildTsql(int? maxParameters): the maximum number of scalar arguments that are generated for an IN predicate:
        // those which generate more than the specified limit are automatically joined against a (temporary) table
        // instead
        public int TsqlMaxScalarArgsForInPredicate { get; set; }

        // ReplaceRows constraint processing: preserve the primary key of the temporary table storing new table values
        // across multiple replace row operations on the same variable (minor performance cost)
        public bool TsqlPreserveTemporaryTablePrimaryKeyOnReplace { get; set; }

        // BuildTsql(): specifies whether to create a clustered or non-clustered primary key on temporary tables
        // generated for inline table arguments
        public bool TsqlUseClusteredTemporaryTablePrimaryKey { get; set; }

        // BuildTsql(): specifies whether to encode arrays as multiple literals in a table value constructor or
        // encoded XML, which is more useful for large collections but less performant for smaller
        public TsqlTableRepresentation TsqlTableArgumentRepresentation { get; set; }

        // CDAScript attempts to represent expression variables (as opposed to code parameters) and record set
        // variables using SQL batch variables rather than XML documents stored in BLOBs
        public bool TsqlRepresentTableScriptVariableAsBatchVariable { get; set; }

        // BuildTsql(): represent table arguments and parameters as T-SQL Table Valued Parameters when possible
        public bool TsqlUseTableValuedParameters { get; set; }

        /// <summary>
        /// The value names given in config must match these member names.
        /// </summary>
        public enum TsqlTableRepresentation
        {
            XmlWithXmlPrepareDocument,
            XmlWithXQuery,
            TableValueConstructor,
        }

        public CommonDalOptions()
        {
            this.TsqlAlwaysParameterizeTableValues = AppConfigFile.GetKeyData("TsqlAlwaysParameterizeTableValues", defaultValue: false);
            // Defaults to true because scalar predicate constraints rely on constants being passed
            // as query arguments.
            this.AutomaticallyParameterizeExpressionQueries = AppConfigFile.GetKeyData(KeyAutomaticallyParameterizeExpressionQueries, defaultValue: true);
            this.EnableQuerySourceComments = AppConfigFile.GetKeyData("EnableQuerySourceComments", defaultValue: false);
            // Not read from config; copies start from this value unless set directly, matching the
            // SQL Server limit of 2,100 parameters.
            this.MaxBatchParameters = 2100;
            // With the default of 100, an IN list of 101 scalars or more is joined against a
            // temporary table instead of becoming parameters.
            this.TsqlMaxScalarArgsForInPredicate = AppConfigFile.GetKeyData(KeyMaxScalarArgsForInPredicate, defaultValue: 100);
            this.PriorResultComplexityThreshold = AppConfigFile.GetKeyData(KeyPriorResultComplexityThreshold, defaultValue: 3);
            this.ThrowOnIsolationLevelMismatch = AppConfigFile.GetKeyData("ThrowOnIsolationLevelMismatch", defaultValue: false);
            this.CDAFillUsingSmallQueries = AppConfigFile.GetKeyData(KeyUseSmallQueriesForHierarchicalFill, defaultValue: false);
            // One of only two options that default to true; a missing key still adds schema
            // validation to scripts.
            this.ValidateDataAccessScriptArguments = AppConfigFile.GetKeyData("ValidateDataAccessScriptArguments", defaultValue: true);
            // 268435456 is 1024 * 1024 * 256, so with no config entry a ReplaceRows batch almost
            // never splits into several INSERT statements.
            this.TsqlMaxBatchSize = AppConfigFile.GetKeyData(KeyTsqlMaxBatchSize, defaultValue: 268435456); // 1024 * 1024 * 256
            this.TsqlPreserveTemporaryTablePrimaryKeyOnReplace = AppConfigFile.GetKeyData("PreserveTemporaryTablePrimaryKeyOnReplace", defaultValue: false);
            this.TsqlUseClusteredTemporaryTablePrimaryKey = AppConfigFile.GetKeyData("UseClusteredTemporaryTablePrimaryKey", defaultValue: false);
            // GetKeyData is called with the enum type argument, so the config value must name one
            // of TsqlTableRepresentation's members.
            this.TsqlTableArgumentRepresentation = AppConfigFile.GetKeyData<TsqlTableRepresentation>("TsqlTableArgumentRepresentation", defaultValue: TsqlTableRepresentation.TableValueConstructor);
            this.TsqlRepresentTableScriptVariableAsBatchVariable = AppConfigFile.GetKeyData("TsqlRepresentTableScriptVariableAsBatchVariable", defaultValue: false);
            this.TsqlUseTableValuedParameters = AppConfigFile.GetKeyData("TsqlUseTableValuedParameters", defaultValue: false);
        }

        /// <summary>
        /// Copies instance options only; the static filter options stay shared and the
        /// config-backed overrides are read live, so neither is part of a copy.
        /// </summary>
        public CommonDalOptions(CommonDalOptions other)
        {
            this.TsqlAlwaysParameterizeTableValues = other.TsqlAlwaysParameterizeTableValues;
            this.AutomaticallyParameterizeExpressionQueries = other.AutomaticallyParameterizeExpressionQueries;
            this.EnableQuerySourceComments = other.EnableQuerySourceComments;
            this.MaxBatchParameters = other.MaxBatchParameters;
            this.TsqlMaxScalarArgsForInPredicate = other.TsqlMaxScalarArgsForInPredicate;
            this.PriorResultComplexityThreshold = other.PriorResultComplexityThreshold;
            this.ThrowOnIsolationLevelMismatch = other.ThrowOnIsolationLevelMismatch;
            this.CDAFillUsingSmallQueries = other.CDAFillUsingSmallQueries;
            this.ValidateDataAccessScriptArguments = other.ValidateDataAccessScriptArguments;
            this.TsqlMaxBatchSize = other.TsqlMaxBatchSize;
            this.TsqlPreserveTemporaryTablePrimaryKeyOnReplace = other.TsqlPreserveTemporaryTablePrimaryKeyOnReplace;
            this.TsqlUseClusteredTemporaryTablePrimaryKey = other.TsqlUseClusteredTemporaryTablePrimaryKey;
            this.TsqlTableArgumentRepresentation = other.TsqlTableArgumentRepresentation;
            this.TsqlRepresentTableScriptVariableAsBatchVariable = other.TsqlRepresentTableScriptVariableAsBatchVariable;
            this.TsqlUseTableValuedParameters = other.TsqlUseTableValuedParameters;
        }

        /// <summary>
        /// Returns a separate instance, so changing the clone does not affect this one.
        /// </summary>
        public CommonDalOptions Clone()
        {
            return new CommonDalOptions(this);
        }

        /// <summary>
        /// Runs once per AppDomain before first use; setting either property afterwards changes it
        /// for all callers.
        /// </summary>
        static CommonDalOptions()
        {
            CommonDalOptions.WarnUserAboutIgnoredFilterConditions = AppConfigFile.GetKeyData("WarnUserAboutIgnoredFilterConditions", defaultValue: false);
            CommonDalOptions.AssertAboutIgnoredFilterConditions = AppConfigFile.GetKeyData("AssertAboutIgnoredFilterConditions", defaultValue: false);
        }
    }
}
