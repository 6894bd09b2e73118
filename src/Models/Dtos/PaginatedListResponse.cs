/*
 * Describes one page of results for JSON: the items, the page size, the total record count and the
 * page count. The three-argument constructor computes the page count from the total and the size,
 * while the four-argument one takes a page count the caller has already worked out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DaltaLio.Models.Dtos
{
    public class PaginatedListResponse<T>
    {
        [JsonProperty("pageCount")] public int PageCount { get; set; }

        [JsonProperty("pageSize")] public int PageSize { get; set; }

        [JsonProperty("recordCount")] public int RecordCount { get; set; }

        [JsonProperty("results")] public List<T> Results { get; set; }

        public PaginatedListResponse()
        {
        }

        /// <summary>
        /// The page count is stored exactly as passed. It is not checked against recordCount or
        /// pageSize.
        /// </summary>
        public PaginatedListResponse(List<T> results, int recordCount, int pageCount, int pageSize)
        {
            Results = results;
            PageSize = pageSize;
            PageCount = pageCount;
            RecordCount = recordCount;
        }

        /// <summary>
        /// Page count rounds up, e.g. 25 records at page size 10 gives 2 + 1 = 3. An empty page
        /// (size zero) has no pages.
        /// </summary>
        public PaginatedListResponse(List<T> results, int recordCount, int pageSize)
        {
            Results = results;
            PageSize = pageSize;
            // The modulo reads the PageSize property, which the line before sets, so the two lines
            // must keep their order. If PageSize were still 0 here, a non-zero pageSize would
            // reach the modulo and throw DivideByZeroException.
            PageCount = pageSize == 0 ? 0 : (recordCount / pageSize) + (recordCount % PageSize > 0 ? 1 : 0);
            RecordCount = recordCount;
        }
    }
}
