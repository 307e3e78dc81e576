using System.Collections.Generic;

namespace DraleRen.MelvabexCore
{
    /// <summary>
    /// Request and response details carried by MelvaBexWebException for logging; every member may
    /// be null.
    /// </summary>
    public class WebExceptionAdditionalData
    {
        public string RequestUri { get; set; }

        public string RequestMethod { get; set; }

        public string RequestBody { get; set; }

        public string ResponseBody { get; set; }

        public string ExceptionMessage { get; set; }

        public string ExceptionType { get; set; }

        public string StackTrace { get; set; }

        public IDictionary<string, string> RequestHeaders { get; set; }

        public IDictionary<string, string> ResponseHeaders { get; set; }
    }
}
