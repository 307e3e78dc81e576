/*
 * Runs one GoFileRoom drawer search as a background operation and exposes the parsed rows through
 * ResultsTable. SetState must be called before DoWork runs, because DoWork uses the stored session
 * without checking it. DoWork asks the session for the search XML and has
 * GoFileRoomXml.ParseSearchDrawer turn it into a DataTable. A parse failure is only logged as a
 * warning.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;

namespace TelveTro.Practice.Integration.GoFileRoom
{
	public class GoFileRoomAsyncOperation : AsyncOperation
	{
		private DataTable _dataTable;
		private IGoFileRoomSession _session;
		private string _drawerId;
		private IEnumerable<IndexMapping> _searchCriteria;
		private IEnumerable<Index> _requestedIndexes;
		private IEnumerable<string> _requestedProperties;
		private int _pageSize;

		public GoFileRoomAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
			// The table starts empty with an invariant locale, so ResultsTable is not null when
			// the search returns no XML.
			_dataTable = new DataTable {Locale = CultureInfo.InvariantCulture};
		}

		public DataTable ResultsTable => _dataTable;

		public void SetState(IGoFileRoomSession session, string drawerId, IEnumerable<IndexMapping> searchCriteria, IEnumerable<Index> requestedIndexes, IEnumerable<string> requestedProperties, int pageSize)
		{
			if (session == null)
				throw new System.ArgumentNullException(nameof(session));

			_session = session;
			_drawerId = drawerId;
			_searchCriteria = searchCriteria;
			_requestedIndexes = requestedIndexes;
			_requestedProperties = requestedProperties;
			_pageSize = pageSize;
		}

		protected override void DoWork()
		{
			// The final argument asks for page 1, so only the first page of at most _pageSize
			// results is ever fetched.
			var responseXml = _session.SearchDrawer(_drawerId, _searchCriteria, _requestedIndexes, _requestedProperties, _pageSize, 1);
			if (!string.IsNullOrEmpty(responseXml))
			{
				// The out argument replaces _dataTable, so the table built in the constructor is
				// kept only when the response string is null or empty.
				if (!GoFileRoomXml.ParseSearchDrawer(_requestedIndexes, _requestedProperties, responseXml, out _dataTable, out var errorMessage))
					Logger.Warning("GoFileRoom portlet: " + errorMessage);
			}
		}
	}
}
