/*
 * Holds one shift change request on top of what it inherits from AttendanceModel and turns it into
 * an ApprovalDetailsModel for display. GetApprovalDetails adds labelled fields in a fixed order
 * and inserts the shift breakdown from BuildShiftDetails as a custom view. It then fills approver
 * and cancellation-approver rows from the inherited status lists, unless the record is shown from
 * the calendar. The caller must set IsViewFromCalendar beforehand; it and the isForApproval
 * argument decide which parts appear.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using DaltaLio.Models.Common;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceShiftModel : AttendanceModel
    {
        public string ShiftName { get; set; }

        public string ShiftDescription { get; set; }

        public DateTime ShiftDate { get; set; }

        public string Reason { get; set; }

        public string AdditionalComment { get; set; }

        public string Day { get; set; }

        public string DayName { get; set; }

        public char ChangeShiftType { get; set; }

        public string ShiftSpecification { get; set; }

        public DateTime StartWorkTime { get; set; }

        public DateTime EndWorkTime { get; set; }

        public DateTime LateOutOTTime { get; set; }

        /// <summary>
        /// This flag is ignored by JSON in both directions. It is false after deserialization and
        /// is only ever set by the code that opens the record.
        /// </summary>
        [JsonIgnore]
        public bool IsViewFromCalendar { get; set; }

        /// <summary>
        /// Returns a new ApprovalDetailsModel whose content depends on two switches. With both
        /// false, the result has eight fields, ending with superior comments, plus approver rows.
        /// With isForApproval true, it has seven fields plus approver rows. With IsViewFromCalendar
        /// true, it has seven fields and no approver rows at all.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetails(bool isForApproval)
        {
            ApprovalDetailsModel result = new ApprovalDetailsModel()
            {
                ApproverPosition = 6
            };

            // The format gives the full weekday name, abbreviated month, day without a leading
            // zero and four-digit year, using the current culture's names.
            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_calendar_5.png",
                Field = "Shift Date",
                Value = string.Format("{0:dddd, MMM d, yyyy}", ShiftDate)
            });

            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_calendar_5.png",
                Field = "Day Type",
                Value = DayName
            });

            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_checkin.png",
                Field = "Shift Name",
                Value = ShiftDescription
            });

            // This field has no image, label or value, only the view tree from BuildShiftDetails.
            // A new tree is built on each call, so two results never share one view.
            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                CustomView = BuildShiftDetails()
            });

            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_pencil.png",
                Field = "Reason(s)",
                Value = Reason
            });

            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_comment_2.png",
                Field = "Additional Comments",
                Value = AdditionalComment
            });

            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_calendar_5.png",
                Field = "Requested On",
                Value = string.Format("{0:MMM d, yyyy hh:mm tt}", CreateDate)
            });

            if (!IsViewFromCalendar)
            {
                // Null lists are replaced with empty ones and written back to this model. The
                // loops below then run zero times instead of failing, and later reads of these
                // properties see empty lists.
                if (ApprovalStatusList == null)
                    ApprovalStatusList = new List<AttendanceApprovalStatusModel>();
                if (CancellationStatusList == null)
                    CancellationStatusList = new List<AttendanceApprovalStatusModel>();

                foreach (var item in ApprovalStatusList)
                {
                    // Level is the step number turned into text by concatenating it with an empty
                    // string. The status text goes through the shared leave status parser.
                    result.Approvers.Add(new ApproverDetailsItem()
                    {
                        Status = LeaveHelper.ParseLeaveStatus(item.Status),
                        Level = item.CurrStep + "",
                        Name = item.ApproverName
                    });
                }

                foreach (var item in CancellationStatusList)
                {
                    // Cancellation rows take the name from each entry's EmployeeDetails, not from
                    // ApproverName as the approval rows do. EmployeeDetails must therefore be
                    // filled on these entries.
                    result.CancelApprovers.Add(new ApproverDetailsItem()
                    {
                        Status = LeaveHelper.ParseLeaveStatus(item.Status),
                        Level = item.CurrStep + "",
                        Name = item.EmployeeDetails.Name
                    });
                }
            }

            // Superior comments are added only for the requester's own view. An approver view or a
            // calendar view returns here with seven fields.
            if (isForApproval || IsViewFromCalendar)
                return result;

            result.Fields.Add(new ApprovalDetailsFieldItem()
            {
                Image = "ic_comment_2.png",
                Field = "Superior Comment(s)",
                Value = GetRemarks()
            });

            return result;
        }

        /// <summary>
        /// Builds a two-column table of six caption and value rows: day type, shift specification,
        /// start time, end time, early-in overtime and late-out overtime. A thin grey line sits
        /// above and below the table. The whole thing is wrapped in a ContentView so it can be
        /// placed as a single field.
        /// </summary>
        public ContentView BuildShiftDetails()
        {
            ContentView cv = new ContentView();

            var fontSize = 13;

            //STACK LAYOUT
            var parentStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // Both dividers are one unit high and indented 75 units on the left and 20 on the
            // right. Only the top one gets 5 units of space above it.
            var lineStartTop = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray,
                Margin = new Thickness(75, 5, 20, 0),
            };

            var lineEnd = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray,
                Margin = new Thickness(75, 0, 20, 0),
            };


            //LABELS
            var grid = new Grid()
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(20, 10)
            };

            // Column 0 is a fixed 35-unit spacer that receives no children. Column 1 sizes to the
            // widest caption, and column 2 takes the remaining width for the values.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });


            // Each time shows day, month, four-digit year and 12-hour time with AM or PM, in that
            // fixed order. The slash in a custom format is replaced by the current culture's date
            // separator.
            var lblStartDateTime = StartWorkTime.ToString("dd/MM/yyyy hh:mm tt");
            var lblEndDateTime = EndWorkTime.ToString("dd/MM/yyyy hh:mm tt");
            var lblOverTimeTime = LateOutOTTime.ToString("dd/MM/yyyy hh:mm tt");

            var label1 = new Xamarin.Forms.Label()
            {
                Text = "Day Type",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = fontSize,

            };

            var label2 = new Xamarin.Forms.Label()
            {
                Text = "Shift Specification",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = fontSize,

            };

            var label3 = new Xamarin.Forms.Label()
            {
                Text = "Start Work Date Time",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = fontSize,
            };

            var label4 = new Xamarin.Forms.Label()
            {
                Text = "End Work Date Time",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = fontSize,
            };

            var label5 = new Xamarin.Forms.Label()
            {
                Text = "Early in OT Time",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = fontSize,
            };

            var label6 = new Xamarin.Forms.Label()
            {
                Text = "Late Out OT Time",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 0, 0, 0),
                FontSize = fontSize,
            };

            var label7 = new Xamarin.Forms.Label()
            {
                Text = DayName,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15, 0, 0, 0),
                FontSize = fontSize,
            };

            var label8 = new Xamarin.Forms.Label()
            {
                Text = ShiftSpecification,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15, 0, 0, 0),
                FontSize = fontSize,
            };

            var label9 = new Xamarin.Forms.Label()
            {
                Text = lblStartDateTime.ToString(),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15, 0, 0, 0),
                FontSize = fontSize,
            };

            var label10 = new Xamarin.Forms.Label()
            {
                Text = lblEndDateTime.ToString(),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15, 0, 0, 0),
                FontSize = fontSize,
            };

            var label11 = new Xamarin.Forms.Label()
            {
                Text = "-",
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15, 0, 0, 0),
                FontSize = fontSize,
            };

            var label12 = new Xamarin.Forms.Label()
            {
                Text = lblOverTimeTime.ToString(),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(15, 0, 0, 0),
                FontSize = fontSize,
            };

            // Children.Add(view, column, row) places each caption in column 1 and its value in
            // column 2. The row numbers here must match those below, so captions 0 to 5 pair with
            // values 0 to 5.
            grid.Children.Add(label1, 1, 0);
            grid.Children.Add(label2, 1, 1);
            grid.Children.Add(label3, 1, 2);
            grid.Children.Add(label4, 1, 3);
            grid.Children.Add(label5, 1, 4);
            grid.Children.Add(label6, 1, 5);

            grid.Children.Add(label7, 2, 0);
            grid.Children.Add(label8, 2, 1);
            grid.Children.Add(label9, 2, 2);
            grid.Children.Add(label10, 2, 3);
            grid.Children.Add(label11, 2, 4);
            grid.Children.Add(label12, 2, 5);

            // With zero stack spacing, the top line, table and bottom line sit directly against
            // each other. The table's own margin of 20 horizontally and 10 vertically provides the
            // gap.
            parentStackLayout.Children.Add(lineStartTop);
            parentStackLayout.Children.Add(grid);
            parentStackLayout.Children.Add(lineEnd);

            cv.Content = parentStackLayout;

            return cv;
        }

    }
}
