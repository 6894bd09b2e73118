/*
 * Builds the approval status choices for a filter page from a list of selected status codes. The
 * code list is the source of truth: every assignment to SelectedFilters rebuilds all five
 * FilterModel items and marks each one selected when its code is in the list. IsSelected edits
 * made on the items themselves do not survive a rebuild.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Filter
{
    public class StatusFilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Changing this list directly, such as with Add or Remove, does not rebuild the items;
        /// only the SelectedFilters setter or the constructor does.
        /// </summary>
        public List<string> _selectedFilters = new List<string>();
        public ObservableCollection<FilterModel> _statusFilterItems { get; set; }
        public ObservableCollection<FilterModel> StatusFilterItems
        {
            get { return _statusFilterItems; }
            set
            {
                _statusFilterItems = value;
                OnPropertyChanged("StatusFilterItems");
            }
        }
        public List<string> SelectedFilters
        {
            get { return _selectedFilters; }
            set
            {
                _selectedFilters = value;
                OnPropertyChanged("SelectedFilters");
                UpdateDataSource();
            }
        }

        public StatusFilterViewModel()
        {
            // Sets the field rather than the property, so the items are built once by the explicit
            // call below and no PropertyChanged for SelectedFilters is raised during construction.
            _selectedFilters = StatusEnum.GetAllStatuses();
            UpdateDataSource();
        }

        private void UpdateDataSource()
        {
            // Each item's key is the status code and its title is the description looked up from
            // that code, in the fixed order approved, pending, rejected, draft, cancelled. For
            // example, with only the pending code in the list, just the second item has IsSelected
            // set to true.
            ObservableCollection<FilterModel> items = new ObservableCollection<FilterModel>()
            {
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED),
                    FilterTitle = StatusEnum.GetApprovalStatusDescription(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED)),
                    IsSelected = _selectedFilters.Contains(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED))
                },
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING),
                    FilterTitle = StatusEnum.GetApprovalStatusDescription(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING)),
                    IsSelected = _selectedFilters.Contains(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING))
                },
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED),
                    FilterTitle = StatusEnum.GetApprovalStatusDescription(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED)),
                    IsSelected = _selectedFilters.Contains(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED))
                },
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT),
                    FilterTitle = StatusEnum.GetApprovalStatusDescription(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT)),
                    IsSelected = _selectedFilters.Contains(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
                },
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.CANCELLED),
                    FilterTitle = StatusEnum.GetApprovalStatusDescription(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.CANCELLED)),
                    IsSelected = _selectedFilters.Contains(StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.CANCELLED))
                }
            };
            // A new collection is assigned each time, so bound views get a single PropertyChanged
            // for StatusFilterItems.
            StatusFilterItems = items;
        }

    }
}
