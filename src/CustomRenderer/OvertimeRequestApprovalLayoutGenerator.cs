/*
 * Builds a vertical stack of views from an ApprovalDetailsModel: one cell per overtime field, one
 * per ordinary field, and approval-progress blocks inserted at ApproverPosition. Assigning
 * ItemsSource or changing the binding context calls GenerateComponents, which clears all children
 * and rebuilds them from FieldsOvertime and then Fields. Each approval block shows one column per
 * approver with status, level, name and a dot-and-line timeline. Tapping a block reports through
 * ShowApprovalDetails which block was tapped.
 */
using System;
using System.Linq;
using DaltaLio.Models.Common;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DaltaLio.CustomRenderer
{
    public class OvertimeRequestApprovalLayoutGenerator : StackLayout
    {
        /// <summary>
        /// Bindable model with a null default and a one-way binding, so the control never writes
        /// back to the source.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(ApprovalDetailsModel), typeof(OvertimeRequestApprovalLayoutGenerator), null, BindingMode.OneWay);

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

        /// <summary>
        /// Run when an approval block is tapped, with true for the cancellation block and false
        /// otherwise. It is invoked without a null check, so it must be assigned before a user can
        /// tap.
        /// </summary>
        public Action<bool> ShowApprovalDetails;

        // forces the component to re-generate the children items after the binding context is set
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            GenerateComponents();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Rebuilds on every ItemsSource assignment, before the base call. The property already
            // holds the new value here, so GenerateComponents reads the new model.
            if (propertyName == ItemsSourceProperty.PropertyName)
            {
                GenerateComponents();
                
            }
            base.OnPropertyChanged(propertyName);
        }
        public void GenerateComponents()
        {
            // With Spacing 0, the cell margins alone set the gaps. Clearing first makes each call
            // replace the previous rows, and a null model leaves the layout empty.
            Spacing = 0;
            Children.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            #region Generate the children to the StackLayout

            // j indexes FieldsOvertime separately from the slot counter i, because the approval
            // slot uses up an i without using up a field.
            int j = 0;
            if (ItemsSource.FieldsOvertime.Count > 0)
            {
                // OvertimeFieldsItemCount sets the number of slots, and one of them may be the
                // approval block. Example: a count of 4 with ApproverPosition 2 gives
                // FieldsOvertime[0], FieldsOvertime[1], the approval block, then
                // FieldsOvertime[2].
                for (int i = 0; i < ItemsSource.OvertimeFieldsItemCount(); i++)
                {
                    // The cancellation block is only added inside this branch, so it always
                    // follows the approval block directly and never appears alone.
                    if (ItemsSource.Approvers != null && ItemsSource.Approvers.Count > 0 && ItemsSource.ApproverPosition == i)
                    {
                        Children.Add(GetApprovalView());

                        // for cancellation process
                        if (ItemsSource.CancelApprovers != null && ItemsSource.CancelApprovers.Count > 0)
                        {
                            Children.Add(GetApprovalView(true));
                        }
                    }
                    else
                    {
                        OvertimeApprovalDetailsFieldItem item = ItemsSource.FieldsOvertime[j];
                        Children.Add(GetOvertimeItemCellView(item));
                        j++;
                    }
                }
            }


            if (ItemsSource.Fields != null)
            {
                // j restarts at 0 so that this loop compares ApproverPosition against Fields
                // indices.
                j = 0;

                foreach (var item in ItemsSource.Fields)
                {
                    // when approvers are not null (approval progress is located in between certain fields)
                    if (ItemsSource.Approvers != null && ItemsSource.Approvers.Count > 0 && ItemsSource.ApproverPosition == j)
                    {
                        // Here the block is added before the field at ApproverPosition instead of
                        // replacing it. With ApproverPosition 1 the order is Fields[0], block,
                        // Fields[1]. A position of Fields.Count or more adds no block in this
                        // loop.
                        Children.Add(GetApprovalView());

                        // for cancellation process
                        if (ItemsSource.CancelApprovers != null && ItemsSource.CancelApprovers.Count > 0)
                        {
                            Children.Add(GetApprovalView(true));
                        }
                    }

                    Children.Add(GetItemCellView(item));
                    j++;
                }
            }
            #endregion

        }

        // item cell for overtime type
        View GetOvertimeItemCellView(OvertimeApprovalDetailsFieldItem item)
        {
            // A fixed 20-unit column holds item.Number and a star column holds the text. Row 0 is
            // the content and row 1 is the separator.
            Grid itemGrid = new Grid { Margin = new Thickness(20, 10, 20, 10) };

            itemGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = 20,
            });

            itemGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star,
            });

            itemGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            itemGrid.RowDefinitions.Add(new RowDefinition());

            itemGrid.Children.Add(new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray,
                Text = item.Number,
                FontFamily = "AppFontMedium",
                TextTransform = TextTransform.Uppercase
            }, 0, 0);


            // Field, Value and Value2 stack in column 1. A null or empty Value2 shows "--", while
            // Value is shown as it is.
            itemGrid.Children.Add(new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Children = {
                    new Label
                    {
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.Black,
                        Text = item.Field,
                        FontFamily = "AppFontMedium",
                        TextTransform = TextTransform.Uppercase
                    },
                    new Label
                    {
                        FontSize = 14,
                        TextColor = Color.Gray,
                        Text = item.Value,
                        FontFamily = "AppFontMedium"
                    },
                    new Label
                    {
                        FontSize = 14,
                        TextColor = Color.Gray,
                        Text = item.Value2 == "" || item.Value2 == null ? "--" : item.Value2,
                        FontFamily = "AppFont"
                    }
                }
            }, 1, 0);

            // Left 0, right 2, top 1, bottom 2: the divider spans both columns in row 1, under the
            // number and the text.
            itemGrid.Children.Add(new BoxView
            {
                BackgroundColor = Color.LightGray,
                HeightRequest = 1,
                Margin = new Thickness(0, 20, 0, 0),
                VerticalOptions = LayoutOptions.Center
            }, 0, 2, 1, 2);

            return itemGrid;
        }

        View GetItemCellView(ApprovalDetailsFieldItem item)
        {
            // A CustomView supplied by the model replaces the default cell entirely and is
            // returned as the same instance, so no Image or labels are built for it.
            if (item.CustomView == null)
            {
                // The default cell puts item.Image in a 35-unit column and the field name above
                // its value in a star column, with "--" in place of a null or empty Value.
                Grid itemGrid = new Grid { Margin = new Thickness(20, 20, 20, 0) };

                itemGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = 35,
                });

                itemGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Star,
                });

                itemGrid.Children.Add(new Image
                {
                    Source = item.Image,
                }, 0, 0);


                itemGrid.Children.Add(new StackLayout
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    Children = {
                        new Label
                        {
                            FontSize = 12,
                            TextColor = Color.Gray,
                            Text = item.Field,
                            FontFamily = "AppFontMedium",
                            TextTransform = TextTransform.Uppercase
                        },
                        new Label
                        {
                            FontSize = 14,
                            TextColor = Color.Black,
                            Text = item.Value == "" || item.Value == null ? "--" : item.Value,
                            FontFamily = "AppFontMedium",
                        }
                    }
                }, 1, 0);

                return itemGrid;
            }
            else
                return item.CustomView;
        }

        View GetApprovalView(bool isForCancelation = false)
        {
            // The cancellation block gets a top margin of 10 instead of 20. The 20-unit padding is
            // what the divider's negative margins undo.
            Grid mainGrid = new Grid { Margin = new Thickness(0, isForCancelation ? 10 : 20, 0, 0), ColumnSpacing = 0, Padding = new Thickness(20), BackgroundColor = Color.AliceBlue };

            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = 29,
            });

            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            mainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto,
            });

            var headerText = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                Children =
                {
                    // Left Label
                    new Label
                    {
                        FontSize = 11,
                        TextColor = Color.Gray,
                        TextTransform = TextTransform.Uppercase,
                        Text = isForCancelation ? "Cancellation Process" : "Approval Process",
                        FontFamily = "AppFont",
                    },

                    // Right Label
                    new Label
                    {
                        FontSize = 13,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.FromHex("#3695D3"),
                        TextTransform = TextTransform.Uppercase,
                        HorizontalOptions = LayoutOptions.End,
                        Text = "View Details >",
                        FontFamily = "AppFont",
                    },
                }
            };

            // The count and the list come from the same choice, so the header and divider spans
            // match the approver columns added below. GenerateComponents calls this only when that
            // list is non-empty.
            int totalAppovers = (isForCancelation ? ItemsSource.CancelApprovers.Count : ItemsSource.Approvers.Count);

            List<ApproverDetailsItem> archers =
                isForCancelation ? ItemsSource.CancelApprovers : ItemsSource.Approvers;

            mainGrid.Children.Add(headerText, 0, totalAppovers, 0, 1);

            // Create Line
            mainGrid.Children.Add(new BoxView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 2,
                Margin = new Thickness(-20, 0, -20, 0),
                BackgroundColor = Color.White
            }, 0, totalAppovers, 1, 2);

            bool prevStatus = false;
            for (int i = 0; i < totalAppovers; i++)
            {
                // row starts at 2 and is pre-incremented for each following child, so status,
                // level, name and timeline land in rows 2, 3, 4 and 5.
                int row = 2;
                ApproverDetailsItem item = archers[i];

                // Add column because number of approvers is dynamic
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition());

                var stackLayout = new StackLayout();
                mainGrid.Children.Add(new Label
                {
                    FontSize = 10,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    Text = item.Status,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "AppFont",
                    Margin = new Thickness(0, 15, 0, 0)
                }, i, row);

                mainGrid.Children.Add(new Label
                {
                    FontSize = 10,
                    TextColor = Color.Gray,
                    Text = "Level " + item.Level,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "AppFont"
                }, i, ++row);

                mainGrid.Children.Add(new Label
                {
                    FontSize = 10,
                    TextColor = Color.Gray,
                    Text = item.Name,
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "AppFont"
                }, i, ++row);

                // An approver is done when Status is approved or rejected in any letter case. A
                // done approver gets a colored dot, and a done approver or the one right after it
                // gets a colored line.
                bool currStatus = item.Status.ToLower().Equals("approved") || item.Status.ToLower().Equals("rejected");
                // With a single approver the connector is transparent, leaving only the dot.
                bool hideLine = totalAppovers == 1;

                // Star, auto and star columns with the dot in the middle, so a line can cover the
                // left half, the right half or both.
                var horizLineGrid = new Grid();
                horizLineGrid.ColumnDefinitions.Add(new ColumnDefinition());
                horizLineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                horizLineGrid.ColumnDefinitions.Add(new ColumnDefinition());

                int colNo = 0;
                int colNoWidth = 3;

                // The first approver's line runs from the dot to the right, and the last one's
                // runs from the left edge to the dot. Middle approvers span all three columns.
                // With one approver the last-approver case wins.
                if (i == 0)
                {
                    colNo = 1;
                    colNoWidth = 2;
                }

                if (i == totalAppovers - 1)
                {
                    colNo = 0;
                    colNoWidth = 2;
                }

                horizLineGrid.Children.Add(new BoxView
                {
                    BackgroundColor = hideLine ? Color.Transparent : ((currStatus || prevStatus) ? Color.FromHex("38CAE9") : Color.LightGray),
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                }, colNo, colNo + colNoWidth, 0, 1);

                // A middle approver that is not done but follows a done one gets a gray overlay
                // from the dot rightward, so only its incoming half stays colored. Example with
                // Approved, Pending, Pending: approver 0 has a colored right half, approver 1 a
                // colored left half, and approver 2 is gray.
                if (!currStatus && prevStatus && colNoWidth == 3)
                {
                    horizLineGrid.Children.Add(new BoxView
                    {
                        BackgroundColor = Color.LightGray,
                        HeightRequest = 1,
                        VerticalOptions = LayoutOptions.Center,
                    }, 1, colNoWidth, 0, 1);
                }

                // The dot is added after the lines so it draws on top of them in the middle
                // column.
                horizLineGrid.Children.Add(new Ellipse
                {
                    Fill = new SolidColorBrush((currStatus) ? Color.FromHex("38CAE9") : Color.LightGray),
                    Stroke = new SolidColorBrush((currStatus) ? Color.FromHex("38CAE9") : Color.LightGray),
                    WidthRequest = 10,
                    HeightRequest = 10,
                }, 1, 0);

                stackLayout.Children.Add(horizLineGrid);

                mainGrid.Children.Add(stackLayout, i, ++row);

                prevStatus = currStatus;
            }

            // The recognizer covers the whole block, not only the "View Details >" label. It
            // passes isForCancelation so the handler knows which approver list was tapped.
            TapGestureRecognizer tapper = new TapGestureRecognizer();
            tapper.Tapped += (s, e) =>
            {
                ShowApprovalDetails.Invoke(isForCancelation);
            };
            mainGrid.GestureRecognizers.Add(tapper);

            return mainGrid;
        }
    }
}
