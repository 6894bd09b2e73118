/*
 * Provides photo albums, album photos, videos and file downloads by delegating to a MediaClient
 * created once per repository. With Constants.DEMO_GRADE set, the three list calls wait one second
 * and then return fixed lists built in code, ignoring their arguments. Otherwise they unwrap the
 * client's BaseResponse and return its Data. DownloadFile has no demo branch and always calls the
 * client.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Media;
using DaltaLio.RestApiClient.General;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Repository.General
{
    public class MediaRepository
    {
        /// <summary>
        /// Shared by every method; it is created in the constructor and never replaced.
        /// </summary>
        private readonly MediaClient mediaClient;

        public MediaRepository()
        {
            this.mediaClient = new MediaClient();
        }

        public async Task<PaginatedListResponse<PhotoAlbumModel>> GetPhotoAlbums(string queryParams)
        {
            // Each demo path in this class checks this flag first, so no client call is made while
            // it is set.
            if(Constants.DEMO_GRADE)
            {
                // Waits one second before returning, so demo callers still see an asynchronous
                // delay.
                await Task.Delay(1000);
                // Eight fixed albums; some names and cover images appear twice, so the entries are
                // not unique by name.
                return new PaginatedListResponse<PhotoAlbumModel>(
                    new List<PhotoAlbumModel>(){
                        new PhotoAlbumModel()
                        {
                            Name = "Paris Trip",
                            CoverImage = "https://assets.hmetro.com.my/images/articles/photo1650623856X_1650841206.jpg"
                        },
                        new PhotoAlbumModel()
                        {
                            Name ="Ceo Visit",
                            CoverImage = "https://icf.newscdn.net/publisher-c1a3f893382d2b2f8a9aa22a654d9c97/2021/03/eadd0dfda5e90f19f25b5e2b80eaaa0c.jpg=s800"
                        },
                        new PhotoAlbumModel()
                        {
                            Name = "Seminar",
                            CoverImage = "https://assets.hmetro.com.my/images/articles/0428rspelita_1651113905.jpg"
                        },
                        new PhotoAlbumModel()
                        {
                            Name = "Corporate Building",
                            CoverImage = "https://assets.hmetro.com.my/images/articles/0428rstkhm_1651114538.jpg"
                        },
                        new PhotoAlbumModel()
                        {
                            Name = "Team Work",
                            CoverImage = "https://assets.hmetro.com.my/images/articles/photo1650623856X_1650841206.jpg"
                        },
                        new PhotoAlbumModel()
                        {
                            Name = "Portrait Shootin",
                            CoverImage = "https://icf.newscdn.net/publisher-c1a3f893382d2b2f8a9aa22a654d9c97/2021/03/eadd0dfda5e90f19f25b5e2b80eaaa0c.jpg=s800"
                        },
                        new PhotoAlbumModel()
                        {
                            Name = "Seminar",
                            CoverImage = "https://assets.hmetro.com.my/images/articles/0428rspelita_1651113905.jpg"
                        },
                        new PhotoAlbumModel()
                        {
                            Name = "Corporate Building",
                            CoverImage = "https://assets.hmetro.com.my/images/articles/0428rstkhm_1651114538.jpg"
                        },
                    },
                    5,2,5
                );
            }
            // Only the Data of the client's response is returned, so its status is dropped; the
            // awaited result must be non-null.
            return (await mediaClient.GetPhotoAlbums(queryParams)).Data;
        }
        

        /// <summary>
        /// Mirrors GetPhotoAlbums: a canned list under the demo flag, and the client's Data
        /// otherwise.
        /// </summary>
        public async Task<PaginatedListResponse<VideoModel>> GetVideoMedias(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // Same one-second wait as the album demo path.
                await Task.Delay(1000);
                // Four fixed videos that all share one link; queryParams plays no part.
                return new PaginatedListResponse<VideoModel>(
                    new List<VideoModel>(){
                        new VideoModel()
                        {
                            Subject = "Year End Meeting",
                            YoutubeLink = "https://www.youtube.com/watch?v=ExampleVid1&t=29s"
                        },
                        new VideoModel()
                        {
                            Subject ="Guide of Company App",
                            YoutubeLink = "https://www.youtube.com/watch?v=ExampleVid1&t=29s"
                        },
                        new VideoModel()
                        {
                            Subject = "Construction Progress",
                            YoutubeLink = "https://www.youtube.com/watch?v=ExampleVid1&t=29s"
                        },
                        new VideoModel()
                        {
                            Subject = "Annual Progress",
                            YoutubeLink = "https://www.youtube.com/watch?v=ExampleVid1&t=29s"
                        },
                    },
                    5,2,5
                );
            }
            // Videos come from the client's GetMediaVideos and are unwrapped to Data like the
            // album list.
            return (await mediaClient.GetMediaVideos(queryParams)).Data;
        }

        /// <summary>
        /// Returns one page of photos for an album; the demo branch ignores both arguments.
        /// </summary>
        public async Task<PaginatedListResponse<PhotoModel>> GetPhotosInAlbum(string albumId, string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                await Task.Delay(1000);
                // Filled by the loop below with eight photos per pass.
                List<PhotoModel> products = new();
                
                     // Two passes of eight adds give 16 PhotoModel entries, with the same eight
                     // repeated in the same order.
                     for (int x = 0; x < 2; x++)
                    {
                        // Each PhotoModel gets only a file name and a link; its other fields keep
                        // their defaults.
                        products.Add(new PhotoModel()
                        {
                            FileName = "Paris Trip",
                            FileLink = "https://assets.hmetro.com.my/images/articles/photo1650623856X_1650841206.jpg"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Ceo Visit",
                            FileLink = "https://icf.newscdn.net/publisher-c1a3f893382d2b2f8a9aa22a654d9c97/2021/03/eadd0dfda5e90f19f25b5e2b80eaaa0c.jpg=s800"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Seminar",
                            FileLink = "https://assets.hmetro.com.my/images/articles/0428rspelita_1651113905.jpg"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Corporate Building",
                            FileLink = "https://assets.hmetro.com.my/images/articles/0428rstkhm_1651114538.jpg"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Team Work",
                            FileLink = "https://assets.hmetro.com.my/images/articles/photo1650623856X_1650841206.jpg"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Portrait Shootin",
                            FileLink = "https://icf.newscdn.net/publisher-c1a3f893382d2b2f8a9aa22a654d9c97/2021/03/eadd0dfda5e90f19f25b5e2b80eaaa0c.jpg=s800"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Seminar",
                            FileLink = "https://assets.hmetro.com.my/images/articles/0428rspelita_1651113905.jpg"
                        });
                        products.Add(new PhotoModel()
                        {
                            FileName = "Corporate Building",
                            FileLink = "https://assets.hmetro.com.my/images/articles/0428rstkhm_1651114538.jpg"
                        });
                    }
                    

                // The integer arguments are constants; neither albumId nor queryParams affects
                // this branch.
                return new PaginatedListResponse<PhotoModel>(products, 5,1,4);
            }
            // Both albumId and queryParams are forwarded, and the response is unwrapped to Data.
            return (await mediaClient.GetPhotosInAlbums(albumId,queryParams)).Data;
        }

        public async Task<byte[]> DownloadFile(string fileId)
        {
            // Returns the client's byte array as is; nothing here checks it for null or length.
            return await mediaClient.DownloadFile(fileId);
        }
    }
}
