using System.Xml.Serialization;
using System.Web.Services.Protocols;
using Microsoft.Web.Services3;
using System.Web.Services;

namespace TelveTro.Common.WebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void executeChargeCompletedEventHandler(object sender, executeChargeCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void executeBlindCreditsCompletedEventHandler(object sender, executeBlindCreditsCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void authenticateCIAMCompletedEventHandler(object sender, authenticateCIAMCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void isAuthenticatedCompletedEventHandler(object sender, isAuthenticatedCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void executeRefundCompletedEventHandler(object sender, executeRefundCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void submitAchTransferCompletedEventHandler(object sender, submitAchTransferCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void getAchBankLabelsCompletedEventHandler(object sender, getAchBankLabelsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void getCCLabelsCompletedEventHandler(object sender, getCCLabelsCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void getTransactionHistoryCompletedEventHandler(object sender, getTransactionHistoryCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void deleteCustomerCompletedEventHandler(object sender, deleteCustomerCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void authenticateCompletedEventHandler(object sender, authenticateCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void checkMerchantAccountCompletedEventHandler(object sender, checkMerchantAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public delegate void deleteClientCompletedEventHandler(object sender, deleteClientCompletedEventArgs e);

}

namespace TelveTro.Common.WebService.PODService {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void uploadProductDataCompletedEventHandler(object sender, uploadProductDataCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void retrieveProductDataCompletedEventHandler(object sender, retrieveProductDataCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void transmissionCompleteCompletedEventHandler(object sender, transmissionCompleteCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void transmissionReceivedCompletedEventHandler(object sender, transmissionReceivedCompletedEventArgs e);
}

namespace TelveTro.Common.WebService.RestServices
{
    public enum PortalProductCode
    {
        ClientAccess = 0,
        Mobile = 1
    }
    
    public enum BillingModule
    {
        ClientAccessBasic = 0,
        ClientAccessPayroll = 1,
        ClientAccessAccountsPayable = 2,
        ClientAccessAccountsReceivable = 3,
    }

    public enum ProfileApplication
    {
        ClientAccess = 0,
        Office = 1,
        FileCabinet = 2
    }
    
    public enum ProfileType
    {
        Private = 0,
        Profile = 1,
        Client = 2
    }
}
