/*
 * Holds one page of DTO results together with paging counters that the producer sets; none of the
 * counters are computed here.
 */
using System.Collections.Generic;
using DraleRen.Annotations;

namespace DraleRen.DTOs.DocumentsServices.Responses
{
    public class PaginatedResult<TDto> where TDto : IDto
    {
        public int CurrentItemCount { get; set; }
        public int ItemsPerPage { get; set; }
        public int StartIndex { get; set; }
        public int TotalItems { get; set; }
        public int PageIndex { get; set; }
        public int TotalPages { get; set; }

        /// <summary>
        /// Starts as an empty list, so an unfilled page has zero items rather than null.
        /// </summary>
        [NotNull]
        public IList<TDto> Items { get; set; } = new List<TDto>();
    }
}
