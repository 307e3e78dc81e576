#pragma warning disable 1591

namespace TelveTro.Practice.Reports.ImportExport
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://TelveTro.Thomson.com/PracticeCS/CustomFormat")]
    public enum CustomFormatCategory {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Lists,
        
        /// <remarks/>
        Production,
        
        /// <remarks/>
        Collection,
        
        /// <remarks/>
        Billing,
        
        /// <remarks/>
        Reconciliation,
        
        /// <remarks/>
        ProjectManagement,
        
        /// <remarks/>
        ClientManagement,
        
        /// <remarks/>
        AddressLabels,
        
        /// <remarks/>
        FileFolderLabels,
        
        /// <remarks/>
        Letters,
        
        /// <remarks/>
        StaffManagement,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://TelveTro.Thomson.com/PracticeCS/CustomFormat")]
    public enum CustomFormatFormatType {
        
        /// <remarks/>
        CustomReport,
        
        /// <remarks/>
        CustomLabel,
        
        /// <remarks/>
        Invoice,
        
        /// <remarks/>
        StandardLabel,
        
        /// <remarks/>
        StandardReport,
        
        /// <remarks/>
        Statement,
    }
}

#pragma warning restore 1591
