namespace TelveTro.Common.DataAccess.SqlServer
{
	public enum ProviderExceptionReason
	{
		/// <summary>
		/// Any failure not classed as a timeout or dead pooled connection.
		/// </summary>
		Other = 0,
		/// <summary>
		/// A server connection timed out, or a command timed out.
		/// </summary>
		Timeout = 1,
		/// <summary>
		/// A pooled connection was dead. This is retriable.
		/// </summary>
		DeadPooledConnection = 2
	}
}
