/*
 * Shows the employee's leave balances. OnLoadItems, run through LoadItemsCommand, fetches the
 * leave summaries in one request and replaces LeaveSummaries with them sorted by LeaveName. The
 * constructor only builds the command and the collection, marks the view as refreshing and takes
 * the signed-in user from SessionManager; it does not run the command itself.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave
{
    /// <summary>
    /// ViewModel for LeaveBalanceModel view.
    /// </summary>
    public class LeaveBalanceViewModel : BaseViewModel
    {
        private readonly LeaveRepository _leaveRepository;
        private Models.Common.EmployeeDetailsModel _loggedInEmployeeModel;

        /// <summary>
        /// Gets the command that is use to reload the page items.
        /// </summary>
        public ICommand LoadItemsCommand { get; }

        /// <summary>
        /// Gets or sets value indicating logged in employee model.
        /// </summary>
        public Models.Common.EmployeeDetailsModel LoggedInEmployeeModel
        {
            get => _loggedInEmployeeModel;
            set => SetProperty(ref _loggedInEmployeeModel, value);
        }

        /// <summary>
        /// Gets or sets leave summary list.
        /// </summary>
        public ObservableCollection<LeaveSummaryTypeModel> LeaveSummaries { get; set; }

        /// <summary>
        /// class constructor inherited by base constructor.
        /// </summary>
        public LeaveBalanceViewModel()
        {
            _leaveRepository = new LeaveRepository();

            LoadItemsCommand = new Command(OnLoadItems);
            LeaveSummaries = new ObservableCollection<LeaveSummaryTypeModel>();

            // Set before any fetch; IsRefreshing is cleared only by the finally block of
            // OnLoadItems.
            IsRefreshing = true;
            // With no current user the null-conditional skips Apply and LoggedInEmployeeModel
            // stays null.
            SessionManager.GetCurrentUser?.Apply(user =>
            {
                LoggedInEmployeeModel = user;
            });
        }

        private async void OnLoadItems()
        {
            try
            {
                IsRefreshing = true;
                PaginatedListResponse<LeaveSummaryTypeModel> response = await _leaveRepository.GetLeaveSummary(GetQueryParams());
                // A null response leaves the current list untouched, and the finally block still
                // clears IsRefreshing.
                if (response == null) return;
                // Clearing first makes each load a full replacement rather than an append.
                LeaveSummaries.Clear();
                LeaveSummaries.AddRange(response.Results.OrderBy(l => l.LeaveName).ToList());
            }
            catch (Exception)
            {
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private string GetQueryParams()
        {
            // Page 1 with a page size of 1000 fetches all summaries in a single call, as long as
            // there are at most 1000 of them.
            QueryModel queryModel = new QueryModel()
            {
                PageSize = 1000,
                PageNumber = 1
            };
            return queryModel.GetQueryString(true);
        }
    }
}
