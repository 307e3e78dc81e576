/*
 * Creates a single shared user context provider on first use. Its context carries the current
 * operating-system user name, with an empty product name and no icon.
 */
using Digita.Integration.Client;
using Digita.Integration.Client.Analytics;
using System;

namespace TelveTro.Practice.Integration.Digita.Providers
{
	internal class ContextProvider
		: UserContextProvider
	{
		#region Singleton Stuff

		private static ContextProvider _SingletonInstance;
		internal static ContextProvider SingletonInstance
		{
			get
			{
				// Double-checked locking: the outer test skips the lock once the instance exists,
				// and the inner test stops two threads that both saw null from creating two
				// instances.
				if (_SingletonInstance == null)
				{
					lock (access)
					{
						if (_SingletonInstance == null)
						{
							_SingletonInstance = new ContextProvider();
						}
					}
				}
				return _SingletonInstance;
			}
		}

		private static readonly object access = new object();

		#endregion//Singleton Stuff

		private ContextProvider()
		{
			_currentUserContext = new UserContext(Environment.UserName);
			_productname = string.Empty;
			_productIcon = null;
		}
	}
}
