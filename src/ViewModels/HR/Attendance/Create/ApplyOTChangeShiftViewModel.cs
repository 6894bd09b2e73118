/*
 * Collects several overtime and change-shift line items for the logged-in employee and sends them
 * as one request. Items arrive through AddItem, which inserts a new item or replaces one whose
 * Guid is already listed, and leave through DeleteItem; IsEmpty follows these changes. OnLoadItem
 * fetches the shift types that the item editor needs. Saving as draft and submitting both go
 * through ProcessOTShiftRequest, which builds the payload with PrepareDto from the current list
 * and the personal id read at construction, and reports Loading, Success or Error through
 * SubmitActions.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.Dtos;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers.Utilities;
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.HR.Attendance.Create
{
    public class ApplyOTChangeShiftViewModel : BaseViewModel
    {
        #region Resource Client
        public Action<ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;
        #endregion

        #region Public Properties
        public ObservableCollection<AttendanceShiftTypeModel> ShiftNameTypes { get; set; }
        ObservableCollection<OTChangeShiftItemModel> _requests;
        public ObservableCollection<OTChangeShiftItemModel> Requests
        {
            get => _requests;
            set
            {
                SetProperty(ref _requests, value);
            }
        }

        bool _isDraft;
        public bool IsDraft
        {
            get => _isDraft;
            set
            {
                SetProperty(ref _isDraft, value);
            }
        }
        #endregion

        #region Command
        public ICommand SaveDraftCommand => new Xamarin.Forms.Command(OnSaveDraft);
        public ICommand SubmitCommand => new Xamarin.Forms.Command(OnSubmitRequest);
        #endregion

        #region Private Properties
        /// <summary>
        /// Stays empty when the session holds no personal id, and is then sent as an empty
        /// EmployeeId.
        /// </summary>
        protected string _loggedInId = "";
        readonly AttendanceRepository _attendanceRepository;
        #endregion

        public ApplyOTChangeShiftViewModel()
        {
            // Read once here, so a later change to the session does not reach this view model.
            string personalId = SessionManager.GetCurrentUserPersonalId;
            if (personalId == null)
            {
                //user session has expired.
            }
            else
            {
                personalId.Apply((string personalId) =>
                {
                    _loggedInId = personalId;
                });
            }

            _attendanceRepository = new AttendanceRepository();
            Requests = new ObservableCollection<OTChangeShiftItemModel>();
            ShiftNameTypes = new ObservableCollection<AttendanceShiftTypeModel>();

            // No-op handlers keep invocations from throwing before the view attaches its own.
            SubmitActions += (ResourceClient<object> result) => { };
            GetDataActions += (ResourceClient<object> result) => { };
            IsEmpty = true;
        }

        /// <summary>
        /// The Guid decides between insert and replace.
        /// </summary>
        public void AddItem(OTChangeShiftItemModel itemModel)
        {
            //Check to see if item model already added or not.
            var existing = Requests.Where(x => x.Guid.Equals(itemModel.Guid)).FirstOrDefault();
            if (existing == null)
            {
                Requests.Add(itemModel);
            } else
            {
                //Reset the whole item source
                var tempList = Requests;
                // The bound property gets a new collection holding the old items, with the updated
                // one at its old position. For example, [A, B, C] with an edited B becomes a new
                // collection [A, B', C].
                Requests = new ObservableCollection<OTChangeShiftItemModel>();

                //Update with updated item
                int index = tempList.IndexOf(existing);
                if(index >= 0)
                {
                    tempList[index] = itemModel;
                }

                //Push back to binding source
                Requests.AddRange(tempList);
            }

            // Set after both insert and replace, since either leaves at least one item.
            IsEmpty = false;
        }

        public void DeleteItem(string guid)
        {
            // An unknown guid leaves the list unchanged, but IsEmpty is still recomputed below.
            var data = Requests.Where(x => x.Guid == guid).FirstOrDefault();
            if (data != null)
            {
                int index = Requests.IndexOf(data);
                if (index >= 0 && index < Requests.Count)
                {
                    Requests.RemoveAt(index);
                }
            }
            IsEmpty = (Requests.Count == 0);
        }

        #region Load Item
        public async void OnLoadItem()
        {
            GetDataActions(ResourceClient<object>.Loading());
            try
            {
                var shiftTypes = await _attendanceRepository.GetShiftTypes();
                ShiftNameTypes.AddRange(shiftTypes.Data);
            }
            catch (Exception)
            {
                GetDataActions(ResourceClient<object>.Error("Unable to retrieve shift types needed for requesting overtime."));
            }

            // When no shift types are available, no Success is sent, so the view is left with the
            // earlier Loading or Error.
            if (ShiftNameTypes.Count == 0)
                return;
            GetDataActions(ResourceClient<object>.Success(null, string.Empty));
        }
        #endregion

        #region Commands
        void OnSaveDraft()
        {
            ProcessOTShiftRequest(true);
        }

        void OnSubmitRequest()
        {
            ProcessOTShiftRequest(false);
        }
        #endregion

        //Apply OT Change Shift Requests
        #region Apply OT Change Shift Request
        private async void ProcessOTShiftRequest(bool isDraft)
        {
            // The empty check comes before the busy guard and before the payload is built.
            if (Requests.Count == 0)
            {
                SubmitActions(ResourceClient<object>.Error("No request to apply!"));
                return;
            }

            var requestDto = PrepareDto(isDraft);
            if (IsBusy)
                return;

            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                var response = await _attendanceRepository.ApplyOTChangeShift(requestDto);
                SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        public OTChangeShiftRequestDto PrepareDto(bool isDraft)
        {
            // These bounds are replaced by the first real date. For shift dates on the 3rd, 1st
            // and 7th of a month, FromDate becomes the 1st and ToDate the 7th. With an empty list,
            // both bounds keep these values.
            var earliestDate = new DateTime(9999, 1, 1);
            var latestDate = new DateTime(1, 1, 1);
            if (Requests.Count > 0)
            {
                foreach (var item in Requests)
                {
                    if (item.ShiftDate < earliestDate)
                    {
                        earliestDate = item.ShiftDate;
                    }

                    if (item.ShiftDate > latestDate)
                    {
                        latestDate = item.ShiftDate;
                    }
                }
            }

            // All items go under one timesheet entry for the logged-in employee. The list is
            // copied, so later changes to Requests do not alter it, but the item objects are still
            // shared.
            var timesheet = new System.Collections.Generic.List<TimeSheetItemDto>
            {
                new TimeSheetItemDto
                {
                    EmployeeId=_loggedInId,
                    Timesheet=new System.Collections.Generic.List<OTChangeShiftItemModel>(Requests)
                }
            };

            return new OTChangeShiftRequestDto
            {
                FromDate = earliestDate,
                ToDate = latestDate,
                Timesheet = timesheet,
                IsDraft = isDraft
            };
        }
        #endregion
    }
}
