/*
 * Declares a GoFileRoom session: login with an access token, logout, drawer, index and lookup
 * queries, file upload and drawer search, with most calls returning raw strings for the caller to
 * parse.
 */
using System.Collections.Generic;
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    public interface IGoFileRoomSession
    {
        bool Login(string accessToken);
        bool Logout();
        string GetDrawerList();
        string GetIndexList(string drawerId);
        string GetIndexItemList(string drawerId, string indexId, string parentIndexValue);
        string GetIndexItemList(string drawerId, string indexId);
        string GetLookupValues(string drawerId, string indexName, string searchCriteria, int rowsPerPage, int pageNumber);
        string UploadFile(string drawerId, IEnumerable<IndexMapping> indexAndValuePairs, byte[] fileBytes, AppCommon.Constants.ReportExportType exportType);
        /// <summary>
        /// pageSize and pageNumber page the results, while requestedIndexes and requestedProperties
        /// choose what each result carries.
        /// </summary>
        string SearchDrawer(string drawerId, IEnumerable<IndexMapping> searchCriteria, IEnumerable<Index> requestedIndexes, IEnumerable<string> requestedProperties, int pageSize, int pageNumber);
        (string Username, string ApiKey) GetGFRCredentials();
    }
}
