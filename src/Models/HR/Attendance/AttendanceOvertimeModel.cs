/*
 * Builds the approval-details view model for an overtime attendance request, in two layouts.
 * GetApprovalDetails lists every overtime entry as a numbered row, while GetApprovalDetailsNew
 * shows only the first entry as separate labelled fields plus a custom shift panel made by
 * BuildShiftDetails. After that, both copy the approval and cancellation status entries into
 * approver items, append the request time, and add the superior comments field only when the
 * details are not for approval. Both methods replace a null ApprovalStatusList or
 * CancellationStatusList with an empty list on this instance itself, so calling either one changes
 * the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using Xamarin.Forms;

namespace DaltaLio.Models.HR.Attendance {
    /// <summary>
    /// Adds a list of overtime requests to the inherited attendance data, which supplies
    /// ApprovalStatusList, CancellationStatusList, CreateDate and GetRemarks.
    /// </summary>
    public class AttendanceOvertimeModel : AttendanceModel {
        /// <summary>
        /// Both methods read this without a null check, so it must be set before either is called.
        /// </summary>
        public List<OvertimeRequestModel> OvertimeList { get; set; }

        /// <summary>
        /// Fills FieldsOvertime with one row per overtime entry, then Approvers and CancelApprovers
        /// from the two status lists, then the general Fields entries.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetails(bool isForApproval) {
            var au = new ApprovalDetailsModel();
            // Starts at 1 so the Number shown on each row is 1-based.
            var index = 1;
            foreach (var ot in OvertimeList) {
                // Value joins the shift date as abbreviated month, day and year with the weekday
                // name in parentheses; both parts use the current culture's names.
                au.FieldsOvertime.Add(new OvertimeApprovalDetailsFieldItem {
                    Number = index.ToString(),
                    Field = ot.ShiftDescription,
                    Value = string.Format("{0:MMM d, yyyy}", ot.ShiftDate) + " (" + string.Format("{0:dddd}", ot.ShiftDate) + ")",
                    Value2 = ot.Reason
                });

                index++;
            }

            // After the loop, index is one past the last number, so this stores the entry count:
            // three entries leave index at 4 and store 3, and an empty list stores 0.
            au.ApproverPosition = index - 1;

            // Swapping null for an empty list lets the loops below run without null checks, and
            // the new list stays on the model for later calls.
            if (ApprovalStatusList == null) {
                ApprovalStatusList = new List<AttendanceApprovalStatusModel>();
            }
            if (CancellationStatusList == null) {
                CancellationStatusList = new List<AttendanceApprovalStatusModel>();
            }

            // Approvers keep the order of the status list, and Level is the step number as text.
            foreach (var app in ApprovalStatusList) {
                au.Approvers.Add(new ApproverDetailsItem {
                    Status = LeaveHelper.ParseLeaveStatus(app.Status),
                    Level = $"{app.CurrStep}",
                    Name = (app.IsVerifier ? app.VerifierGroupName + Environment.NewLine + app.VerifierDisplayName : app.EmployeeDetails.Name)
                });
            }

            foreach (var app in CancellationStatusList) {
                au.CancelApprovers.Add(new ApproverDetailsItem {
                    Status = LeaveHelper.ParseLeaveStatus(app.Status),
                    Level = $"{app.CurrStep}",
                    Name = (app.IsVerifier ? app.VerifierGroupName + Environment.NewLine + app.VerifierDisplayName : app.EmployeeDetails.Name)
                });
            }

            // This goes into Fields, not FieldsOvertime, so it sits apart from the numbered
            // overtime rows; the time is shown in 12-hour form with AM or PM.
            au.Fields.Add(new ApprovalDetailsFieldItem {
                Image = "ic_calendar_5.png",
                Field = "Requested On",
                Value = string.Format("{0:MMM d, yyyy hh:mm tt}", CreateDate)
            });

            // Details built for approval stop here, so they never include the superior comments
            // field.
            if (isForApproval) return au;

            au.Fields.Add(new ApprovalDetailsFieldItem {
                Image = "ic_comment_2.png",
                Field = "Superior Comment(s)",
                Value = GetRemarks()
            });

            return au;
        }

        /// <summary>
        /// Builds a single-request layout from the first overtime entry, with the same approver,
        /// request-time and comments handling as GetApprovalDetails.
        /// </summary>
        public ApprovalDetailsModel GetApprovalDetailsNew(bool isForApproval) {
            OvertimeRequestModel requestModel = new OvertimeRequestModel();
            ApprovalDetailsModel otNewItems = new ApprovalDetailsModel();
            // Fixed at 6 whatever the number of entries, unlike GetApprovalDetails, where it is
            // the entry count.
            otNewItems.ApproverPosition = 6;
            // Only the first entry is shown and any others are ignored; with an empty list no
            // request fields are added, but approvers and Requested On still are.
            if (OvertimeList.Count > 0) {
                requestModel = OvertimeList.FirstOrDefault();

                otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                    Image = "ic_calendar_5.png",
                    Field = "Shift Date",
                    Value = string.Format("{0:dddd, MMM d, yyyy}", requestModel.ShiftDate)
                });

                otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                    Image = "ic_checkin.png",
                    Field = "Shift Name",
                    Value = requestModel.ShiftDescription
                });

                // This entry sets only CustomView, with no Image, Field or Value, so the shift
                // table built below fills it.
                otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                    CustomView = BuildShiftDetails(requestModel)
                });

                otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                    Image = "ic_time_2.png",
                    Field = "Pre-Approved OT Hours",
                    Value = requestModel.OtHour.ToString()
                });

                otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                    Image = "ic_pencil.png",
                    Field = "Reason(s)",
                    Value = requestModel.Reason
                });

                // Always added with an empty Value.
                otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                    Image = "ic_comment_2.png",
                    Field = "Additional Comments",
                    Value = ""
                });
            };

            if (ApprovalStatusList == null) {
                ApprovalStatusList = new List<AttendanceApprovalStatusModel>();
            }
            // Skips the loop for an empty list, which a foreach over it would skip anyway.
            if (ApprovalStatusList.Count > 0) {
                foreach (var app in ApprovalStatusList) {
                    otNewItems.Approvers.Add(new ApproverDetailsItem {
                        Status = LeaveHelper.ParseLeaveStatus(app.Status),
                        Level = $"{app.CurrStep}",
                        Name = (app.IsVerifier ? app.VerifierGroupName + Environment.NewLine + app.VerifierDisplayName : app.EmployeeDetails.Name)
                    });
                }
            }

            if (CancellationStatusList == null) {
                CancellationStatusList = new List<AttendanceApprovalStatusModel>();
            }
            if (CancellationStatusList.Count > 0) {
                foreach (var app in CancellationStatusList) {
                    // As in the approver list above, verifier entries show the verifier group and
                    // name instead of EmployeeDetails.Name.
                    otNewItems.CancelApprovers.Add(new ApproverDetailsItem {
                        Status = LeaveHelper.ParseLeaveStatus(app.Status),
                        Level = $"{app.CurrStep}",
                        Name = (app.IsVerifier ? app.VerifierGroupName + Environment.NewLine + app.VerifierDisplayName : app.EmployeeDetails.Name)
                    });
                }
            }

            otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                Image = "ic_calendar_5.png",
                Field = "Requested On",
                Value = string.Format("{0:MMM d, yyyy hh:mm tt}", CreateDate)
            });

            // As in GetApprovalDetails, details for approval leave out the superior comments.
            if (isForApproval) return otNewItems;

            otNewItems.Fields.Add(new ApprovalDetailsFieldItem {
                Image = "ic_comment_2.png",
                Field = "Superior Comment(s)",
                Value = GetRemarks()
            });

            return otNewItems;
        }

        /// <summary>
        /// Returns a fresh view each call: a three-column grid of six label and value rows, with a
        /// thin gray line above and below it.
        /// </summary>
        public ContentView BuildShiftDetails(OvertimeRequestModel model) {
            var contentView = new ContentView();

            var largeFontSize = 13.0;

            var mainStackLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            // The 75-unit left margin starts the lines further in than the grid's 20-unit margin,
            // so they do not run under the start of the table.
            var topBorder = new BoxView {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray,
                Margin = new Thickness(75, 5, 20, 0)
            };

            var bottomBorder = new BoxView {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray,
                Margin = new Thickness(75, 0, 20, 0)
            };

            var childGrid = new Grid {
                Margin = new Thickness(20, 10, 20, 10),
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // Column 0 is a fixed 35-unit spacer with no children; labels go in the Auto column,
            // which sizes to the widest label, and values go in the Star column, which takes the
            // remaining width.
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            childGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Early-in and late-out times use day/month/year with a 12-hour clock, a different
            // date order from the month-first formats used elsewhere in this class.
            var earlyInTimeString = $"{model.EarlyInOTTime:dd/MM/yyyy hh:mm tt}";
            var lateOutTimeString = $"{model.LateOutOTTime:dd/MM/yyyy hh:mm tt}";

            var dayLabel = new Label {
                Text = "Day Type",
                Margin = new Thickness(20, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                HorizontalOptions = LayoutOptions.Start
            };

            var earlyInTimeLabel = new Label {
                Text = "Early in OT Time",
                Margin = new Thickness(20, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                HorizontalOptions = LayoutOptions.Start
            };

            var lateOutTimeLabel = new Label {
                Text = "Late Out OT Time",
                Margin = new Thickness(20, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                HorizontalOptions = LayoutOptions.Start
            };

            var requiredInHourLabel = new Label {
                Text = "Required In Hour",
                Margin = new Thickness(20, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                HorizontalOptions = LayoutOptions.Start
            };

            var totalWeeklyHourLabel = new Label {
                Text = "Total Weekly Hour",
                Margin = new Thickness(20, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                HorizontalOptions = LayoutOptions.Start
            };

            var otHourLabel = new Label {
                Text = "OT Hour",
                Margin = new Thickness(20, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                HorizontalOptions = LayoutOptions.Start
            };

            // Value labels are bold and have a smaller left margin than the captions beside them.
            var dayLabel2 = new Label {
                Text = model.Day,
                Margin = new Thickness(15, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var earlyInTimeLabel2 = new Label {
                Text = earlyInTimeString,
                Margin = new Thickness(15, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var lateOutTimeLabel2 = new Label {
                Text = lateOutTimeString,
                Margin = new Thickness(15, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var requiredInHourLabel2 = new Label {
                Text = $"{model.RequiredInHour}",
                Margin = new Thickness(15, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            // Total Weekly Hour always shows a dash, because no model value is read for it.
            var totalWeeklyHourLabel2 = new Label {
                Text = "-",
                Margin = new Thickness(15, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var otHourLabel2 = new Label {
                Text = $"{model.OtHour}",
                Margin = new Thickness(15, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = largeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            // Grid.Children.Add takes column then row here, so captions fill column 1 in rows 0 to
            // 5, in the same order as the matching values placed in column 2.
            childGrid.Children.Add(dayLabel, 1, 0);
            childGrid.Children.Add(earlyInTimeLabel, 1, 1);
            childGrid.Children.Add(lateOutTimeLabel, 1, 2);
            childGrid.Children.Add(requiredInHourLabel, 1, 3);
            childGrid.Children.Add(totalWeeklyHourLabel, 1, 4);
            childGrid.Children.Add(otHourLabel, 1, 5);

            childGrid.Children.Add(dayLabel2, 2, 0);
            childGrid.Children.Add(earlyInTimeLabel2, 2, 1);
            childGrid.Children.Add(lateOutTimeLabel2, 2, 2);
            childGrid.Children.Add(requiredInHourLabel2, 2, 3);
            childGrid.Children.Add(totalWeeklyHourLabel2, 2, 4);
            childGrid.Children.Add(otHourLabel2, 2, 5);

            // The borders and the grid are laid out in a vertical stack, so the lines sit above
            // and below the grid.
            mainStackLayout.Children.Add(topBorder);
            mainStackLayout.Children.Add(childGrid);
            mainStackLayout.Children.Add(bottomBorder);

            // The stack of line, grid and line becomes the view's only content.
            contentView.Content = mainStackLayout;
            return contentView;
        }
    }
}
