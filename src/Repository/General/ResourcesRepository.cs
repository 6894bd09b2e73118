/*
 * Lists resource folders and the files inside them, fetches file details and folder types, and
 * downloads files, all through one ResourceMediaClient. When Constants.DEMO_GRADE is set, the
 * folder, file-list and file-detail calls wait one second and return fixed data built in code.
 * GetFolderTypes reshapes the client's folder types into FilterModel entries. The two download
 * methods pass bytes straight through.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using static DaltaLio.Models.General.Calendar.CalendarActivityDtos;
using DaltaLio.Models.General.Resources;
using DaltaLio.RestApiClient.General;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class ResourcesRepository
    {
        /// <summary>
        /// Created in the constructor and used by every non-demo call.
        /// </summary>
        private readonly ResourceMediaClient resourceMediaClient;

        public ResourcesRepository()
        {
            this.resourceMediaClient = new ResourceMediaClient();
        }

        /// <summary>
        /// Returns GetFolders' result for the same queryParams, so it follows the demo flag the
        /// same way.
        /// </summary>
        public async Task<PaginatedListResponse<ResourceModel>> GetResources(string id,string queryParams)
        {
            return await this.GetFolders(queryParams);
        }

        /// <summary>
        /// Returns one page of folders; the demo branch ignores queryParams.
        /// </summary>
        public async Task<PaginatedListResponse<ResourceModel>> GetFolders(string queryParams)
        {
            if(Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                // Eight fixed folders, all with Id "0" and IsFile false; three leave FilesCount
                // blank.
                return new PaginatedListResponse<ResourceModel>(
                    new List<ResourceModel>(){
                        new ResourceModel()
                        {
                            // FilesCount is preformatted display text such as "12 Item(s)", not a
                            // number.
                            Id = "0",
                            Name = "March New Products",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = "12 Item(s)"
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "Product Catalog",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = "37 Item(s)"
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "Certificate ",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = "3 Item(s)"
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "Company Letter Head ",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = "2 Item(s)"
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "Claim Receipt ",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = "8 Item(s)"
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "Floor Plan",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = ""
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "Company Logo",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = ""
                        },
                        new ResourceModel()
                        {
                            Id = "0",
                            Name = "June New Products ",
                            Description = "Folder 1",
                            IsFile = false,
                            FilesCount = ""
                        },
                    },5,1,4
                );
            }
            // Returns only the Data of the client's response; the awaited result must be non-null.
            return (await resourceMediaClient.GetFolders(queryParams)).Data;
        }

        public async Task<PaginatedListResponse<FileResourceModel>> GetFilesInFolders(string folderId, string queryParams)
        {
            if(Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                List<FileResourceModel> products = new();


                // Runs for x from 1 to 11, giving eleven files named Screenshot_1.jpg through
                // Screenshot_11.jpg.
                for (int x = 1; x < 12; x++)
                {
                    products.Add(new FileResourceModel()
                    {
                        FileName = "Screenshot_"+x+".jpg",
                        AttachmentFilename = "Folder 1",
                    });
                }

                // The integer arguments are constants; folderId and queryParams do not affect the
                // demo result.
                return new PaginatedListResponse<FileResourceModel>(products, 5, 1, 4);
            }
            // Both folderId and queryParams are forwarded, and the response is unwrapped to Data.
            return (await resourceMediaClient.GetFilesInFolders(folderId,queryParams)).Data;
        }

        public async Task<BaseResponse<FileResourceModel>> GetFileDetails(string fileId)
        {
            if(Constants.DEMO_GRADE)
            {
                // The demo detail ignores fileId and returns one fixed entry after the same
                // one-second wait.
                await Task.Delay(1000);
                return BaseResponse<FileResourceModel>.Empty(new FileResourceModel()
                {
                    Id = "0",
                    FileName = "March New Products",
                    FilePath = "Folder 1",
                });
            }
            // Outside the demo branch the client's response is returned unchanged.
            return await resourceMediaClient.GetFileDetailsById(fileId);
        }

        /// <summary>
        /// Has no demo branch: it always queries the client, then converts the result.
        /// </summary>
        public async Task<List<FilterModel>> GetFolderTypes(string queryParams)
        {
            BaseResponse<PaginatedListResponse<FolderResourceTypeModel>> response = 
                await resourceMediaClient.GetFolderTypes(queryParams);

            List<FilterModel> holder = new();

            // A failed response with null Data yields an empty list.
            if (response?.Data?.Results == null)
            {
                return holder;
            }

            // Each type yields one FilterModel, in the order the client returned them; its Id
            // becomes FilterKey and its Name becomes FilterTitle.
            foreach (FolderResourceTypeModel type in response.Data.Results)
            {
                // Every filter starts selected, so a list of three types gives three selected
                // filters.
                holder.Add(new FilterModel()
                {
                    FilterKey = type.Id,
                    FilterTitle = type.Name,
                    IsSelected = true,
                });
            }

            return holder;
        }

        /// <summary>
        /// Both download methods return the client's bytes as is, one by file id and one by URL.
        /// </summary>
        public async Task<byte[]> DownloadFile(string fileId)
        {
            return await resourceMediaClient.DownloadFile(fileId);
        }

        public async Task<byte[]> DownloadFileByUrl(string url)
        {
            return await resourceMediaClient.DownloadFileByUrl(url);
        }

    }
}
