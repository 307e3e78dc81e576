/*
 * Each property get or set takes the same lock, so a value set on one thread is seen by later
 * reads on other threads. Reading the session and the credentials as a pair still takes two
 * separate locks. The constructor is public, so instances other than Instance can exist.
 */
using System.Net;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
	/// <summary>
	/// Process-wide holder of the current Solbenor session and its credentials, shared through
	/// Instance.
	/// </summary>
	public class UserContext
	{
		private static readonly UserContext _instance = new UserContext();
		private readonly object _draleRenSyncLock = new object();
		private DraleRenSession _draleRenSession;
		private NetworkCredential _solbenorUserInfo;

		public UserContext() { }

		public static UserContext Instance => _instance;

		public DraleRenSession DraleRenSession
		{
			get
			{
				lock (_draleRenSyncLock)
					return _draleRenSession;
			}
			set
			{
				lock (_draleRenSyncLock)
					_draleRenSession = value;				
			}
		}

		public NetworkCredential SolbenorUserInfo
		{
			get
			{
				lock (_draleRenSyncLock)
					return _solbenorUserInfo;				
			}
			set
			{
				lock (_draleRenSyncLock)
					_solbenorUserInfo = value;				
			}
		}
	}
}
