namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <summary>Completion arguments of the asynchronous markInvoicesPaid call (named by its delegate in Reference.cs).</summary>
    public partial class markInvoicesPaidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal markInvoicesPaidCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
