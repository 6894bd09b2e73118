/*
 * Forwards news list, detail and mark-as-read requests to a NewsClient created in the constructor,
 * with no demo branch.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.News;
using DaltaLio.RestApiClient.General;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class NewsRepository
    {
        private readonly NewsClient newsClient;

        public NewsRepository()
        {
            this.newsClient = new NewsClient();
        }

        /// <summary>
        /// Unlike the other list methods in these repositories, this one returns the whole
        /// BaseResponse around the paginated list, so callers see its status too.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<NewsModel>>> GetNewsList(string queryParams)
        {
            return await newsClient.GetNewsList(queryParams);
        }

        public async Task<BaseResponse<NewsModel>> GetNewsDetails(string NewsID)
        {
            return await newsClient.GetNewsDetails(NewsID);
        }

        public async Task<BaseResponse<NewsModel>> SetNewsAsRead(string newsId)
        {
            return await newsClient.SetNewsAsRead(newsId);
        }
    }
}
