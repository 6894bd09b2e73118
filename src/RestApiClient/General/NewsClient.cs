/*
 * Reads company news as a paged list or one item by id, and marks an item read. Each method awaits
 * the inherited GET or PUT helper and returns the envelope only when it is present and successful.
 * Otherwise it throws TypeLoadException with the server's Message or a generic retry text.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.News;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.General
{
    public class NewsClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string BaseNewsURL = "/companynews";
      
        /// <summary>
        /// string.Format puts the news id in {0}, so id "3" becomes /companynews/3/read.
        /// </summary>
        const string SetNewsAsReadURL = "/companynews/{0}/read";

        #endregion

        #region Methods

        public async Task<BaseResponse<PaginatedListResponse<NewsModel>>> GetNewsList(string queryParams)
        {
            var responseData = await GetGenericAsync<BaseResponse<PaginatedListResponse<NewsModel>>>($"{BaseNewsURL}?{queryParams}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<NewsModel>> GetNewsDetails(string NewsID)
        {
            // The id is appended as a path segment after the base URL, giving /companynews/3 for
            // id "3".
            var responseData = await GetGenericAsync<BaseResponse<NewsModel>>($"{BaseNewsURL}/{NewsID}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<NewsModel>> SetNewsAsRead(string newsId)
        {
            // A null body is sent; only the path says which item to mark.
            var responseData = await PutGenericAsync<BaseResponse<NewsModel>>(string.Format(SetNewsAsReadURL, newsId), null);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion
    }
}
