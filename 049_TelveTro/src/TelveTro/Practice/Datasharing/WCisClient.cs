using System;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Practice.Datasharing
{
	/// <summary>
	/// Implements an <see cref="IWcisClient"/>.
	/// </summary>
	/// <seealso cref="wcis.ICISClient"/>
	public class WCisClient : IWcisClient
	{
		/// <summary>
		/// Null until CreateNewClient succeeds; every other method assumes it is set and throws
		/// otherwise.
		/// </summary>
		private wcis.ICISClient _client;

		/// <summary>
		/// Gets the ICISClient object
		/// </summary>
		/// <value></value>
		public object ComObject { get { return _client; } }

		/// <summary>
		/// Creates the new client to use for data sharing
		/// </summary>
		/// <returns>A value indicating whether the object was created.</returns>
		public bool CreateNewClient()
		{
			// Each call replaces the previous COM object without releasing it.
			_client = CreateOleClient();
			return _client != null;
		}

		/// <summary>
		/// Initializes the client, if it was just created with <see cref="CreateNewClient"/>.
		/// </summary>
		/// <param name="clientID">The client ID. Not null</param>
		/// <param name="clientName">Name of the client. Not null</param>
		/// <param name="fiscalYearEnd">The fiscal year end date.</param>
		/// <returns><c>true</c> if it was successful; otherwise, <c>false</c>.</returns>
		public bool Init(string clientID, string clientName, DateTime? fiscalYearEnd)
		{
			// A return code of -1 means success here, unlike fullUpdateCommit, where success is 0.
			return _client.init(clientID, fiscalYearEnd ?? NumericConstants.NoFiscalYearEnd, clientName) == -1;
		}

		/// <summary>
		/// Creates a HELP or Repair style of data transmission
		/// </summary>
		public void HelpRepairInit()
		{
			_client.helpRepairInit();
		}

		/// <summary>
		/// Creates the full update data transmission
		/// </summary>
		public void FullUpdateInit()
		{
			_client.fullUpdateInit();
		}

		/// <summary>
		/// Commits the repair portion of the data transmission
		/// </summary>
		public void HelpRepairCommit()
		{
			_client.helpRepairCommit();
		}

		/// <summary>
		/// Adds the full update to the data transmission and commits it
		/// </summary>
		/// <returns><c>true</c> if the commit returned a code of zero</returns>
		public bool FullUpdateCommit()
		{
			// A return code of 0 means success here.
			return _client.fullUpdateCommit(NumericConstants.ExplicitUpdateFalse) == 0;
		}

		/// <summary>
		/// Adds the section to the repair data transmission
		/// </summary>
		/// <param name="section"></param>
		public void HelpRepairAddSection(object section)
		{
			_client.helpRepairAddSection(section);
		}

		/// <summary>
		/// Adds the section to the full update data transmission
		/// </summary>
		/// <param name="section"></param>
		public void FullUpdateAddSection(object section)
		{
			_client.fullUpdateAddSection(section);
		}

		/// <summary>
		/// Specifies that the section has changed
		/// </summary>
		/// <param name="section"></param>
		public void DataChanged(object section)
		{
			_client.dataChanged(section);
		}

		/// <summary>
		/// Removes everything that has been added to the client
		/// </summary>
		public void RemoveAll()
		{
			_client.removeAll();
		}

		#region Private Methods

		[CanBeNull]
		private static wcis.ICISClient CreateOleClient()
		{
			// The ProgID must be registered on the machine, or creation returns null (Mono, which has no
			// COM activation, refuses every ProgID instead).
			const string progId = "CSDataShare_Version8_PRACTICE_CS.OleManager";
			Type t;
			try { t = Type.GetTypeFromProgID(progId); }
			catch (NotImplementedException) { t = null; }
			if (t == null)
			{
				Logger.Warning(string.Format("Could not find Type information for: {0}", progId));
				return null;
			}
			// Can throw a COM exception if the class is registered but fails to load; only a null
			// result is handled here.
			object o = Activator.CreateInstance(t);
			if (o == null)
			{
				Logger.Warning(string.Format("Could not CreateInstance on Type: {0}", progId));
				return null;
			}
			// Any COM object that does not implement ICISClient is treated as a failure, not an
			// exception.
			var client = o as wcis.ICISClient;
			if (client == null)
			{
				Logger.Warning("Could not cast to ICISClient");
				return null;
			}

			return client;
		}

		#endregion
	}
}
