/*
 * Lists photo albums page by page. It gives ListViewModel a fetch whose query carries the page
 * size and the current page.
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
    public class PhotoMediaViewModel : ListViewModel<PhotoAlbumModel>
    {
        private readonly MediaRepository _mediaRepository;

        public PhotoMediaViewModel()
        {

            _mediaRepository = new MediaRepository();

        }

        public override Task<PaginatedListResponse<PhotoAlbumModel>> GetItems()
        {
            // page is read when the base class calls this method, so each call requests the page
            // the base class has set.
            return _mediaRepository.GetPhotoAlbums(GetQueryParams());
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
