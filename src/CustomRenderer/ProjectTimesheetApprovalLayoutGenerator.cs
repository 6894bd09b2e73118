/*
 * Builds a vertical detail screen from one ApprovalDetailsModel by rebuilding all child views in
 * code whenever the binding context or ItemsSource changes. GenerateComponents walks ItemCount()
 * slots and puts a timesheet table, an approval card or a plain field row in each slot, using the
 * model's position properties to decide. Approval cards draw one column per approver with a
 * progress line and dot, and each card calls ShowApprovalDetails when tapped. BgColor is read only
 * while views are built, so it must be set before the rebuild that should use it.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Models.Common;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DaltaLio.CustomRenderer
{
    public class ProjectTimesheetApprovalLayoutGenerator : StackLayout
    {
        /// <summary>
        /// Called from a card's tap handler with true for the cancellation card and false for the
        /// approval card, so the subscriber knows which approver list to show.
        /// </summary>
        public Action<bool> ShowApprovalDetails;
        /// <summary>
        /// Setting this property reaches OnPropertyChanged, which rebuilds every child view from
        /// the new model.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(ApprovalDetailsModel), typeof(ApprovalLayoutGenerator), null, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to AliceBlue. Changing it does not trigger a rebuild; the new colour only shows
        /// after the next GenerateComponents call.
        /// </summary>
        public static readonly BindableProperty BgColorProperty =
           BindableProperty.Create("BgColor", typeof(Xamarin.Forms.Color), typeof(ApprovalLayoutGenerator), Xamarin.Forms.Color.AliceBlue, BindingMode.TwoWay);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Rebuilds on every binding context change as well, so a page that swaps contexts gets
            // fresh views even when ItemsSource keeps the same value.
            GenerateComponents();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == ItemsSourceProperty.PropertyName)
            {
                // The rebuild happens before the base call, so the new views already exist when
                // property-changed listeners run.
                GenerateComponents();
            }
            base.OnPropertyChanged(propertyName);
        }

        public ApprovalDetailsModel ItemsSource
        {
            get
            {
                return (ApprovalDetailsModel)GetValue(ItemsSourceProperty);
            }

            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public Xamarin.Forms.Color BgColor
        {
            get
            {
                return (Xamarin.Forms.Color)GetValue(BgColorProperty);
            }

            set
            {
                SetValue(BgColorProperty, value);
            }
        }

        public void GenerateComponents()
        {
            // Clearing first means repeated rebuilds replace the views instead of appending to
            // them; a null model leaves the layout empty.
            Children.Clear();

            if (ItemsSource == null)
                return;

            // Indexes Fields separately from the slot index, because timesheet and approval slots
            // use up a position without using a field. Fields must have at least as many entries
            // as there are plain slots.
            int fieldItemCount = 0;

            for (int index = 0; index < ItemsSource.ItemCount(); index++)
            {
                // The timesheet check comes first, so it wins when TimeSheetPosition and
                // ApproverPosition are the same. If the list is empty, its slot drops to the later
                // branches. Example: ItemCount 4, TimeSheetPosition 1, ApproverPosition 3 gives
                // Fields[0], the timesheet, Fields[1], then the approval card.
                if (ItemsSource.TimesheetList != null && ItemsSource.TimesheetList.Count > 0 && ItemsSource.TimeSheetPosition == index)
                {
                    Children.Add(GetTimeSheetView(ItemsSource.TimesheetList));
                }
                else if (ItemsSource.Approvers != null && ItemsSource.Approvers.Count > 0 && ItemsSource.ApproverPosition == index)
                {
                    // The field count only sets the card's top margin, which is 0 when there are
                    // no fields.
                    Children.Add(GetApprovalView(ItemsSource.Fields.Count));

                    // The cancellation card only appears after an approval card, with a divider
                    // between them.
                    if (ItemsSource.CancelApprovers != null && ItemsSource.CancelApprovers.Count > 0)
                    {
                        Children.Add(GetDividerView());
                        Children.Add(GetApprovalView(ItemsSource.Fields.Count, true));
                    }
                }
                else
                {
                    var fieldsDetails = ItemsSource.Fields[fieldItemCount];
                    Children.Add(GetItemCellView(fieldsDetails));
                    fieldItemCount++;
                }
            }
        }

        /// <summary>
        /// One row with a 35-unit icon column and a text column holding the uppercase field name
        /// above its value. Null or empty values show "--".
        /// </summary>
        View GetItemCellView(ApprovalDetailsFieldItem item)
        {
            var grid = new Grid()
            {
                Margin = new Thickness(20, 20, 20, 0),
                ColumnDefinitions = new ColumnDefinitionCollection
                    {
                       new ColumnDefinition { Width = 35 },
                       new ColumnDefinition { Width = GridLength.Star }
                    }
            };

            var image = new Image
            {
                Source = item.Image
            };

            grid.Children.Add(image, 0, 0);

            var stackLayout = new StackLayout
            {
                Margin = new Thickness(20, 0, 0, 0)
            };

            stackLayout.Children.Add(new Label
            {
                FontSize = 12,
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.Gray,
                Text = item.Field,
                FontFamily = "AppFontMedium"
            });

            stackLayout.Children.Add(new Label
            {
                FontSize = 14,
                TextColor = Color.Black,
                Text = (item.Value == "" || item.Value == null) ? "--" : item.Value,
                FontFamily = "AppFontMedium"
            });

            grid.Children.Add(stackLayout, 1, 0);

            return grid;
        }

        View GetApprovalView(int fieldCount, bool isForCancelation = false)
        {
            // Only one of the two approver lists is used, chosen by the flag. Every approver gets
            // its own equal-width column, added in the loop below.
            int noOfColumns = isForCancelation ? ItemsSource.CancelApprovers.Count : ItemsSource.Approvers.Count;
            var approversList = isForCancelation ? ItemsSource.CancelApprovers : ItemsSource.Approvers;

            var parentGrid = new Grid()
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(0, (fieldCount > 0 ? (isForCancelation ? 10 : 20) : 0), 0, 0),
                Padding = new Thickness(20),
                BackgroundColor = BgColor,
                RowDefinitions =
                {
                    new RowDefinition { Height = 29},
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = GridLength.Auto}
                }
            };

            var titleLayout = new FlexLayout()
            {
                JustifyContent = FlexJustify.SpaceBetween
            };

            var titleLabel = new Label
            {
                FontSize = 11,
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.Gray,
                Text = isForCancelation ? "Cancellation Process" : "Approval Process",
                FontFamily = "AppFont"
            };

            titleLayout.Children.Add(titleLabel);

            var viewDetailsLabel = new Label
            {
                FontSize = 13,
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.FromHex("#3695D3"),
                Text = "View Details >",
                FontAttributes = FontAttributes.Bold,
                FontFamily = "AppFont",
                HorizontalOptions = LayoutOptions.End
            };

            titleLayout.Children.Add(viewDetailsLabel);
            // The title and the separator span every approver column, so the column span equals
            // the approver count.
            Grid.SetColumn(titleLayout, 0);
            Grid.SetRow(titleLayout, 0);
            Grid.SetColumnSpan(titleLayout, noOfColumns);

            parentGrid.Children.Add(titleLayout);

            var boxViewTop = new BoxView
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-20, 0, -20, 0),
                BackgroundColor = (BgColor == Color.White || BgColor == Xamarin.Forms.Color.Transparent) ? Color.FromHex("#f5f5f5") : Color.White
            };

            Grid.SetColumn(boxViewTop, 0);
            Grid.SetRow(boxViewTop, 1);
            Grid.SetColumnSpan(boxViewTop, noOfColumns);

            parentGrid.Children.Add(boxViewTop);

            // Records whether the approver before this one has finished. It drives the colour of
            // the line coming into the current dot.
            bool isPrev = false;

            for (int index = 0; index < noOfColumns; index++)
            {
                // Each approver fills rows 2 to 5 of its column: status, level, name, then the
                // progress line. rowIndex is incremented in place as each view is added.
                var rowIndex = 2;

                var approver = approversList[index];

                parentGrid.ColumnDefinitions.Add(new ColumnDefinition());

                StackLayout stackLayout = new StackLayout();

                parentGrid.Children.Add(new Label
                {
                    FontSize = 10,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    Text = approver.Status,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "AppFont",
                    Margin = new Thickness(0, 15, 0, 0)
                }, index, rowIndex);

                parentGrid.Children.Add(new Label
                {
                    FontSize = 10,
                    TextColor = Color.Gray,
                    Text = $"Level {approver.Level}",
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "AppFont",
                }, index, rowIndex += 1);

                parentGrid.Children.Add(new Label
                {
                    FontSize = 10,
                    TextColor = Color.Gray,
                    Text = approver.Name,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "AppFont",
                }, index, rowIndex += 1);

                // An approver counts as done when its status is "approved" or "rejected", compared
                // in lower case. Any other status draws gray.
                bool isCurrentSelected = approver.Status.ToLower().Equals("approved") || approver.Status.ToLower().Equals("rejected");
                bool isSingleApprover = noOfColumns == 1;

                // A three-column timeline (star, auto, star) with the dot in the middle, so a line
                // across the side columns joins neighbouring dots.
                var parentGridView = new Grid();

                parentGridView.ColumnDefinitions.Add(new ColumnDefinition());
                parentGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                parentGridView.ColumnDefinitions.Add(new ColumnDefinition());

                int columnSpan = 3;

                var boxView = new BoxView
                {
                    BackgroundColor =
                    isSingleApprover ? Xamarin.Forms.Color.Transparent :
                    (isCurrentSelected || isPrev) ? Color.FromHex("38CAE9")
                    : Color.LightGray,
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.Center
                };

                var column = 0;

                // The first approver's line starts at its dot and runs right (columns 1 to 2). The
                // last approver's line runs from the left edge to its dot (columns 0 to 1). Middle
                // approvers span all three columns. With one approver the second check wins, but
                // that line is transparent anyway.
                if (index == 0)
                {
                    column = 1;
                    columnSpan = 2;
                }

                if (index == (noOfColumns - 1))
                {
                    column = 0;
                    columnSpan = 2;
                }
                Grid.SetColumn(boxView, column);
                Grid.SetRow(boxView, 0);
                Grid.SetColumnSpan(boxView, columnSpan);

                parentGridView.Children.Add(boxView);

                // Only for middle approvers: when the previous one is done and this one is not, a
                // gray line covers the right half. The line is then blue coming in and gray going
                // out. Example: Approved, Pending, Pending gives a blue right half and blue dot,
                // then blue left with gray right and a gray dot, then all gray.
                if (!isCurrentSelected && isPrev && columnSpan == 3)
                {
                    var boxView1 = new BoxView
                    {
                        BackgroundColor =  Color.LightGray ,
                        HeightRequest = 1,
                        VerticalOptions = LayoutOptions.Center
                    };

                    Grid.SetRow(boxView1, 0);
                    Grid.SetColumn(boxView1, 1);
                    Grid.SetColumnSpan(boxView1, 2);

                    parentGridView.Children.Add(boxView1);
                }

                var ellipse = new Ellipse
                {
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Fill = new SolidColorBrush((isCurrentSelected) ? Color.FromHex("38CAE9") : Color.LightGray),
                    Stroke = new SolidColorBrush((isCurrentSelected) ? Color.FromHex("38CAE9") : Color.LightGray)
                };

                Grid.SetColumn(ellipse, 1);
                Grid.SetRow(ellipse, 0);

                parentGridView.Children.Add(ellipse);

                stackLayout.Children.Add(parentGridView);

                Grid.SetColumn(stackLayout, index);
                Grid.SetRow(stackLayout, rowIndex += 1);

                parentGrid.Children.Add(stackLayout);

                // Set after this column is drawn, so the next approver sees this one's state.
                isPrev = isCurrentSelected;

            }

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The handler captures the flag from this call, so each card reports its own list
            // type. The gesture sits on the whole card, not just the "View Details" label.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                ShowApprovalDetails(isForCancelation);
            };

            parentGrid.GestureRecognizers.Add(tapGestureRecognizer);

            return parentGrid;
        }

        View GetDividerView()
        {
            // On a white or transparent background this is a 20-unit light gray band. On any other
            // background it is a 2-unit white line, matching the colours of the card separator.
            BoxView boxView = new BoxView
            {
                HeightRequest = (BgColor == Color.White || BgColor == Xamarin.Forms.Color.Transparent) ? 20 : 2,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(-20, 0, -20, 0),
                BackgroundColor = (BgColor == Color.White || BgColor == Xamarin.Forms.Color.Transparent) ? Color.FromHex("#f5f5f5") : Color.White
            };

            return boxView;
        }

        private View GetTimeSheetView(List<ProjectTimesheetDetailsFieldItem> data)
        {
            // Three columns: Time and Project size to their content, and Remarks takes the
            // remaining width. Row 0 is the header, and each entry adds one row below it.
            var grid = new Grid
            {
                ColumnSpacing = 20,
                RowSpacing = 10,
                Margin = new Thickness (0, 20,0,0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto},
                    new ColumnDefinition { Width = GridLength.Auto},
                    new ColumnDefinition { Width = GridLength.Star}
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto}
                }
            };

            var backgroundRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F5F5F5")
            };

            var timeLabel = new Label
            {
                FontSize = 11,
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.Gray,
                Text = "Time",
                Margin = new Thickness(20, 10,0,10),
                FontFamily = "AppFont",
            };

            var projectLabel = new Label
            {
                FontSize = 11,
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.Gray,
                Text = "Project",
                FontFamily = "AppFont",
                Margin = new Thickness(0, 10)
            };

            var remarksLabel = new Label
            {
                FontSize = 11,
                TextTransform = TextTransform.Uppercase,
                TextColor = Color.Gray,
                Text = "Remarks",
                FontFamily = "AppFont",
                Margin = new Thickness(0, 10,20,10)
            };

            // The gray background is added before the header labels so it draws behind them across
            // all three columns.
            Grid.SetColumn(backgroundRow, 0);
            Grid.SetRow(backgroundRow, 0);
            Grid.SetColumnSpan(backgroundRow, 3);
            grid.Children.Add(backgroundRow);
            grid.Children.Add(timeLabel, 0, 0);
            grid.Children.Add(projectLabel, 1, 0);
            grid.Children.Add(remarksLabel, 2, 0);

            if (data.Count > 0)
            {
                // Data rows start at 1 because row 0 holds the header.
                int rowCount = 1;

                foreach (ProjectTimesheetDetailsFieldItem item in data)
                {
                    // A row definition is added for each entry, so rowCount always points at a
                    // defined row.
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    
                    var parentStackLayout = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };

                    Grid.SetColumn(parentStackLayout, 0);
                    Grid.SetRow(parentStackLayout, rowCount);
                    Grid.SetColumnSpan(parentStackLayout, 3);
                    grid.Children.Add(parentStackLayout);

                    var timeLabelValue = new Label
                    {
                        Text = $"{(string.IsNullOrEmpty(item.FromTime) ? "" : item.FromTime)}{(string.IsNullOrEmpty(item.ToTime) ? "" : $" -{Environment.NewLine}{item.ToTime}")}",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        FontFamily = "AppFont",
                        Padding = new Thickness(20,0,0,0),
                        MaxLines = 4,
                        FontSize = 14,
                    };

                    var projectLabelValue = new Label
                    {
                        Text = string.IsNullOrEmpty(item.ProjectName) ? "--" : item.ProjectName,
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        FontFamily = "AppFont",
                        FontSize = 14,
                    };

                    var remarkVariableLabelValue = new Label
                    {
                        Text = item.Remarks != "" ? item.Remarks : "--",
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Start,
                        VerticalTextAlignment = TextAlignment.Start,
                        FontFamily = "AppFont",
                        LineBreakMode = LineBreakMode.TailTruncation,
                        MaxLines = 100,
                        FontSize = 14
                    };

                    grid.Children.Add(timeLabelValue, 0, rowCount);
                    grid.Children.Add(projectLabelValue, 1, rowCount);
                    grid.Children.Add(remarkVariableLabelValue, 2, rowCount);

                    rowCount++;
                }
            }

            return grid;
        }
    }
}
