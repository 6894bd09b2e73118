/*
 * Builds the delivery order details page in code: a header, a collapsible details grid, a bound
 * item list with an empty view, approval progress, a comments entry, and bottom action bars that
 * share the grid's second row. Every control binds by path name to the page's binding context, and
 * visibility flags pick which parts show.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Converters;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Controls;
using DaltaLio.Controls.Buttons;
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.CustomRenderer;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    public partial class DeliveryOrderDetailsPage : BaseViewPage<DeliveryOrderDetailsViewModel>
    {
        private SalesHeaderView HeaderView;
        private Grid SODetails;
        private ApprovalLayoutGenerator ApprovalContainer;
        private NavigationMenu MenuItems;

        private void InitializeComponent()
        {
            HeaderView = new SalesHeaderView { StyleId = "HeaderView" };
            SODetails = new Grid { StyleId = "SODetails" };
            ApprovalContainer = new ApprovalLayoutGenerator { StyleId = "ApprovalContainer" };
            MenuItems = new NavigationMenu { StyleId = "MenuItems" };

            SetValue(TitleProperty, "Delivery Order Details");

            var nullConverter = new NullConverter();
            var isNotNullOrEmptyConverter = new IsNotNullOrEmptyConverter();
            var invertedBoolConverter = new InvertedBoolConverter();
            Resources.Add("AmountWithCurrencyConverter", new AmountWithCurrencyConverter());
            Resources.Add("AmountConverter", new AmountConverter());
            Resources.Add("NullConverter", nullConverter);
            Resources.Add("IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter);
            Resources.Add("InvertedBoolConverter", invertedBoolConverter);

            var moreOptionsItem = new BindableToolbarItem
            {
                Text = "",
                IconImageSource = ImageSource.FromFile("ic_top_menu_2.png"),
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            moreOptionsItem.SetBinding(BindableToolbarItem.IsVisibleProperty, "IsToolbarAvailable");
            moreOptionsItem.SetBinding(MenuItem.CommandProperty, "ShowHideMoreOptions");
            ToolbarItems.Add(moreOptionsItem);

            var mainGrid = new Grid
            {
                BackgroundColor = GetResource<Color>("GrayBackground")
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 0);
            Grid.SetColumn(refreshView, 0);
            refreshView.SetBinding(RefreshView.CommandProperty, "LoadItemCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                BackgroundColor = GetResource<Color>("GrayBackground")
            };

            HeaderView.SetBinding(SalesHeaderView.BoxCountProperty, "SalesBoxCount");
            HeaderView.SetBinding(SalesHeaderView.HeaderTitleProperty, "DeliveryOrderModel.ReferenceNo");
            HeaderView.SetBinding(SalesHeaderView.HeaderDescriptionProperty, "DeliveryOrderModel.HeaderDescription");
            HeaderView.SetBinding(SalesHeaderView.FirstBoxItemProperty, "FirstBoxItem");
            HeaderView.SetBinding(SalesHeaderView.SecondBoxItemProperty, "SecondBoxItem");
            HeaderView.SetBinding(SalesHeaderView.ThirdBoxItemProperty, "ThirdBoxItem");
            HeaderView.SetBinding(SalesHeaderView.SalesStatusCodeProperty, "DeliveryOrderModel.StatusCode");
            HeaderView.SetBinding(SalesHeaderView.ShowStatusProperty, "ShowStatus");
            contentStack.Children.Add(HeaderView);

            // Details frame
            var detailsFrame = new Frame
            {
                Margin = new Thickness(15, 20, 15, 10),
                Style = GetResource<Style>("SalesDetailFrameStyle")
            };
            var detailsStack = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var addressStack = new StackLayout { Margin = new Thickness(0, 0, 0, 10) };
            var addressTitle = new Label
            {
                Text = "Address",
                Style = GetResource<Style>("SalesTitleStyle")
            };
            addressStack.Children.Add(addressTitle);
            var addressValue = new Label { Style = GetResource<Style>("SalesValueStyle") };
            addressValue.SetBinding(Label.TextProperty, new Binding("DeliveryOrderModel.Address", converter: nullConverter)
            {
                TargetNullValue = "--",
                FallbackValue = "--"
            });
            addressStack.Children.Add(addressValue);
            detailsStack.Children.Add(addressStack);

            SODetails.Margin = new Thickness(0, 0, 0, 10);
            SODetails.RowSpacing = 20;
            SODetails.ColumnSpacing = 20;
            SODetails.SetBinding(VisualElement.IsVisibleProperty, "IsDetailsShown");
            SODetails.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            SODetails.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < 7; i++)
            {
                SODetails.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            SODetails.Children.Add(CreateDetailItem(0, 0, "Contact Person", "DeliveryOrderModel.BpContact.ContactName"));

            var mobileItem = CreateDetailItem(0, 1, "Mobile No.", "DeliveryOrderModel.MobileNum");
            mobileItem.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("DeliveryOrderModel.MobileNum", converter: isNotNullOrEmptyConverter));
            SODetails.Children.Add(mobileItem);

            var telephone1Item = CreateDetailItem(1, 0, "Telephone 1", "DeliveryOrderModel.Telephone1");
            telephone1Item.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("DeliveryOrderModel.Telephone1", converter: isNotNullOrEmptyConverter));
            SODetails.Children.Add(telephone1Item);

            var telephone2Item = CreateDetailItem(1, 1, "Telephone 2", "DeliveryOrderModel.Telephone2");
            telephone2Item.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("DeliveryOrderModel.Telephone2", converter: isNotNullOrEmptyConverter));
            SODetails.Children.Add(telephone2Item);

            var emailItem = CreateDetailItem(2, 0, "Email", "DeliveryOrderModel.Email");
            Grid.SetColumnSpan(emailItem, 2);
            emailItem.SetValue(SalesDetailsItemView.IsEmailProperty, true);
            SODetails.Children.Add(emailItem);

            SODetails.Children.Add(CreateDetailItem(3, 0, "Posting Date", "DeliveryOrderModel.PostingDate", "{0:MMM d, yyyy}"));
            SODetails.Children.Add(CreateDetailItem(3, 1, "Delivery Date", "DeliveryOrderModel.DocDueDate", "{0:MMM d, yyyy}"));
            SODetails.Children.Add(CreateDetailItem(4, 0, "BP Ref No.", "DeliveryOrderModel.NumAtCard"));
            SODetails.Children.Add(CreateDetailItem(4, 1, "Doc. Currency", "DeliveryOrderModel.Currency"));
            SODetails.Children.Add(CreateDetailItem(5, 0, "Sales Employee", "DeliveryOrderModel.RequesterDetails.Name"));

            var referenceItem = CreateDetailItem(5, 1, "Ref. No.", "DeliveryOrderModel.ReferenceNo");
            referenceItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowStatus", converter: invertedBoolConverter));
            SODetails.Children.Add(referenceItem);

            var remarksItem = CreateDetailItem(6, 0, "Remarks", "DeliveryOrderModel.Comments");
            Grid.SetColumnSpan(remarksItem, 2);
            SODetails.Children.Add(remarksItem);

            detailsStack.Children.Add(SODetails);

            var detailsSeparator = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = GetResource<Color>("ListSeparatorColor")
            };
            detailsStack.Children.Add(detailsSeparator);

            var expandLayout = new FlexLayout
            {
                JustifyContent = FlexJustify.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50,
                Margin = new Thickness(0, 0, 0, -20)
            };
            Grid.SetRow(expandLayout, 2);
            var expandLayoutTap = new TapGestureRecognizer();
            expandLayoutTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            expandLayout.GestureRecognizers.Add(expandLayoutTap);

            var expandLabel = new Label
            {
                Text = "Expand",
                TextColor = GetResource<Color>("PositiveButtonColor"),
                FontSize = 15,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 15),
                TextTransform = TextTransform.Uppercase
            };
            var expandLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = "True"
            };
            expandLabelTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Collapse" });
            expandLabel.Triggers.Add(expandLabelTrigger);
            var expandLabelTap = new TapGestureRecognizer();
            expandLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            expandLabel.GestureRecognizers.Add(expandLabelTap);
            expandLayout.Children.Add(expandLabel);

            var expandImage = new Image
            {
                Source = ImageSource.FromFile("ic_arrow_expand2.png"),
                BackgroundColor = Color.White,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0, 15)
            };
            var expandImageTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = "True"
            };
            expandImageTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_arrow_collapse2.png") });
            expandImage.Triggers.Add(expandImageTrigger);
            expandLayout.Children.Add(expandImage);

            detailsStack.Children.Add(expandLayout);
            detailsFrame.Content = detailsStack;
            contentStack.Children.Add(detailsFrame);

            // Items frame
            var itemsFrame = new Frame { Style = GetResource<Style>("SalesDetailFrameStyle") };
            var itemsContainer = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var itemsTitle = new Label
            {
                Text = "Items",
                Style = GetResource<Style>("SalesTitleStyle")
            };
            itemsContainer.Children.Add(itemsTitle);

            var itemsSeparator = new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = GetResource<Color>("GrayBackground")
            };
            itemsContainer.Children.Add(itemsSeparator);

            var docItemsLayout = new StackLayout();
            docItemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "DeliveryOrderModel.DocItems");
            BindableLayout.SetItemTemplate(docItemsLayout, CreateItemTemplate());

            var emptyItemsView = new StackLayout
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var emptyItemsLabel = new Label
            {
                Margin = new Thickness(0, 20),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Style = GetResource<Style>("SalesTitleStyle"),
                Text = "Opps! No records found",
                TextColor = GetResource<Color>("TextPrimary")
            };
            emptyItemsView.Children.Add(emptyItemsLabel);
            BindableLayout.SetEmptyView(docItemsLayout, emptyItemsView);

            itemsContainer.Children.Add(docItemsLayout);
            itemsFrame.Content = itemsContainer;
            contentStack.Children.Add(itemsFrame);

            // Approval progress frame
            var approvalFrame = new Frame
            {
                Style = GetResource<Style>("SalesDetailFrameStyle"),
                Padding = new Thickness(0)
            };
            approvalFrame.SetBinding(VisualElement.IsVisibleProperty, "IsApprovalProgressShown");
            ApprovalContainer.SetBinding(ApprovalLayoutGenerator.ItemsSourceProperty, "ApprovalDetailsModel");
            ApprovalContainer.SetValue(ApprovalLayoutGenerator.BgColorProperty, Color.Transparent);
            ApprovalContainer.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            ApprovalContainer.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            approvalFrame.Content = ApprovalContainer;
            contentStack.Children.Add(approvalFrame);

            // Superior comments frame
            var commentsFrame = new Frame
            {
                Style = GetResource<Style>("SalesDetailFrameStyle"),
                Padding = new Thickness(0)
            };
            commentsFrame.SetBinding(VisualElement.IsVisibleProperty, "IsForApproval");
            var commentsItem = new SalesCreateItemView { Margin = new Thickness(20) };
            commentsItem.SetValue(SalesCreateItemView.ItemTitleProperty, "Superior Comment(s)");
            commentsItem.SetValue(SalesCreateItemView.IsEntryProperty, true);
            commentsItem.SetBinding(SalesCreateItemView.EntryValueProperty, "Remarks");
            commentsFrame.Content = commentsItem;
            contentStack.Children.Add(commentsFrame);

            scrollView.Content = contentStack;
            refreshView.Content = scrollView;
            mainGrid.Children.Add(refreshView);

            var approvalButtons = new ApprovalCTAButtonsView();
            Grid.SetRow(approvalButtons, 1);
            approvalButtons.SetBinding(VisualElement.IsVisibleProperty, "IsForApproval");
            approvalButtons.SetBinding(ApprovalCTAButtonsView.RejectCommandProperty, "RejectApplicationCommand");
            approvalButtons.SetBinding(ApprovalCTAButtonsView.ApproveCommandProperty, "ApproveApplicationCommand");
            mainGrid.Children.Add(approvalButtons);

            var submitButtons = new CTAButtonsView();
            Grid.SetRow(submitButtons, 1);
            submitButtons.SetBinding(VisualElement.IsVisibleProperty, "IsForSubmission");
            submitButtons.SetValue(CTAButtonsView.IsSingleBtnProperty, true);
            submitButtons.SetValue(CTAButtonsView.PrimaryBtnTitleProperty, "Submit");
            submitButtons.SetBinding(CTAButtonsView.PrimaryBtnCommandProperty, "SubmitApplicationCommand");
            mainGrid.Children.Add(submitButtons);

            MenuItems.SetBinding(NavigationMenu.MenuItemsProperty, "MoreOptionMenus");
            MenuItems.SetBinding(VisualElement.IsVisibleProperty, "IsMoreOptionsShown");
            MenuItems.SetBinding(NavigationMenu.MenuWidthProperty, "MenuWidth");
            mainGrid.Children.Add(MenuItems);

            Content = mainGrid;
        }

        /// <summary>
        /// Sets the cell's grid row and column; a null stringFormat shows the bound value
        /// unformatted.
        /// </summary>
        private SalesDetailsItemView CreateDetailItem(int row, int column, string title, string valuePath, string stringFormat = null)
        {
            var item = new SalesDetailsItemView();
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
            item.SetValue(SalesDetailsItemView.DetailTitleProperty, title);
            item.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding(valuePath, stringFormat: stringFormat));
            return item;
        }

        /// <summary>
        /// Page resources take precedence over application resources; a missing key yields
        /// default(T).
        /// </summary>
        private T GetResource<T>(string key)
        {
            object value;
            if (Resources.TryGetValue(key, out value))
            {
                // The cast throws if the stored value is not a T.
                return (T)value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
