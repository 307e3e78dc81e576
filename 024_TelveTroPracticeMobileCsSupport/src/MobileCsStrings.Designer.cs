#pragma warning disable 1591

namespace TelveTro.PracticeMobileCs.Support {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MobileCsStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MobileCsStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.PracticeMobileCs.Support.MobileCsStrings", typeof(MobileCsStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AddInConfigurationEditorWindow_DatabaseAccessError {
            get {
                return ResourceManager.GetString("AddInConfigurationEditorWindow_DatabaseAccessError", resourceCulture);
            }
        }

        public static string AddInConfigurationEditorWindow_InvalidStaff {
            get {
                return ResourceManager.GetString("AddInConfigurationEditorWindow_InvalidStaff", resourceCulture);
            }
        }

        public static string AddInConfigurationEditorWindow_StaffIDBlank {
            get {
                return ResourceManager.GetString("AddInConfigurationEditorWindow_StaffIDBlank", resourceCulture);
            }
        }

        public static string DataSession_CodeBaseDirectoryError {
            get {
                return ResourceManager.GetString("DataSession_CodeBaseDirectoryError", resourceCulture);
            }
        }

        public static string DataSession_LoginFailed {
            get {
                return ResourceManager.GetString("DataSession_LoginFailed", resourceCulture);
            }
        }

        public static string DataSession_MissingDatabase {
            get {
                return ResourceManager.GetString("DataSession_MissingDatabase", resourceCulture);
            }
        }

        public static string DataSession_MissingDatabaseOnServer {
            get {
                return ResourceManager.GetString("DataSession_MissingDatabaseOnServer", resourceCulture);
            }
        }

        public static string DataSession_MultipleDatabasesFound {
            get {
                return ResourceManager.GetString("DataSession_MultipleDatabasesFound", resourceCulture);
            }
        }

        public static string DataSession_MultipleDatabasesFoundOnServer {
            get {
                return ResourceManager.GetString("DataSession_MultipleDatabasesFoundOnServer", resourceCulture);
            }
        }

        public static string ExpressionUtilities_NotApplicable {
            get {
                return ResourceManager.GetString("ExpressionUtilities_NotApplicable", resourceCulture);
            }
        }

        public static string UserQueries_TimerType_Desktop {
            get {
                return ResourceManager.GetString("UserQueries_TimerType_Desktop", resourceCulture);
            }
        }

        public static string UserQueries_TimerType_TimeEntry {
            get {
                return ResourceManager.GetString("UserQueries_TimerType_TimeEntry", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
