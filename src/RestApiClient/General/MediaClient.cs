/*
 * Reads photo albums, the photos in an album, videos and one photo's details from the media
 * endpoints, and downloads a photo's raw bytes. The list and detail calls split failures in two. A
 * null envelope throws TypeLoadException with a generic message, while an envelope with Success
 * false throws ApiErrorException wrapping the whole response, so callers can inspect its fields.
 * The download checks only for null bytes.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Media;
using System.Net.Http;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.General
{
    public class MediaClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string BaseMediaURL = "/general/media";

        const string PhotoAlbumsURL = "/general/media/albums";
        /// <summary>
        /// string.Format fills {0} with the album id, so album "7" gives
        /// /general/media/albums/7/photos, to which GetPhotosInAlbums then appends ? and the query
        /// string.
        /// </summary>
        const string PhotosInAlbumURL = "/general/media/albums/{0}/photos";

        const string VideosURL = "/general/media/videos";
      
        const string PhotoDetailsURL = "/general/media/photos/{0}";
        const string PhotoDownloadURL = "/general/media/photos/{0}/download";

        #endregion

        #region Methods

        public async Task<BaseResponse<PaginatedListResponse<PhotoAlbumModel>>> GetPhotoAlbums(string queryParams)
        {
            // queryParams follows a literal ?, so page=1&size=20 requests
            // /general/media/albums?page=1&size=20; an empty string leaves a trailing ?.
            var responseData = await GetGenericAsync<BaseResponse<PaginatedListResponse<PhotoAlbumModel>>>($"{PhotoAlbumsURL}?{queryParams}");
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            if (!responseData.Success)
                throw new ApiErrorException<PaginatedListResponse<PhotoAlbumModel>>(responseData);
            return responseData;
        }

        public async Task<BaseResponse<PaginatedListResponse<VideoModel>>> GetMediaVideos(string queryParams)
        {
            var responseData = await GetGenericAsync<BaseResponse<PaginatedListResponse<VideoModel>>>($"{VideosURL}?{queryParams}");
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            if (!responseData.Success)
                throw new ApiErrorException<PaginatedListResponse<VideoModel>>(responseData);
            return responseData;
        }

        public async Task<BaseResponse<PaginatedListResponse<PhotoModel>>> GetPhotosInAlbums(string albumId,string queryParams)
        {
            var responseData = await GetGenericAsync<BaseResponse<PaginatedListResponse<PhotoModel>>>($"{string.Format(PhotosInAlbumURL, albumId)}?{queryParams}");
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            if (!responseData.Success)
                throw new ApiErrorException<PaginatedListResponse<PhotoModel>>(responseData);
            return responseData;
        }

        public async Task<BaseResponse<MediaModel>> GetPhotoById(string photoId)
        {
            var responseData = await GetGenericAsync<BaseResponse<MediaModel>>($"{string.Format(PhotoDetailsURL, photoId)}");
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            if (!responseData.Success)
                throw new ApiErrorException<MediaModel>(responseData);
            return responseData;
        }

        public async Task<byte[]> DownloadFile(string fileId)
        {
            // Uses the same {0} id substitution as photo details with /download appended, and
            // returns the body as a byte array instead of a deserialized envelope.
            var responseData = await GetByteArrayAsync($"{string.Format(PhotoDownloadURL, fileId)}",true);
            if (responseData == null)
                throw new System.TypeLoadException("Something went wrong. Please try again.");
            return responseData;
        }

        #endregion
    }
}
