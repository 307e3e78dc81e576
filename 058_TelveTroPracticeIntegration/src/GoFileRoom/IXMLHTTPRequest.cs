using System.Runtime.InteropServices;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// The Windows XML HTTP request COM interface (ProgID MSXML2.XMLHTTP), as <see cref="Utilities.CreateHttpRequest"/>
    /// casts it. Members stand in their interface order; where there is no COM, no instance is ever created.
    /// </summary>
    [ComImport, Guid("ED8C108D-4349-11D2-91A4-00C04F7969E8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IXMLHTTPRequest
    {
        void open(string bstrMethod, string bstrUrl, [Optional] object varAsync, [Optional] object bstrUser, [Optional] object bstrPassword);
        void setRequestHeader(string bstrHeader, string bstrValue);
        string getResponseHeader(string bstrHeader);
        string getAllResponseHeaders();
        void send([Optional] object varBody);
        void abort();
        int status { get; }
        string statusText { get; }
        object responseXML { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        object responseBody { get; }
        string responseText { get; }
        object responseStream { get; }
        int readyState { get; }
        object onreadystatechange { [param: MarshalAs(UnmanagedType.IDispatch)] set; }
    }
}
