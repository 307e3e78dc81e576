using DraleRen.DTOs.CoreServices.Requests;

namespace DraleRen.DTOs.CoreServices.Requests
{
    /// <summary>
    /// ClientV3 POST method request DTO
    /// </summary>
    public class PostClientWithExpansionRequestV3Dto
    {
        /// <summary>
        /// This value is filled to indicate the level of assurance by the accelerator
        /// that the request is coming from a client confirmed and verified user.
        /// </summary>
        public string FRP { get; set; }

        /// <summary>
        /// If we're going to add expansion to the methods one properties at a time you should specify
        /// that here using a comma delimited list of the properties you need expanded.
        /// 
        /// At this time the following methods can be expanded.
        /// 
        /// clientMain, clientBilling, contactWithExpansion
        /// </summary>
        public string Expand { get; set; }

        /// <summary>
        /// This value determines how many rows are counted...
        /// </summary>
        public bool? ExcludeCount { get; set; }

        /// <summary>
        /// defines the two columns by which the list of client's will be filter, in this case they are code, name.
        /// </summary>
        public FilterSearchSort FilterSearchSort { get; set; }

        /// <summary>
        /// defines the paging for the request.
        /// </summary>
        public PagingDataRequest PagingDataRequest { get; set; }
    }
}
