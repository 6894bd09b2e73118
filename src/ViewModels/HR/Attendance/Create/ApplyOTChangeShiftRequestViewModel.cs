/*
 * Edits one overtime and change-shift line item through separate bound properties and writes them
 * back into an OTChangeShiftItemModel. The constructor takes the shift list from the caller and
 * picks a default shift; OnLoadItem then either copies an existing item into the properties or
 * starts a new item with a fresh Guid. FinalizeModel must run before the item is read, because
 * only it copies the properties back and derives the overtime and change-shift flags. SaveCommand
 * makes no server call and only hands this view model to SubmitActions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.HR.Attendance.Create
{
    public class ApplyOTChangeShiftRequestViewModel : BaseViewModel
    {
        #region Public Properties
        public Action<ResourceClient<object>> SubmitActions;
        public ObservableCollection<AttendanceShiftTypeModel> ShiftNameTypes { get; set; }
        public ObservableCollection<AttendanceShiftDayTypeModel> ShiftDayTypes { get; set; }

        /// <summary>
        /// Field initializers give every object property a non-null value before the constructor
        /// runs.
        /// </summary>
        OTChangeShiftItemModel _itemModelDto = new OTChangeShiftItemModel();
        public OTChangeShiftItemModel ItemModelDto
        {
            get => _itemModelDto;
            set
            {
                SetProperty(ref _itemModelDto, value);
            }
        }
        
        DateTime _shiftDate;
        public DateTime ShiftDate
        {
            get => _shiftDate;
            set
            {
                SetProperty(ref _shiftDate, value);
            }
        }

        AttendanceShiftTypeModel _selectedShift = new AttendanceShiftTypeModel();
        public AttendanceShiftTypeModel SelectedShift
        {
            get => _selectedShift;
            set
            {
                SetProperty(ref _selectedShift, value);
            }
        }

        AttendanceShiftDayTypeModel _shiftDayTypeModel = new AttendanceShiftDayTypeModel { };
        public AttendanceShiftDayTypeModel ShiftDayTypeModel
        {
            get => _shiftDayTypeModel;
            set
            {
                SetProperty(ref _shiftDayTypeModel, value);
            }
        }

        double _preApproveHours;
        public double PreApproveHours
        {
            get => _preApproveHours;
            set
            {
                SetProperty(ref _preApproveHours, value);
            }
        }

        string _reason = string.Empty;
        public string Reason
        {
            get => _reason;
            set
            {
                SetProperty(ref _reason, value);
            }
        }

        string _additComment = string.Empty;
        public string AdditionalComment
        {
            get => _additComment;
            set
            {
                SetProperty(ref _additComment, value);
            }
        }
        #endregion

        #region Command
        public ICommand SaveCommand => new Xamarin.Forms.Command(OnSubmitRequest);
        #endregion

        /// <summary>
        /// shiftTypes must not be null, since Count is read; the caller's collection is kept by
        /// reference, not copied.
        /// </summary>
        public ApplyOTChangeShiftRequestViewModel(ObservableCollection<AttendanceShiftTypeModel> shiftTypes)
        {
            ShiftNameTypes = shiftTypes;
            ShiftDayTypes = AttendanceShiftDayTypeModel.GetShiftTypes();
            ShiftDayTypeModel = ShiftDayTypes[0];
            SelectedShift = new AttendanceShiftTypeModel();
            ItemModelDto = new OTChangeShiftItemModel() { ShiftDate = DateTime.Now };
            // The no-op handler keeps the invocations below and in OnSubmitRequest from throwing
            // when nothing else is attached.
            SubmitActions += (ResourceClient<object> result) => { };

            if (ShiftNameTypes.Count > 0)
            {
                // Picks the shift flagged IsDefault; if none is flagged, the first shift becomes
                // the default.
                var defaultShift = ShiftNameTypes.Where(data => data.IsDefault).FirstOrDefault();
                if (defaultShift != null)
                    SelectedShift = defaultShift;
                else
                {
                    // This changes the caller's own object, so the mark stays in the caller's list
                    // and is what FinalizeModel later finds as the default.
                    ShiftNameTypes[0].IsDefault = true;
                    SelectedShift = ShiftNameTypes[0];
                }
            } else
            {
                // With no shifts, SelectedShift stays the blank model created above.
                SubmitActions(ResourceClient<object>.Error("No shift type available"));
            }
        }

        public void OnLoadItem(OTChangeShiftItemModel data)
        {
            if (data != null)
            {
                ItemModelDto = data;
                // An existing item's ShiftCode is matched against ShiftId; with no match the
                // default from the constructor stays selected.
                var shiftType = ShiftNameTypes.Where(c => c.ShiftId.Equals(ItemModelDto.ShiftCode)).FirstOrDefault();
                if (shiftType != null)
                    SelectedShift = shiftType;
            } else
            {
                // The Guid is what AddItem and DeleteItem in ApplyOTChangeShiftViewModel use to
                // tell items apart, so a new item must get a fresh one.
                ItemModelDto = new OTChangeShiftItemModel { Guid = Guid.NewGuid().ToString(), ShiftDate = DateTime.Now,
                    PreApproveOTHours = 0, Reason = string.Empty, AdditionalComment = string.Empty };
            }

            ShiftDate = ItemModelDto.ShiftDate;
            // The static Equals treats a null DayType as no match, leaving the first day type
            // selected.
            var dayType = ShiftDayTypes.FirstOrDefault(c => Equals(c.Code, ItemModelDto.DayType));
            if (dayType != null)
                ShiftDayTypeModel = dayType;
            PreApproveHours = ItemModelDto.PreApproveOTHours;
            Reason = ItemModelDto.Reason;
            AdditionalComment = ItemModelDto.AdditionalComment;
        }

        public void FinalizeModel()
        {
            ItemModelDto.ShiftName = SelectedShift.Name;
            ItemModelDto.ShiftCode = SelectedShift.ShiftId;
            ItemModelDto.ShiftDate = ShiftDate;
            ItemModelDto.DayType = ShiftDayTypeModel.Code;
            ItemModelDto.PreApproveOTHours = PreApproveHours;
            ItemModelDto.Reason = Reason;
            ItemModelDto.AdditionalComment = AdditionalComment;

            // For example, 2.5 hours sets the flag to true; 0 or any negative value sets it to
            // false.
            if(ItemModelDto.PreApproveOTHours > 0)
            {
                ItemModelDto.HasOvertimeApplication = true;
            }
            else
            {
                ItemModelDto.HasOvertimeApplication = false;
            }

            var defaultShift = ShiftNameTypes.Where(data => data.IsDefault).FirstOrDefault();

            //If selected shift is not default shift type, then set true for "HasChangeShiftApplication".
            if (defaultShift != null)
            {
                // Shifts are compared by Id: with a default of Id 1 and a selection of Id 3, the
                // flag becomes true; selecting Id 1 makes it false.
                if (SelectedShift.Id != defaultShift.Id)
                {
                    ItemModelDto.HasChangeShiftApplication = true;
                    return;
                }
                ItemModelDto.HasChangeShiftApplication = false;
            }
            else
            {
                ItemModelDto.HasChangeShiftApplication = false;
            }
        }

        /// <summary>
        /// Runs synchronously, so IsBusy only covers this one call. The Success data is this view
        /// model itself, so the receiver can read its properties and ItemModelDto.
        /// </summary>
        void OnSubmitRequest()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());

            try
            {
                SubmitActions(ResourceClient<object>.Success(this, string.Empty));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }
    }
}
