using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.HR.Leave.Submission
{
    /// <summary>
    /// ViewModel for LeaveSubmissionModel view.
    /// </summary>
    public class LeaveSubmissionViewModel : ListViewModel<LeaveModel>
    {
        private readonly LeaveRepository _leaveRepository;

        /// <summary>
        /// class constructor inherited by base constructor.
        /// </summary>
        public LeaveSubmissionViewModel()
        {
            _leaveRepository = new LeaveRepository();
            StatusFilters = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.LEAVE);
            SelectedStatusFilters = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.LEAVE);
        }

        /// <summary>
        /// action is passed on to the base OnEditItem. An empty list just takes the item as its
        /// first entry, unless the action is a delete (1).
        /// </summary>
        public void OnEditItem(LeaveModel leaveModel, int action = 0)
        {
            try
            {
                if (Items.Count == 0 && action != 1)
                {
                    Items.Add(leaveModel);
                    IsEmpty = false;
                    return;
                }

                // lastModel is null when the Id is not in the list; the base overload is left to
                // handle that case.
                LeaveModel lastModel = Items.FirstOrDefault(x => x.Id == leaveModel.Id);
                OnEditItem(leaveModel, lastModel, action);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets a list of leave submission items.
        /// </summary>
        public override Task<PaginatedListResponse<LeaveModel>> GetItems()
        {
            return _leaveRepository.GetLeaveSubmissions(GetQueryParams());
        }

        private string GetQueryParams()
        {
            // Paging, the date range and the selected status filters all come from the base list
            // state on every request.
            QueryModel queryModel = new QueryModel()
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate,
                StatusFilters = SelectedStatusFilters
            };
            return queryModel.GetQueryString(true);
        }
    }
}
