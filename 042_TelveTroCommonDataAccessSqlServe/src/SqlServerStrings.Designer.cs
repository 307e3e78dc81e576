namespace TelveTro.Common.DataAccess.SqlServer {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SqlServerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public SqlServerStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.Common.DataAccess.SqlServer.SqlServerStrings", typeof(SqlServerStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static string ErrorFormat_DatabaseChangedMustRestart(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorFormat_DatabaseChangedMustRestart", currentCulture);
        }
        
        public static string ErrorFormat_FailedToParseFormula(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorFormat_FailedToParseFormula", currentCulture);
        }
        
        public static string ErrorFormat_FailedToParseText(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorFormat_FailedToParseText", currentCulture);
        }
        
        public static string ErrorMessage_FilterConditionsExcludedFromQuery(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_FilterConditionsExcludedFromQuery", currentCulture);
        }
    }
}
