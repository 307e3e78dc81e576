namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <summary>Completion arguments of the asynchronous getOnlineUsers call (named by its delegate in Reference.cs).</summary>
    public partial class getOnlineUsersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getOnlineUsersCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
