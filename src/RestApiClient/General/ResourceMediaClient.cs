/*
 * Calls the general resources endpoints to list folders, folder types and files, read one file's
 * details, and download file contents, using the GET helpers inherited from RestClient. Each JSON
 * call builds a path from the constants. A missing response becomes a TypeLoadException with a
 * generic message, and an unsuccessful one becomes an ApiErrorException built from the response.
 * The download methods return raw bytes and check only for a missing result.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using static DaltaLio.Models.Auth.AuthDtos;
using DaltaLio.Models.General.Resources;
using DaltaLio.Helpers;
using DaltaLio.RestApiClient.General;

namespace DaltaLio.RestApiClient.General
{
    public class ResourceMediaClient : RestClient
    {
        private const string BaseResourceURL = "/general/resources";
        private const string FoldersURL = "/general/resources/folders";
        private const string FolderTypesURL = "/general/resources/foldertypes";
        /// <summary>
        /// The {0} placeholders are filled with string.Format. For example, folder id 7 with query
        /// page=1 gives /general/resources/folders/7/files?page=1.
        /// </summary>
        private const string FilesInFolderURL = "/general/resources/folders/{0}/files";
        private const string FileDetailsURL = "/general/resources/files/{0}";
        private const string FileDownloadURL = "/general/resources/files/{0}/download";

        /// <summary>
        /// queryParams is added after a question mark exactly as given, so an empty string leaves
        /// the path ending in a question mark.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<ResourceModel>>> GetFolders(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ResourceModel>>>(FoldersURL + "?" + queryParams);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            // A null response and a failed one are reported differently: null gets
            // TypeLoadException, while Success false gets ApiErrorException constructed from the
            // server's response.
            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<ResourceModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<FolderResourceTypeModel>>> GetFolderTypes(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<FolderResourceTypeModel>>>(FolderTypesURL + "?" + queryParams);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<FolderResourceTypeModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<FileResourceModel>>> GetFilesInFolders(string folderId, string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<FileResourceModel>>>(string.Format(FilesInFolderURL, folderId) + "?" + queryParams);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<FileResourceModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<FileResourceModel>> GetFileDetailsById(string fileId)
        {
            var response = await GetGenericAsync<BaseResponse<FileResourceModel>>(string.Format(FileDetailsURL, fileId));

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<FileResourceModel>(response);
            }

            return response;
        }

        /// <summary>
        /// Passes the relative download path with true as the second argument, while
        /// DownloadFileByUrl passes the caller's url unchanged with false.
        /// </summary>
        public async Task<byte[]> DownloadFile(string fileId)
        {
            var response = await GetByteArrayAsync(string.Format(FileDownloadURL, fileId), true);
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }
            return response;
        }
        
        public async Task<byte[]> DownloadFileByUrl(string url)
        {
            var response = await GetByteArrayAsync(url, false);
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }
            return response;
        }
    }
}
