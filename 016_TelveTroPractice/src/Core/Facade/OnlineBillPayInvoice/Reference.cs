namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.onlinebillpay.example/")]
    public enum assignPermissionReturnCode {
        
        /// <remarks/>
        SUCCESS,
        
        /// <remarks/>
        DUPLICATE_CLIENT_WITH_DIFFERENT_GUID,
        
        /// <remarks/>
        FAILED,
        
        /// <remarks/>
        INVALID_NET_CLIENT_USER_IN_GRANT,
        
        /// <remarks/>
        INVALID_NET_CLIENT_USER_IN_REVOKE,
        
        /// <remarks/>
        MISSING_GALSAVELSCRIPTION,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void assignPermissionsCompletedEventHandler(object sender, assignPermissionsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void getOnlineUsersCompletedEventHandler(object sender, getOnlineUsersCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void markInvoicesOpenCompletedEventHandler(object sender, markInvoicesOpenCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void markInvoicesPaidCompletedEventHandler(object sender, markInvoicesPaidCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.onlinebillpay.example/")]
    public enum removeInvoiceReturnCode {
        
        /// <remarks/>
        SUCCESS,
        
        /// <remarks/>
        INVOICE_NOT_FOUND,
        
        /// <remarks/>
        INVOICE_PAID,
        
        /// <remarks/>
        INVOICE_OPEN,
        
        /// <remarks/>
        INVOICE_IN_PROCESS,
        
        /// <remarks/>
        STATUS_UNKNOWN,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3752.0")]
    public delegate void removeInvoicesCompletedEventHandler(object sender, removeInvoicesCompletedEventArgs e);
}
