namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <summary>Completion arguments of the asynchronous removeInvoices call (named by its delegate in Reference.cs).</summary>
    public partial class removeInvoicesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal removeInvoicesCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
