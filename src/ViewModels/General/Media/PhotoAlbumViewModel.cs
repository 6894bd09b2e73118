/*
 * Lists the photos of one album page by page. It gives ListViewModel a fetch that sends the album
 * id and a query with the page size and current page.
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
    public class PhotoAlbumViewModel : ListViewModel<PhotoModel>
    {
        private readonly MediaRepository _mediaRepository;
        private readonly string _photoAlbumId;
        public PhotoAlbumViewModel(PhotoAlbumModel photoAlbumModel)
        {
            _mediaRepository = new MediaRepository();
            // Only the album id is kept from the model.
            _photoAlbumId = photoAlbumModel.Id;
        }

        public override Task<PaginatedListResponse<PhotoModel>> GetItems()
        {
            // page is read at call time, so the query names whichever page the base class has set
            // at that moment.
            return _mediaRepository.GetPhotosInAlbum(_photoAlbumId, GetQueryParams());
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
