namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <summary>Completion arguments of the asynchronous markInvoicesOpen call (named by its delegate in Reference.cs).</summary>
    public partial class markInvoicesOpenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal markInvoicesOpenCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
