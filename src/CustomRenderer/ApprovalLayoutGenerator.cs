/*
 * Builds a vertical list of views from an ApprovalDetailsModel: one row per field, plus an
 * approval-progress block (and, when cancellation approvers exist, a cancellation block under it)
 * placed at the model's ApproverPosition. GenerateComponents rebuilds every child from scratch
 * whenever the binding context or ItemsSource changes, so children are never patched in place.
 * Each progress block is a grid with one column per approver, showing status, level, name and a
 * dot on a connecting line coloured by progress. Tapping a block reports through the
 * ShowApprovalDetails callback which of the two blocks was tapped.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Models.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DaltaLio.CustomRenderer
{
    public class ApprovalLayoutGenerator : StackLayout
    {
        /// <summary>
        /// Called on a tap of a progress block with true for the cancellation block and false for
        /// the approval block; it is invoked directly, so it needs to be assigned before the user
        /// can tap.
        /// </summary>
        public Action<bool> ShowApprovalDetails;
        /// <summary>
        /// Setting this property triggers a full rebuild through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(ApprovalDetailsModel),
            declaringType: typeof(ApprovalLayoutGenerator),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Background of the progress blocks, AliceBlue by default; it also picks divider colours,
        /// with white or transparent giving light grey dividers. Changing it alone does not
        /// rebuild, so a new colour shows on the next rebuild.
        /// </summary>
        public static readonly BindableProperty BgColorProperty = BindableProperty.Create(
            propertyName: "BgColor",
            returnType: typeof(Color),
            declaringType: typeof(ApprovalLayoutGenerator),
            defaultValue: Color.AliceBlue,
            defaultBindingMode: BindingMode.OneWay);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            GenerateComponents();
        }
        protected override void OnPropertyChanged(string propertyName)
        {
            // The rebuild runs before the base call, so the new children already exist when
            // PropertyChanged listeners are notified.
            if (propertyName == ApprovalLayoutGenerator.ItemsSourceProperty.PropertyName)
            {
                GenerateComponents();
            }
            base.OnPropertyChanged(propertyName);
        }

        public ApprovalDetailsModel ItemsSource
        {
            get { return (ApprovalDetailsModel)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public Color BgColor
        {
            get { return (Color)GetValue(BgColorProperty); }
            set { SetValue(BgColorProperty, value); }
        }

        public void GenerateComponents()
        {
            // Old children are dropped first, so a null ItemsSource leaves the layout empty.
            this.Children.Clear();
            if (ItemsSource == null)
                return;

            // fieldIndex advances only when a field is placed, so the approval slot consumes no
            // field. Example: ApproverPosition 1, fields A, B, C and four slots give A, approval
            // block, B, C.
            int fieldIndex = 0;
            for (int i = 0; i < ItemsSource.ItemCount(); i++)
            {
                // The approval slot is used only when at least one approver exists; the
                // cancellation block, with a divider above it, follows only when cancellation
                // approvers exist as well.
                if (ItemsSource.Approvers != null && ItemsSource.Approvers.Count > 0 && ItemsSource.ApproverPosition == i)
                {
                    this.Children.Add(GetApprovalView(ItemsSource.Fields.Count));
                    if (ItemsSource.CancelApprovers != null && ItemsSource.CancelApprovers.Count > 0)
                    {
                        this.Children.Add(GetDividerView());
                        this.Children.Add(GetApprovalView(ItemsSource.Fields.Count, true));
                    }
                }
                else
                {
                    ApprovalDetailsFieldItem item = ItemsSource.Fields[fieldIndex];
                    this.Children.Add(GetItemCellView(item));
                    fieldIndex += 1;
                }
            }
        }
        private View GetItemCellView(ApprovalDetailsFieldItem item)
        {
            // A field with its own CustomView is used as is; otherwise a row is built with a
            // 35-unit icon column and a star column holding the uppercase field name above its
            // value.
            if (item.CustomView == null)
            {
                Grid parent_grid = new Grid { Margin = new Thickness(20, 20, 20, 0) };
                parent_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
                parent_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                parent_grid.Children.Add(new Xamarin.Forms.Image { Source = item.Image }, 0, 0);

                StackLayout child_stack = new StackLayout() { Margin = new Thickness(20, 0, 0, 0) };
                child_stack.Children.Add(new Label { FontSize = 12, TextTransform = TextTransform.Uppercase, TextColor = Color.Gray, Text = item.Field, FontFamily = "AppFontMedium" });
                // A null or empty value is shown as "--".
                child_stack.Children.Add(new Label { FontSize = 14, TextColor = Color.Black, Text = (item.Value == "" || item.Value == null) ? "--" : item.Value, FontFamily = "AppFontMedium" });
                parent_grid.Children.Add(child_stack, 1, 0);

                return parent_grid;
            }
            else
                return item.CustomView;
        }
        private View GetApprovalView(int fieldCount, bool isForCancelation = false)
        {
            // Top margin is 0 when there are no fields, else 20, or 10 for the cancellation block
            // that already sits under a divider. Rows hold the header, the divider, then status,
            // level and name, with the dot line placed below them.
            Grid parent_grid = new Grid { Margin = new Thickness(0, (fieldCount > 0) ? ((isForCancelation) ? 10 : 20) : 0, 0, 0), ColumnSpacing = 0, Padding = new Thickness(20), BackgroundColor = this.BgColor };
            parent_grid.RowDefinitions.Add(new RowDefinition { Height = 29 });
            parent_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            parent_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            parent_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            parent_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            FlexLayout flex = new FlexLayout()
            {
                JustifyContent = FlexJustify.SpaceBetween
            };
            flex.Children.Add(new Label { FontSize = 11, TextColor = Color.Gray, TextTransform = TextTransform.Uppercase, Text = (isForCancelation) ? "Cancellation Process" : "Approval Process", FontFamily = "AppFont" });
            flex.Children.Add(new Label { FontSize = 13, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#3695D3"), TextTransform = TextTransform.Uppercase, Text = "View Details >", FontFamily = "AppFont", HorizontalOptions = LayoutOptions.End });
            
            // Columns are added one per approver in the loop below, so the header and divider span
            // approvalCount columns.
            int approvalCount = (isForCancelation) ? ItemsSource.CancelApprovers.Count : ItemsSource.Approvers.Count;
            List<ApproverDetailsItem> approvers = (isForCancelation) ? ItemsSource.CancelApprovers : ItemsSource.Approvers;
            Grid.SetColumn(flex, 0);
            Grid.SetRow(flex, 0);
            Grid.SetColumnSpan(flex, approvalCount);
            parent_grid.Children.Add(flex);

            // Negative side margins cancel the grid's 20-unit padding so the divider reaches both
            // edges.
            BoxView divider = new BoxView()
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 2,
                Margin = new Thickness(-20,0,-20,0),
                BackgroundColor = (BgColor == Color.White || BgColor == Color.Transparent)?Color.FromHex("#f5f5f5"):Color.White
            };
            Grid.SetColumn(divider, 0);
            Grid.SetRow(divider, 1);
            Grid.SetColumnSpan(divider, approvalCount);
            parent_grid.Children.Add(divider);

            // Carries whether the previous approver finished (approved or rejected), so the
            // connector leaving a finished step stays coloured.
            bool nonError = false;
            for (int i=0; i < approvalCount; i++)
            {
                // Starts at 1 so the pre-increments put status, level and name in rows 2, 3 and 4
                // and the dot stack in row 5.
                int row = 1;
                ApproverDetailsItem item = approvers[i];
                parent_grid.ColumnDefinitions.Add(new ColumnDefinition());
                StackLayout stack = new StackLayout();
                parent_grid.Children.Add(new Label { FontSize = 10, FontAttributes = FontAttributes.Bold, TextColor = Color.Black, Text = item.Status, HorizontalOptions = LayoutOptions.Center, FontFamily = "AppFont", Margin = new Thickness(0,15,0,0) }, i, ++row);
                parent_grid.Children.Add(new Label { FontSize = 10, TextColor = Color.Gray, Text = "Level "+item.Level, HorizontalOptions = LayoutOptions.Center, FontFamily = "AppFont" }, i, ++row);
                parent_grid.Children.Add(new Label { FontSize = 10, TextColor = Color.Gray, Text = item.Name, HorizontalOptions = LayoutOptions.Center, FontFamily = "AppFont" }, i, ++row);

                // Rejected also counts as finished, so it gets the filled blue dot.
                bool approved = item.Status.ToLower().Equals("approved")
                    || item.Status.ToLower().Equals("rejected");

                bool singleRow = approvalCount == 1;
                Grid approvalLevelDot = new Grid();

                approvalLevelDot.ColumnDefinitions.Add(new ColumnDefinition());
                approvalLevelDot.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                approvalLevelDot.ColumnDefinitions.Add(new ColumnDefinition());

                // The dot sits in the middle column of a three-column grid; the line spans all
                // three columns for a middle approver, runs from the dot rightwards for the first
                // (start 1, span 2) and from the left edge to the dot for the last (start 0, span
                // 2). With one approver both cases match, the last wins, and the line is
                // transparent anyway.
                int startCoin = 0;
                int columnSpan = 3;
                if (i == 0)
                {
                    startCoin = 1;
                    columnSpan = 2;
                }
                if (i == approvalCount - 1)
                {
                    startCoin = 0;
                    columnSpan = 2;
                }

                // Blue when this step or the previous one finished, else light grey.
                BoxView line = new BoxView {
                    BackgroundColor = singleRow?Color.Transparent:(approved||nonError)? Color.FromHex("38CAE9"):Color.LightGray, HeightRequest = 1, VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(line, startCoin);
                Grid.SetRow(line, 0);
                Grid.SetColumnSpan(line, columnSpan);
                approvalLevelDot.Children.Add(line);


                // For a pending middle step after a finished one, a grey line over the right half
                // leaves only the incoming half blue. Example: Approved, Pending, Pending gives
                // blue out of dot 1, blue into dot 2 and grey out of it, then grey into dot 3.
                if(!approved && nonError && columnSpan == 3)
                {
                    BoxView pendingLine = new BoxView
                    {
                        BackgroundColor = Color.LightGray,
                        HeightRequest = 1,
                        VerticalOptions = LayoutOptions.Center
                    };
                    Grid.SetRow(pendingLine, 0);
                    Grid.SetColumn(pendingLine, 1);
                    Grid.SetColumnSpan(pendingLine, 2);
                    approvalLevelDot.Children.Add(pendingLine);
                }
                // The dot is added after the lines so it draws over them.
                approvalLevelDot.Children.Add(
                    new Ellipse { WidthRequest = 10, HeightRequest = 10, Fill = new SolidColorBrush((approved) ? Color.FromHex("38CAE9") : Color.LightGray), Stroke = new SolidColorBrush((approved) ? Color.FromHex("38CAE9") : Color.LightGray) }, 1, 0
                );
                stack.Children.Add(approvalLevelDot);

                Grid.SetColumn(stack, i);
                Grid.SetRow(stack, ++row);
                parent_grid.Children.Add(stack);

                nonError = approved;
            }

            // The tap is attached to the whole block, not only to the "View Details >" label.
            TapGestureRecognizer acept = new TapGestureRecognizer();
            acept.Tapped += (s, e) => {
                ShowApprovalDetails(isForCancelation);
            };
            parent_grid.GestureRecognizers.Add(acept);
            return parent_grid;
        }
        private View GetDividerView()
        {
            // On a white or transparent background the divider is a 20-unit light grey band;
            // otherwise it is a 2-unit white line.
            return new BoxView()
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = (BgColor == Color.White || BgColor == Color.Transparent)? 20 : 2,
                Margin = new Thickness(-20, 0, -20, 0),
                BackgroundColor = (BgColor == Color.White || BgColor == Color.Transparent)?Color.FromHex("#f5f5f5"):Color.White
            };
        }
    }
}
