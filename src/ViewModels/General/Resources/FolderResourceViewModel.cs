/*
 * Supplies pages of file resources inside one folder to the paging logic inherited from
 * ListViewModel. GetItems asks the repository for the folder's files, passing the shared page size
 * and the base class's current page number as a query string.
 */
using System.Threading.Tasks;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Resources;
using DaltaLio.Repository.General;
using DaltaLio.Models.Filter;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.General.Resources
{
    public class FolderResourceViewModel : ListViewModel<FileResourceModel>
    {
        private readonly ResourcesRepository _resourcesRepository;
        private readonly string _resourceId;

        public FolderResourceViewModel(string resourceId)
        {
            _resourcesRepository = new ResourcesRepository();
            _resourceId = resourceId;
        }


        public override Task<PaginatedListResponse<FileResourceModel>> GetItems()
        {
            return _resourcesRepository.GetFilesInFolders(_resourceId, GetQueryParams());
        }

        /// <summary>
        /// The query string is rebuilt on each request, so it reflects whatever value page holds at
        /// that moment.
        /// </summary>
        private string GetQueryParams()
        {
            return new Models.Common.Query.QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page
            }.GetQueryString(true);
        }
    }
}
