namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <summary>Completion arguments of the asynchronous assignPermissions call (named by its delegate in Reference.cs).</summary>
    public partial class assignPermissionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal assignPermissionsCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
