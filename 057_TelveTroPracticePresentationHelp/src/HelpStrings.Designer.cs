namespace TelveTro.Practice.Presentation.Help {
    using System;
    

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class HelpStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal HelpStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.Practice.Presentation.Help.HelpStrings", typeof(HelpStrings).Assembly);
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
        
        /// 
        ///   Looks up a localized string similar to Warning: This computer program is protected by copyright law and international treaties. Unauthorized reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties, and will be prosecuted to the maximum extent possible under the law..
        /// 
        public static string CopyrightWarning {
            get {
                return ResourceManager.GetString("CopyrightWarning", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to About {0}™.
        /// 
        public static string HelpAboutForm_FormTitleText {
            get {
                return ResourceManager.GetString("HelpAboutForm_FormTitleText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Download Licenses....
        /// 
        public static string HelpAboutScreen__DownloadLicensesButtonText {
            get {
                return ResourceManager.GetString("HelpAboutScreen__DownloadLicensesButtonText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Trial Licenses....
        /// 
        public static string HelpAboutScreen__TrialLicensesButtonText {
            get {
                return ResourceManager.GetString("HelpAboutScreen__TrialLicensesButtonText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string with the contact information.
        /// 
        public static string HelpAboutScreen_ContactInfo {
            get {
                return ResourceManager.GetString("HelpAboutScreen_ContactInfo", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Firm:.
        /// 
        public static string HelpAboutScreen_FirmHeaderLabelText {
            get {
                return ResourceManager.GetString("HelpAboutScreen_FirmHeaderLabelText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Firm.
        /// 
        public static string HelpAboutScreen_FirmUltratexteditorText {
            get {
                return ResourceManager.GetString("HelpAboutScreen_FirmUltratexteditorText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Expires.
        /// 
        public static string HelpAboutScreen_GridHeaderCaption_Expires {
            get {
                return ResourceManager.GetString("HelpAboutScreen_GridHeaderCaption_Expires", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to License#.
        /// 
        public static string HelpAboutScreen_GridHeaderCaption_License {
            get {
                return ResourceManager.GetString("HelpAboutScreen_GridHeaderCaption_License", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Product.
        /// 
        public static string HelpAboutScreen_GridHeaderCaption_Product {
            get {
                return ResourceManager.GetString("HelpAboutScreen_GridHeaderCaption_Product", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Timekeepers.
        /// 
        public static string HelpAboutScreen_GridHeaderCaption_Timekeepers {
            get {
                return ResourceManager.GetString("HelpAboutScreen_GridHeaderCaption_Timekeepers", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Type.
        /// 
        public static string HelpAboutScreen_GridHeaderCaption_Type {
            get {
                return ResourceManager.GetString("HelpAboutScreen_GridHeaderCaption_Type", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Version.
        /// 
        public static string HelpAboutScreen_GridHeaderCaption_Version {
            get {
                return ResourceManager.GetString("HelpAboutScreen_GridHeaderCaption_Version", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to License....
        /// 
        public static string HelpAboutScreen_LicenseButtonText {
            get {
                return ResourceManager.GetString("HelpAboutScreen_LicenseButtonText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to License(s):.
        /// 
        public static string HelpAboutScreen_LicensedProductsHeaderLabelText {
            get {
                return ResourceManager.GetString("HelpAboutScreen_LicensedProductsHeaderLabelText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to No.
        /// 
        public static string HelpAboutScreen_NetFirmColumn_IsLicensed_No {
            get {
                return ResourceManager.GetString("HelpAboutScreen_NetFirmColumn_IsLicensed_No", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Yes.
        /// 
        public static string HelpAboutScreen_NetFirmColumn_IsLicensed_Yes {
            get {
                return ResourceManager.GetString("HelpAboutScreen_NetFirmColumn_IsLicensed_Yes", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to No firm is currently opened. Please open a firm first..
        /// 
        public static string HelpAboutScreen_TrialLicensesButtonClick_NoFirmOpened {
            get {
                return ResourceManager.GetString("HelpAboutScreen_TrialLicensesButtonClick_NoFirmOpened", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to Trial Licenses.
        /// 
        public static string TrialLicensesForm_FormTitleText {
            get {
                return ResourceManager.GetString("TrialLicensesForm_FormTitleText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string for the trial licenses message label.
        /// 
        public static string TrialLicensesScreen_MessageLabelText {
            get {
                return ResourceManager.GetString("TrialLicensesScreen_MessageLabelText", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to {0} has been disabled.
        /// 
        public static string TrialLicensesScreen_OKButtonClick_DisableMessage {
            get {
                return ResourceManager.GetString("TrialLicensesScreen_OKButtonClick_DisableMessage", resourceCulture);
            }
        }
        
        /// 
        ///   Looks up a localized string similar to {0} has been enabled.
        /// 
        public static string TrialLicensesScreen_OKButtonClick_EnableMessage {
            get {
                return ResourceManager.GetString("TrialLicensesScreen_OKButtonClick_EnableMessage", resourceCulture);
            }
        }
    }
}
