namespace TelveTro.Practice.Core.Facade.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://secure.payservice.example:80/SecurePayCS/SecurePayWS")]
        public string TelveTro_Practice_Core_Facade_com_ixreren_secure_SecurePayWSService {
            get {
                return ((string)(this["TelveTro_Practice_Core_Facade_com_ixreren_secure_SecurePayWSService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://devhost.example:80/OnlineBillPay/OnlineBillPayWS")]
        public string TelveTro_Practice_Core_Facade_u0099403_xpa_OnlineBillPayWSService {
            get {
                return ((string)(this["TelveTro_Practice_Core_Facade_u0099403_xpa_OnlineBillPayWSService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.payservice.example:443/OnlineBillPay/OnlineBillPayWS")]
        public string TelveTro_Practice_Core_Facade_com_ixreren_secure1_OnlineBillPayWSService {
            get {
                return ((string)(this["TelveTro_Practice_Core_Facade_com_ixreren_secure1_OnlineBillPayWSService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.payservice.example:443/OnlineBillPay/OnlineBillPayWS")]
        public string TelveTro_Practice_Core_Facade_com_ixreren_secure_OnlineBillPayWSService {
            get {
                return ((string)(this["TelveTro_Practice_Core_Facade_com_ixreren_secure_OnlineBillPayWSService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://devhost.example:80/OnlineBillPay/OnlineBillPayInvoiceWS")]
        public string TelveTro_Practice_Core_Facade_com_ixreren_secure_onlinebillpayinvoice_OnlineBillPayInvoiceWSService {
            get {
                return ((string)(this["TelveTro_Practice_Core_Facade_com_ixreren_secure_onlinebillpayinvoice_OnlineBillPayInvoiceWSService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://secure.payservice.example:443/OnlineBillPay/OnlineBillPayInvoiceWS")]
        public string TelveTro_Practice_Core_Facade_OnlineBillPayInvoice_OnlineBillPayInvoiceWSService {
            get {
                return ((string)(this["TelveTro_Practice_Core_Facade_OnlineBillPayInvoice_OnlineBillPayInvoiceWSService"]));
            }
        }
    }
}
