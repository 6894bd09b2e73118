/*
 * Backs the popup that adds or edits one overtime row. The constructor copies the shift types,
 * then either adopts the row passed in or builds a new row with a fresh GuId, today's date and an
 * empty reason. The shift, date and reason are edited in separate properties, and the row is not
 * changed until FinalizeOtModel writes them back. When an existing row was passed in,
 * FinalizeOtModel changes that same object in place.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DaltaLio.ViewModels.HR.Attendance.Create
{
    public class PopupAddNewOTItemViewModel : BaseViewModel
    {
        private OvertimeRequestModel _otModel;
        private AttendanceShiftTypeModel _selectedShiftType;
        private DateTime _otDate;
        private string _reason;
        public ObservableCollection<AttendanceShiftTypeModel> ShiftNameTypes { get; set; }

        public OvertimeRequestModel OtModel
        {
            get { return _otModel; }
            set { SetProperty(ref _otModel, value); }
        }

        public AttendanceShiftTypeModel SelectedShiftType
        {
            get { return _selectedShiftType; }
            set { SetProperty(ref _selectedShiftType, value); }
        }

        public DateTime OtDate
        {
            get { return _otDate; }
            set { SetProperty(ref _otDate, value); }
        }

        public string Reason
        {
            get { return _reason; }
            set { SetProperty(ref _reason, value); }
        }

        public PopupAddNewOTItemViewModel(ObservableCollection<AttendanceShiftTypeModel> shiftTypes, OvertimeRequestModel otModel)
        {
            ShiftNameTypes = new ObservableCollection<AttendanceShiftTypeModel>();
            ShiftNameTypes.AddRange(shiftTypes);
            if (otModel != null)
            {
                OtModel = otModel;
                // Rows loaded from the server carry the shift name as ShiftCode, so this match
                // decides whether a shift is preselected.
                var shiftTypeObj = ShiftNameTypes.FirstOrDefault(x => x.ShiftId == otModel.ShiftCode);
                if(shiftTypeObj != null)
                {
                    SelectedShiftType = shiftTypeObj;
                }
            }
            else
            {
                // The fresh GuId makes AddItem on the overtime page append this row instead of
                // replacing one.
                OtModel = new OvertimeRequestModel
                {
                    GuId = Guid.NewGuid().ToString(),
                    ShiftDate = DateTime.Now,
                    Reason = ""
                };
            }
            Reason = OtModel.Reason;
            OtDate = OtModel.ShiftDate;

            // Falls back to the first shift when the row's code matched nothing or the row is new.
            // With no shift types, SelectedShiftType stays null.
            if (SelectedShiftType == null && shiftTypes.Count > 0)
            {
                SelectedShiftType = ShiftNameTypes[0];
            }
        }

        /// <summary>
        /// Requires SelectedShiftType to be non-null. Otherwise reading its Name throws a
        /// NullReferenceException, which happens when the shift list was empty.
        /// </summary>
        public void FinalizeOtModel()
        {
            OtModel.ShiftDescription = SelectedShiftType.Name;
            OtModel.ShiftCode = SelectedShiftType.ShiftId;
            OtModel.Reason = Reason;
            OtModel.ShiftDate = OtDate;
        }
    }
}
