/*
 * Lists video media page by page through ListViewModel, with refresh on load turned off.
 * OnLoadMoreItems sets _hasPreReloadItem after the base load returns. ReloadItem sets IsRefreshing
 * only while that flag is still unset.
 */
using System.Threading.Tasks;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Media;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.General.Media 
{
    public class VideoMediaViewModel : ListViewModel<VideoModel>
    {
        private readonly MediaRepository _mediaRepository;

        public VideoMediaViewModel()
        {
            _mediaRepository = new MediaRepository();

        }

        public void ReloadItem()
        {
            // Once any load-more call has finished, ReloadItem does nothing.
            if (!_hasPreReloadItem)
                IsRefreshing = true;
        }

        /// <summary>
        /// Tells the base class not to refresh on load for this list.
        /// </summary>
        public override bool IsRefreshOnLoad() { return false; }

        public override Task<PaginatedListResponse<VideoModel>> GetItems()
        {
            return _mediaRepository.GetVideoMedias(GetQueryParams());
        }

        public override void OnLoadMoreItems()
        {
            base.OnLoadMoreItems();
            // Set after the base call returns and never cleared in this class.
            _hasPreReloadItem = true;
        }

        private string GetQueryParams()
        {
            QueryModel queryModel = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
            };
            return queryModel.GetQueryString();
        }
    }
}
