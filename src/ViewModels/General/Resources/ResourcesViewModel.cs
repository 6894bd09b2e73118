/*
 * Lists resources under one resource id with a resource-type filter. Paging comes from
 * ListViewModel, and GetItems passes the page size, the current page and SelectedResourceFilters
 * as the query. OnLoadFilters fetches the folder types once and reports Loading, then Success or
 * Error, through GetDataActions. After the first successful fetch, later calls report Success at
 * once. OnFilterChange replaces the selection, updates the badge and sets IsRefreshing.
 */
using System;
using DaltaLio.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.Resources;
using DaltaLio.Repository.General;
using System.Collections.ObjectModel;
using DaltaLio.Models.Filter;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.General.Resources
{
    public class ResourcesViewModel : ListViewModel<ResourceModel>
    {
        private readonly ResourcesRepository _resourcesRepository;
        private readonly string _resourceId;
        public ObservableCollection<FilterModel> ResourceFilters { get; set; }
        public ObservableCollection<FilterModel> SelectedResourceFilters { get; set; }

        public ResourcesViewModel(string resourceId)
        {
            _resourcesRepository = new ResourcesRepository();
            ResourceFilters = new ObservableCollection<FilterModel>();
            SelectedResourceFilters = new ObservableCollection<FilterModel>();
            IsRefreshing = true;
            _resourceId = resourceId;
        }


        public void OnFilterChange(ObservableCollection<FilterModel> statusArr)
        {
            // This replaces the reference, so the collection passed in becomes the selection
            // itself.
            SelectedResourceFilters = statusArr;
            UpdateFilterBadge();
            IsRefreshing = true;
        }

        public void UpdateFilterBadge()
        {
            // For example, 5 of 5 filters selected gives "0" (no badge mark), while 3 of 5 gives
            // "*".
            int count = SelectedResourceFilters.Where(p => p.IsSelected).ToList().Count;
            FilterNotif = count == ResourceFilters.Count ? "0" : "*";
        }



        public async void OnLoadFilters()
        {
            // Filters are cached after the first successful load, so this path reports Success
            // with empty values and no request.
            if (ResourceFilters.Count != 0)
            {
                GetDataActions(DaltaLio.RestApiClient.ResourceClient<object>.Success("",""));
                return;
            }
            GetDataActions(DaltaLio.RestApiClient.ResourceClient<object>.Loading());
            try
            {
                // At most 50 folder types are requested, in a single page.
                var response = await _resourcesRepository.GetFolderTypes("pageSize=50");
                ResourceFilters.Clear();
                ResourceFilters.AddRange(response);
                // The selection becomes the same collection instance as ResourceFilters, so every
                // loaded filter is initially included in queries and the badge count.
                SelectedResourceFilters = ResourceFilters;
                GetDataActions(DaltaLio.RestApiClient.ResourceClient<object>.Success(response, ""));
            }
            catch(Exception e)
            {
                // On failure the filter list stays empty, so the next call fetches again.
                GetDataActions(DaltaLio.RestApiClient.ResourceClient<object>.Error(e.Message));
            }
        }


        public override Task<PaginatedListResponse<ResourceModel>> GetItems()
        {
            return _resourcesRepository.GetResources(_resourceId, GetQueryParams());
        }

        private string GetQueryParams()
        {
            return new Models.Common.Query.QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                ResourceTypes = SelectedResourceFilters
            }.GetQueryString(true);
        }
    }
}
