#pragma warning disable 1591

namespace TelveTro.Common.WebService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SecurePayWSPortBinding", Namespace="http://webservices.spcs.wsd.cs.thomson.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(authenticatedFirm))]
    public class SecurePayService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback authenticateOperationCompleted;
        
        private System.Threading.SendOrPostCallback isAuthenticatedOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCCLabelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback executeChargeOperationCompleted;
        
        private System.Threading.SendOrPostCallback executeBlindCreditsOperationCompleted;
        
        private System.Threading.SendOrPostCallback executeRefundOperationCompleted;
        
        private System.Threading.SendOrPostCallback getTransactionHistoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback checkMerchantAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteCustomerOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAchBankLabelsOperationCompleted;
        
        private System.Threading.SendOrPostCallback submitAchTransferOperationCompleted;
        
        private System.Threading.SendOrPostCallback authenticateCIAMOperationCompleted;
        
        public SecurePayService() {
            this.CookieContainer = new System.Net.CookieContainer();
        }
        
        public SecurePayService(string url) : this() {
            this.Url = url;
        }
        
        public event authenticateCompletedEventHandler authenticateCompleted;
        
        public event isAuthenticatedCompletedEventHandler isAuthenticatedCompleted;
        
        public event getCCLabelsCompletedEventHandler getCCLabelsCompleted;
        
        public event executeChargeCompletedEventHandler executeChargeCompleted;
        
        public event executeBlindCreditsCompletedEventHandler executeBlindCreditsCompleted;
        
        public event executeRefundCompletedEventHandler executeRefundCompleted;
        
        public event getTransactionHistoryCompletedEventHandler getTransactionHistoryCompleted;
        
        public event checkMerchantAccountCompletedEventHandler checkMerchantAccountCompleted;
        
        public event deleteClientCompletedEventHandler deleteClientCompleted;
        
        public event deleteCustomerCompletedEventHandler deleteCustomerCompleted;
        
        public event getAchBankLabelsCompletedEventHandler getAchBankLabelsCompleted;
        
        public event submitAchTransferCompletedEventHandler submitAchTransferCompleted;
        
        public event authenticateCIAMCompletedEventHandler authenticateCIAMCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resultCode authenticate([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] webLogin webLogin) {
            object[] results = this.Invoke("authenticate", new object[] {
                        webLogin});
            return ((resultCode)(results[0]));
        }
        
        public System.IAsyncResult Beginauthenticate(webLogin webLogin, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("authenticate", new object[] {
                        webLogin}, callback, asyncState);
        }
        
        public resultCode Endauthenticate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((resultCode)(results[0]));
        }
        
        public void authenticateAsync(webLogin webLogin) {
            this.authenticateAsync(webLogin, null);
        }
        
        public void authenticateAsync(webLogin webLogin, object userState) {
            if ((this.authenticateOperationCompleted == null)) {
                this.authenticateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnauthenticateOperationCompleted);
            }
            this.InvokeAsync("authenticate", new object[] {
                        webLogin}, this.authenticateOperationCompleted, userState);
        }
        
        private void OnauthenticateOperationCompleted(object arg) {
            if ((this.authenticateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.authenticateCompleted(this, new authenticateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isAuthenticated([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string login) {
            object[] results = this.Invoke("isAuthenticated", new object[] {
                        login});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginisAuthenticated(string login, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("isAuthenticated", new object[] {
                        login}, callback, asyncState);
        }
        
        public bool EndisAuthenticated(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void isAuthenticatedAsync(string login) {
            this.isAuthenticatedAsync(login, null);
        }
        
        public void isAuthenticatedAsync(string login, object userState) {
            if ((this.isAuthenticatedOperationCompleted == null)) {
                this.isAuthenticatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnisAuthenticatedOperationCompleted);
            }
            this.InvokeAsync("isAuthenticated", new object[] {
                        login}, this.isAuthenticatedOperationCompleted, userState);
        }
        
        private void OnisAuthenticatedOperationCompleted(object arg) {
            if ((this.isAuthenticatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.isAuthenticatedCompleted(this, new isAuthenticatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labels getCCLabels([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsFirm firm, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsClient client, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] customer customer) {
            object[] results = this.Invoke("getCCLabels", new object[] {
                        firm,
                        client,
                        customer});
            return ((labels)(results[0]));
        }
        
        public System.IAsyncResult BegingetCCLabels(spcsFirm firm, spcsClient client, customer customer, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getCCLabels", new object[] {
                        firm,
                        client,
                        customer}, callback, asyncState);
        }
        
        public labels EndgetCCLabels(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((labels)(results[0]));
        }
        
        public void getCCLabelsAsync(spcsFirm firm, spcsClient client, customer customer) {
            this.getCCLabelsAsync(firm, client, customer, null);
        }
        
        public void getCCLabelsAsync(spcsFirm firm, spcsClient client, customer customer, object userState) {
            if ((this.getCCLabelsOperationCompleted == null)) {
                this.getCCLabelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCCLabelsOperationCompleted);
            }
            this.InvokeAsync("getCCLabels", new object[] {
                        firm,
                        client,
                        customer}, this.getCCLabelsOperationCompleted, userState);
        }
        
        private void OngetCCLabelsOperationCompleted(object arg) {
            if ((this.getCCLabelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCCLabelsCompleted(this, new getCCLabelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public transaction executeCharge([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] transaction chargeInfo) {
            object[] results = this.Invoke("executeCharge", new object[] {
                        chargeInfo});
            return ((transaction)(results[0]));
        }
        
        public System.IAsyncResult BeginexecuteCharge(transaction chargeInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("executeCharge", new object[] {
                        chargeInfo}, callback, asyncState);
        }
        
        public transaction EndexecuteCharge(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((transaction)(results[0]));
        }
        
        public void executeChargeAsync(transaction chargeInfo) {
            this.executeChargeAsync(chargeInfo, null);
        }
        
        public void executeChargeAsync(transaction chargeInfo, object userState) {
            if ((this.executeChargeOperationCompleted == null)) {
                this.executeChargeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexecuteChargeOperationCompleted);
            }
            this.InvokeAsync("executeCharge", new object[] {
                        chargeInfo}, this.executeChargeOperationCompleted, userState);
        }
        
        private void OnexecuteChargeOperationCompleted(object arg) {
            if ((this.executeChargeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.executeChargeCompleted(this, new executeChargeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public transaction executeBlindCredits([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] transaction chargeInfo) {
            object[] results = this.Invoke("executeBlindCredits", new object[] {
                        chargeInfo});
            return ((transaction)(results[0]));
        }
        
        public System.IAsyncResult BeginexecuteBlindCredits(transaction chargeInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("executeBlindCredits", new object[] {
                        chargeInfo}, callback, asyncState);
        }
        
        public transaction EndexecuteBlindCredits(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((transaction)(results[0]));
        }
        
        public void executeBlindCreditsAsync(transaction chargeInfo) {
            this.executeBlindCreditsAsync(chargeInfo, null);
        }
        
        public void executeBlindCreditsAsync(transaction chargeInfo, object userState) {
            if ((this.executeBlindCreditsOperationCompleted == null)) {
                this.executeBlindCreditsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexecuteBlindCreditsOperationCompleted);
            }
            this.InvokeAsync("executeBlindCredits", new object[] {
                        chargeInfo}, this.executeBlindCreditsOperationCompleted, userState);
        }
        
        private void OnexecuteBlindCreditsOperationCompleted(object arg) {
            if ((this.executeBlindCreditsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.executeBlindCreditsCompleted(this, new executeBlindCreditsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public transaction executeRefund([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] transaction refundInfo) {
            object[] results = this.Invoke("executeRefund", new object[] {
                        refundInfo});
            return ((transaction)(results[0]));
        }
        
        public System.IAsyncResult BeginexecuteRefund(transaction refundInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("executeRefund", new object[] {
                        refundInfo}, callback, asyncState);
        }
        
        public transaction EndexecuteRefund(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((transaction)(results[0]));
        }
        
        public void executeRefundAsync(transaction refundInfo) {
            this.executeRefundAsync(refundInfo, null);
        }
        
        public void executeRefundAsync(transaction refundInfo, object userState) {
            if ((this.executeRefundOperationCompleted == null)) {
                this.executeRefundOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexecuteRefundOperationCompleted);
            }
            this.InvokeAsync("executeRefund", new object[] {
                        refundInfo}, this.executeRefundOperationCompleted, userState);
        }
        
        private void OnexecuteRefundOperationCompleted(object arg) {
            if ((this.executeRefundCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.executeRefundCompleted(this, new executeRefundCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public transaction getTransactionHistory([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int firmId, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool firmIdSpecified, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string client, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string orderNo) {
            object[] results = this.Invoke("getTransactionHistory", new object[] {
                        firmId,
                        firmIdSpecified,
                        client,
                        orderNo});
            return ((transaction)(results[0]));
        }
        
        public System.IAsyncResult BegingetTransactionHistory(int firmId, bool firmIdSpecified, string client, string orderNo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getTransactionHistory", new object[] {
                        firmId,
                        firmIdSpecified,
                        client,
                        orderNo}, callback, asyncState);
        }
        
        public transaction EndgetTransactionHistory(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((transaction)(results[0]));
        }
        
        public void getTransactionHistoryAsync(int firmId, bool firmIdSpecified, string client, string orderNo) {
            this.getTransactionHistoryAsync(firmId, firmIdSpecified, client, orderNo, null);
        }
        
        public void getTransactionHistoryAsync(int firmId, bool firmIdSpecified, string client, string orderNo, object userState) {
            if ((this.getTransactionHistoryOperationCompleted == null)) {
                this.getTransactionHistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetTransactionHistoryOperationCompleted);
            }
            this.InvokeAsync("getTransactionHistory", new object[] {
                        firmId,
                        firmIdSpecified,
                        client,
                        orderNo}, this.getTransactionHistoryOperationCompleted, userState);
        }
        
        private void OngetTransactionHistoryOperationCompleted(object arg) {
            if ((this.getTransactionHistoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getTransactionHistoryCompleted(this, new getTransactionHistoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resultCode checkMerchantAccount([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] processorFirm firm) {
            object[] results = this.Invoke("checkMerchantAccount", new object[] {
                        firm});
            return ((resultCode)(results[0]));
        }
        
        public System.IAsyncResult BegincheckMerchantAccount(processorFirm firm, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("checkMerchantAccount", new object[] {
                        firm}, callback, asyncState);
        }
        
        public resultCode EndcheckMerchantAccount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((resultCode)(results[0]));
        }
        
        public void checkMerchantAccountAsync(processorFirm firm) {
            this.checkMerchantAccountAsync(firm, null);
        }
        
        public void checkMerchantAccountAsync(processorFirm firm, object userState) {
            if ((this.checkMerchantAccountOperationCompleted == null)) {
                this.checkMerchantAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OncheckMerchantAccountOperationCompleted);
            }
            this.InvokeAsync("checkMerchantAccount", new object[] {
                        firm}, this.checkMerchantAccountOperationCompleted, userState);
        }
        
        private void OncheckMerchantAccountOperationCompleted(object arg) {
            if ((this.checkMerchantAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.checkMerchantAccountCompleted(this, new checkMerchantAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resultCode deleteClient([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsFirm firm, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsClient client) {
            object[] results = this.Invoke("deleteClient", new object[] {
                        firm,
                        client});
            return ((resultCode)(results[0]));
        }
        
        public System.IAsyncResult BegindeleteClient(spcsFirm firm, spcsClient client, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("deleteClient", new object[] {
                        firm,
                        client}, callback, asyncState);
        }
        
        public resultCode EnddeleteClient(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((resultCode)(results[0]));
        }
        
        public void deleteClientAsync(spcsFirm firm, spcsClient client) {
            this.deleteClientAsync(firm, client, null);
        }
        
        public void deleteClientAsync(spcsFirm firm, spcsClient client, object userState) {
            if ((this.deleteClientOperationCompleted == null)) {
                this.deleteClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteClientOperationCompleted);
            }
            this.InvokeAsync("deleteClient", new object[] {
                        firm,
                        client}, this.deleteClientOperationCompleted, userState);
        }
        
        private void OndeleteClientOperationCompleted(object arg) {
            if ((this.deleteClientCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteClientCompleted(this, new deleteClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resultCode deleteCustomer([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsFirm firm, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsClient client, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] customer customer) {
            object[] results = this.Invoke("deleteCustomer", new object[] {
                        firm,
                        client,
                        customer});
            return ((resultCode)(results[0]));
        }
        
        public System.IAsyncResult BegindeleteCustomer(spcsFirm firm, spcsClient client, customer customer, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("deleteCustomer", new object[] {
                        firm,
                        client,
                        customer}, callback, asyncState);
        }
        
        public resultCode EnddeleteCustomer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((resultCode)(results[0]));
        }
        
        public void deleteCustomerAsync(spcsFirm firm, spcsClient client, customer customer) {
            this.deleteCustomerAsync(firm, client, customer, null);
        }
        
        public void deleteCustomerAsync(spcsFirm firm, spcsClient client, customer customer, object userState) {
            if ((this.deleteCustomerOperationCompleted == null)) {
                this.deleteCustomerOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteCustomerOperationCompleted);
            }
            this.InvokeAsync("deleteCustomer", new object[] {
                        firm,
                        client,
                        customer}, this.deleteCustomerOperationCompleted, userState);
        }
        
        private void OndeleteCustomerOperationCompleted(object arg) {
            if ((this.deleteCustomerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteCustomerCompleted(this, new deleteCustomerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bankLabels getAchBankLabels([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsFirm firm, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] spcsClient client, [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] customer customer) {
            object[] results = this.Invoke("getAchBankLabels", new object[] {
                        firm,
                        client,
                        customer});
            return ((bankLabels)(results[0]));
        }
        
        public System.IAsyncResult BegingetAchBankLabels(spcsFirm firm, spcsClient client, customer customer, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAchBankLabels", new object[] {
                        firm,
                        client,
                        customer}, callback, asyncState);
        }
        
        public bankLabels EndgetAchBankLabels(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bankLabels)(results[0]));
        }
        
        public void getAchBankLabelsAsync(spcsFirm firm, spcsClient client, customer customer) {
            this.getAchBankLabelsAsync(firm, client, customer, null);
        }
        
        public void getAchBankLabelsAsync(spcsFirm firm, spcsClient client, customer customer, object userState) {
            if ((this.getAchBankLabelsOperationCompleted == null)) {
                this.getAchBankLabelsOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAchBankLabelsOperationCompleted);
            }
            this.InvokeAsync("getAchBankLabels", new object[] {
                        firm,
                        client,
                        customer}, this.getAchBankLabelsOperationCompleted, userState);
        }
        
        private void OngetAchBankLabelsOperationCompleted(object arg) {
            if ((this.getAchBankLabelsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAchBankLabelsCompleted(this, new getAchBankLabelsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public transaction submitAchTransfer([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] transaction chargeInfo) {
            object[] results = this.Invoke("submitAchTransfer", new object[] {
                        chargeInfo});
            return ((transaction)(results[0]));
        }
        
        public System.IAsyncResult BeginsubmitAchTransfer(transaction chargeInfo, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("submitAchTransfer", new object[] {
                        chargeInfo}, callback, asyncState);
        }
        
        public transaction EndsubmitAchTransfer(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((transaction)(results[0]));
        }
        
        public void submitAchTransferAsync(transaction chargeInfo) {
            this.submitAchTransferAsync(chargeInfo, null);
        }
        
        public void submitAchTransferAsync(transaction chargeInfo, object userState) {
            if ((this.submitAchTransferOperationCompleted == null)) {
                this.submitAchTransferOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsubmitAchTransferOperationCompleted);
            }
            this.InvokeAsync("submitAchTransfer", new object[] {
                        chargeInfo}, this.submitAchTransferOperationCompleted, userState);
        }
        
        private void OnsubmitAchTransferOperationCompleted(object arg) {
            if ((this.submitAchTransferCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.submitAchTransferCompleted(this, new submitAchTransferCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://webservices.spcs.wsd.cs.thomson.com/", ResponseNamespace="http://webservices.spcs.wsd.cs.thomson.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resultCode authenticateCIAM([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] webCIAMLogin webCIAMLogin) {
            object[] results = this.Invoke("authenticateCIAM", new object[] {
                        webCIAMLogin});
            return ((resultCode)(results[0]));
        }
        
        public System.IAsyncResult BeginauthenticateCIAM(webCIAMLogin webCIAMLogin, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("authenticateCIAM", new object[] {
                        webCIAMLogin}, callback, asyncState);
        }
        
        public resultCode EndauthenticateCIAM(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((resultCode)(results[0]));
        }
        
        public void authenticateCIAMAsync(webCIAMLogin webCIAMLogin) {
            this.authenticateCIAMAsync(webCIAMLogin, null);
        }
        
        public void authenticateCIAMAsync(webCIAMLogin webCIAMLogin, object userState) {
            if ((this.authenticateCIAMOperationCompleted == null)) {
                this.authenticateCIAMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnauthenticateCIAMOperationCompleted);
            }
            this.InvokeAsync("authenticateCIAM", new object[] {
                        webCIAMLogin}, this.authenticateCIAMOperationCompleted, userState);
        }
        
        private void OnauthenticateCIAMOperationCompleted(object arg) {
            if ((this.authenticateCIAMCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.authenticateCIAMCompleted(this, new authenticateCIAMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
} 

#pragma warning restore 1591
