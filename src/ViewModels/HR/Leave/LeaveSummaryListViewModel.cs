using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave
{
    /// <summary>
    /// ViewModel for LeaveSummaryListModel view.
    /// </summary>
    public class LeaveSummaryListViewModel : BaseViewModel
    {
        private readonly LeaveRepository _leaveRepository;
        private readonly string _selectedLeaveType;
        private LeaveSummaryTypeModel _leaveSummaryTypeModel;
        private List<SummaryListItemModel> _leaveSummaryItems;

        /// <summary>
        /// Gets or sets the leave summary list.
        /// </summary>
        public ObservableCollection<LeaveSummaryTypeModel> LeaveTypes { get; set; }

        /// <summary>
        /// Gets or sets a list of leave types.
        /// </summary>
        public ObservableCollection<string> LeaveTypesString { get; set; }

        /// <summary>
        /// Gets or sets value indicating leave model item.
        /// </summary>
        public LeaveSummaryTypeModel LeaveTypeModel
        {
            get => _leaveSummaryTypeModel;
            set
            {
                SetProperty(ref _leaveSummaryTypeModel, value);
                // Every assignment rebuilds the summary rows, so a null value would throw here.
                LeaveSummaryItems = value.GetSummaryTableFields();
            }
        }

        /// <summary>
        /// Gets or sets a list of summary items.
        /// </summary>
        public List<SummaryListItemModel> LeaveSummaryItems
        {
            get => _leaveSummaryItems;
            set => SetProperty(ref _leaveSummaryItems, value);
        }

        /// <summary>
        /// Gets the command that is use to reload the page items.
        /// </summary>
        public ICommand LoadItemsCommand { get; }

        /// <summary>
        /// Gets the command that is use to update the data setup on position change.
        /// </summary>
        public ICommand PositionLeaveTypeChangedCommand { get; }

        /// <summary>
        /// class constructor inherited by base constructor.
        /// </summary>
        public LeaveSummaryListViewModel(string SelectedLeaveType)
        {
            _selectedLeaveType = SelectedLeaveType;
            _leaveRepository = new LeaveRepository();

            LeaveTypes = new ObservableCollection<LeaveSummaryTypeModel>();
            LeaveTypesString = new ObservableCollection<string>();

            LoadItemsCommand = new Command(OnLoadItems);
            // The position comes from the leave type carousel and is used as an index into
            // LeaveTypes.
            PositionLeaveTypeChangedCommand = new Command<int>((int position) =>
            {
                OnLoadSummaryCount(position);
            });

            LoadItemsCommand.Execute(null);
        }

        private async void OnLoadItems()
        {
            try
            {
                IsRefreshing = true;
                PaginatedListResponse<LeaveSummaryTypeModel> response = await _leaveRepository.GetLeaveSummary(GetQueryParams());
                if (response == null) return;

                // The collection is cleared before new items are added, so each run of
                // LoadItemsCommand replaces the leave types.
                LeaveTypes.Clear();
                LeaveTypes.AddRange(response.Results.OrderBy(l => l.LeaveName).ToList());

                // The screen opens on the leave type passed to the constructor and falls back to
                // the first entry when that type is not in the list.
                LeaveSummaryTypeModel summary = LeaveTypes.Where(p => p.LeaveType == _selectedLeaveType).FirstOrDefault();
                var position = LeaveTypes.IndexOf(summary);
                // If the response has no results, index 0 is out of range; the exception is caught
                // below and no leave type is selected.
                OnLoadSummaryCount(position == -1 ? 0 : position);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private void OnLoadSummaryCount(int position)
        {
            LeaveTypeModel = LeaveTypes[position];
        }

        private string GetQueryParams()
        {
            QueryModel queryModel = new QueryModel()
            {
                PageSize = 1000,
                PageNumber = 1
            };
            return queryModel.GetQueryString(true);
        }
    }
}
