/*
 * Builds the proforma invoice details page entirely in code and binds it to its view model: a
 * refreshable scroll area holds the header, the collapsible details, the items with price totals,
 * the approval progress and the superior comments, with the approve/reject or submit buttons in
 * the bottom row.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using static DaltaLio.Helpers.Extensions;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers.Enums;
using FFImageLoading.Forms;
using DaltaLio.Controls;
using DaltaLio.Controls.Buttons;
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers.Amount;
using DaltaLio.Models.Common;
using Xamarin.CommunityToolkit.Converters;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProformaInvoiceDetailsPage : BaseViewPage<ProformaInvoiceDetailsViewModel>
    {
        private SalesHeaderView HeaderView;
        /// <summary>
        /// Kept as a field so the Expand/Collapse label and arrow triggers can bind to its
        /// IsVisible.
        /// </summary>
        private Grid SODetails;
        private ApprovalLayoutGenerator ApprovalContainer;
        private NavigationMenu MenuItems;

        /// <summary>
        /// Yields null when the key is absent from the application resources.
        /// </summary>
        private static object AppResource(string key) => Application.Current.Resources.TryGetValue(key, out var value) ? value : null;

        public ProformaInvoiceDetailsPage(DetailApprovalRouteModel routeModel) : base(new ProformaInvoiceDetailsViewModel(routeModel))
        {
            // Must run before the event subscriptions below, because it assigns ApprovalContainer
            // and MenuItems.
            InitializeComponent();

            SetValue(TitleProperty, "Proforma Invoice Details");
            BindingContext = ViewModel;

            _routeModel = routeModel;
            ViewModel.SubmitActions += onItemAdded;
            ApprovalContainer.ShowApprovalDetails += OnRejected;
            MenuItems.MenuSelected += OnMenuItemTapped;
        }

        /// <summary>
        /// The menu is added last without a row, so it sits in row 0 and is drawn over the scroll
        /// content.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(TitleProperty, "Proforma Invoice Details");

            Resources.Add("AmountWithCurrencyConverter", new AmountWithCurrencyConverter());
            Resources.Add("AmountConverter", new AmountConverter());
            var nullConverter = new NullConverter();
            Resources.Add("NullConverter", nullConverter);
            var isNotNullOrEmptyConverter = new IsNotNullOrEmptyConverter();
            Resources.Add("IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter);

            var moreOptionsItem = new BindableToolbarItem
            {
                Text = "",
                IconImageSource = "ic_top_menu_2.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            moreOptionsItem.SetBinding(BindableToolbarItem.IsVisibleProperty, "IsToolbarAvailable");
            moreOptionsItem.SetBinding(MenuItem.CommandProperty, "ShowHideMoreOptions");
            ToolbarItems.Add(moreOptionsItem);

            var rootGrid = new Grid
            {
                BackgroundColor = (Color)AppResource("GrayBackground")
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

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

            var contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                BackgroundColor = (Color)AppResource("GrayBackground")
            };

            // Header
            HeaderView = new SalesHeaderView();
            HeaderView.SetBinding(SalesHeaderView.BoxCountProperty, "SalesBoxCount");
            HeaderView.SetBinding(SalesHeaderView.HeaderTitleProperty, "InvoiceModel.ReferenceNo");
            HeaderView.SetBinding(SalesHeaderView.HeaderDescriptionProperty, "InvoiceModel.BpDetails.CardName");
            HeaderView.SetBinding(SalesHeaderView.FirstBoxItemProperty, "FirstBoxItem");
            HeaderView.SetBinding(SalesHeaderView.SecondBoxItemProperty, "SecondBoxItem");
            HeaderView.SetBinding(SalesHeaderView.ThirdBoxItemProperty, "ThirdBoxItem");
            HeaderView.SetBinding(SalesHeaderView.SalesStatusCodeProperty, "InvoiceModel.StatusCode");
            HeaderView.SetBinding(SalesHeaderView.ShowStatusProperty, "ShowStatus");
            contentLayout.Children.Add(HeaderView);

            // Details
            var detailsFrame = new Frame
            {
                Margin = new Thickness(15, 20, 15, 10),
                Style = (Style)AppResource("SalesDetailFrameStyle")
            };
            var detailsLayout = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var addressLayout = new StackLayout { Margin = new Thickness(0, 0, 0, 10) };
            addressLayout.Children.Add(new Label
            {
                Text = "Address",
                Style = (Style)AppResource("SalesTitleStyle")
            });
            var addressValue = new Label
            {
                Style = (Style)AppResource("SalesValueStyle")
            };
            addressValue.SetBinding(Label.TextProperty, new Binding("InvoiceModel.Address", converter: nullConverter)
            {
                TargetNullValue = "--",
                FallbackValue = "--"
            });
            addressLayout.Children.Add(addressValue);
            detailsLayout.Children.Add(addressLayout);

            SODetails = new Grid
            {
                Margin = new Thickness(0, 0, 0, 10),
                RowSpacing = 20,
                ColumnSpacing = 20
            };
            SODetails.SetBinding(VisualElement.IsVisibleProperty, "IsDetailsShown");
            SODetails.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            SODetails.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 7; row++)
            {
                SODetails.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            SalesDetailsItemView AddDetailItem(int row, int column, string title, Binding valueBinding)
            {
                var item = new SalesDetailsItemView();
                Grid.SetRow(item, row);
                Grid.SetColumn(item, column);
                item.SetValue(SalesDetailsItemView.DetailTitleProperty, title);
                item.SetBinding(SalesDetailsItemView.DetailValueProperty, valueBinding);
                SODetails.Children.Add(item);
                return item;
            }

            AddDetailItem(0, 0, "Contact Person", new Binding("InvoiceModel.ContactPerson"));

            var mobileItem = AddDetailItem(0, 1, "Mobile No.", new Binding("InvoiceModel.BpDetails.ContactEL1"));
            mobileItem.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("InvoiceModel.BpDetails.ContactEL1", converter: isNotNullOrEmptyConverter));

            var phone1Item = AddDetailItem(1, 0, "Telephone 1", new Binding("InvoiceModel.BpDetails.Phone1"));
            phone1Item.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("InvoiceModel.BpDetails.Phone1", converter: isNotNullOrEmptyConverter));

            var phone2Item = AddDetailItem(1, 1, "Telephone 2", new Binding("InvoiceModel.BpDetails.Phone2"));
            phone2Item.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("InvoiceModel.BpDetails.Phone2", converter: isNotNullOrEmptyConverter));

            var emailItem = AddDetailItem(2, 0, "Email", new Binding("InvoiceModel.BpDetails.Email"));
            Grid.SetColumnSpan(emailItem, 2);
            emailItem.SetValue(SalesDetailsItemView.IsEmailProperty, true);

            AddDetailItem(3, 0, "Posting Date", new Binding("InvoiceModel.PostingDate", stringFormat: "{0:MMM d, yyyy}"));
            AddDetailItem(3, 1, "DUe Date", new Binding("InvoiceModel.DocDueDate", stringFormat: "{0:MMM d, yyyy}"));
            AddDetailItem(4, 0, "BP Ref No.", new Binding("InvoiceModel.NumAtCard"));
            AddDetailItem(4, 1, "Doc. Currency", new Binding("InvoiceModel.Currency"));
            AddDetailItem(5, 0, "Sales Employee", new Binding("InvoiceModel.RequesterDetails.Name"));

            var referenceItem = AddDetailItem(5, 1, "Ref. No.", new Binding("InvoiceModel.ReferenceNo"));
            referenceItem.SetBinding(VisualElement.IsVisibleProperty, "DocStatusCode");

            var remarksItem = AddDetailItem(6, 0, "Remarks", new Binding("InvoiceModel.Comments"));
            Grid.SetColumnSpan(remarksItem, 2);

            detailsLayout.Children.Add(SODetails);

            detailsLayout.Children.Add(new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = (Color)AppResource("ListSeparatorColor")
            });

            var toggleLayout = new FlexLayout
            {
                JustifyContent = FlexJustify.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50,
                Margin = new Thickness(0, 0, 0, -20)
            };
            Grid.SetRow(toggleLayout, 2);
            var layoutTap = new TapGestureRecognizer();
            layoutTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            toggleLayout.GestureRecognizers.Add(layoutTap);

            var toggleLabel = new Label
            {
                Text = "Expand",
                TextColor = (Color)AppResource("PositiveButtonColor"),
                FontSize = 15,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 15),
                TextTransform = TextTransform.Uppercase
            };
            var labelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = true
            };
            labelTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Collapse" });
            toggleLabel.Triggers.Add(labelTrigger);
            var labelTap = new TapGestureRecognizer();
            labelTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            toggleLabel.GestureRecognizers.Add(labelTap);
            toggleLayout.Children.Add(toggleLabel);

            var toggleImage = new Image
            {
                Source = "ic_arrow_expand2.png",
                BackgroundColor = Color.White,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0, 15)
            };
            var imageTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = true
            };
            imageTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_arrow_collapse2.png") });
            toggleImage.Triggers.Add(imageTrigger);
            toggleLayout.Children.Add(toggleImage);

            detailsLayout.Children.Add(toggleLayout);
            detailsFrame.Content = detailsLayout;
            contentLayout.Children.Add(detailsFrame);

            // Items
            var itemsFrame = new Frame
            {
                Style = (Style)AppResource("SalesDetailFrameStyle")
            };
            var itemsContent = new StackLayout { VerticalOptions = LayoutOptions.Start };
            itemsContent.Children.Add(new Label
            {
                Text = "Items",
                Style = (Style)AppResource("SalesTitleStyle")
            });
            itemsContent.Children.Add(new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = (Color)AppResource("GrayBackground")
            });

            var itemsLayout = new StackLayout();
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "InvoiceModel.DocItems");
            BindableLayout.SetItemTemplate(itemsLayout, CreateInvoiceItemTemplate());
            var itemEmpty = new Label
            {
                Text = "No item(s) found.",
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)AppResource("SalesTitleStyle"),
                TextColor = Color.LightGray
            };
            BindableLayout.SetEmptyView(itemsLayout, itemEmpty);
            itemsContent.Children.Add(itemsLayout);

            itemsContent.Children.Add(new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = (Color)AppResource("GrayBackground")
            });

            var priceBreakdown = new SalesPriceBreakdownView();
            priceBreakdown.SetBinding(SalesPriceBreakdownView.CurrencyProperty, "InvoiceModel.Currency");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.SubtotalProperty, "InvoiceModel.Subtotal");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.DiscountPercentProperty, "InvoiceModel.DiscountPercent");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.DiscountAmountProperty, "InvoiceModel.DiscountAmount");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.TaxAmountProperty, "InvoiceModel.TaxAmount");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.TotalAmountProperty, "InvoiceModel.TotalAmount");
            priceBreakdown.SetValue(SalesPriceBreakdownView.PreAmountPercentProperty, 0m);
            priceBreakdown.SetValue(SalesPriceBreakdownView.PrePaymentAmountProperty, 0m);
            priceBreakdown.SetValue(SalesPriceBreakdownView.ShowPrePaymentProperty, true);
            priceBreakdown.SetValue(SalesPriceBreakdownView.IsInterchangeWithPrePaymentProperty, true);
            itemsContent.Children.Add(priceBreakdown);

            itemsFrame.Content = itemsContent;
            contentLayout.Children.Add(itemsFrame);

            // Approval progress
            var approvalFrame = new Frame
            {
                Style = (Style)AppResource("SalesDetailFrameStyle"),
                Padding = new Thickness(0)
            };
            approvalFrame.SetBinding(VisualElement.IsVisibleProperty, "IsApprovalProgressShown");
            ApprovalContainer = new ApprovalLayoutGenerator
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true
            };
            ApprovalContainer.SetBinding(ApprovalLayoutGenerator.ItemsSourceProperty, "ApprovalDetailsModel");
            ApprovalContainer.SetValue(ApprovalLayoutGenerator.BgColorProperty, Color.Transparent);
            approvalFrame.Content = ApprovalContainer;
            contentLayout.Children.Add(approvalFrame);

            // Superior comments
            var commentsFrame = new Frame
            {
                Style = (Style)AppResource("SalesDetailFrameStyle"),
                Padding = new Thickness(0)
            };
            commentsFrame.SetBinding(VisualElement.IsVisibleProperty, "IsForApproval");
            var commentsItem = new SalesCreateItemView { Margin = new Thickness(20) };
            commentsItem.SetValue(SalesCreateItemView.ItemTitleProperty, "Superior Comment(s)");
            commentsItem.SetValue(SalesCreateItemView.IsEntryProperty, true);
            commentsItem.SetBinding(SalesCreateItemView.EntryValueProperty, "Remarks");
            commentsFrame.Content = commentsItem;
            contentLayout.Children.Add(commentsFrame);

            scrollView.Content = contentLayout;
            refreshView.Content = scrollView;
            rootGrid.Children.Add(refreshView);

            // Actions
            var approvalButtons = new ApprovalCTAButtonsView();
            Grid.SetRow(approvalButtons, 1);
            approvalButtons.SetBinding(VisualElement.IsVisibleProperty, "IsForApproval");
            approvalButtons.SetBinding(ApprovalCTAButtonsView.RejectCommandProperty, "RejectApplicationCommand");
            approvalButtons.SetBinding(ApprovalCTAButtonsView.ApproveCommandProperty, "ApproveApplicationCommand");
            rootGrid.Children.Add(approvalButtons);

            var submitButtons = new CTAButtonsView();
            Grid.SetRow(submitButtons, 1);
            submitButtons.SetBinding(VisualElement.IsVisibleProperty, "IsForSubmission");
            submitButtons.SetValue(CTAButtonsView.IsSingleBtnProperty, true);
            submitButtons.SetValue(CTAButtonsView.PrimaryBtnTitleProperty, "Submit");
            submitButtons.SetBinding(CTAButtonsView.PrimaryBtnCommandProperty, "SubmitApplicationCommand");
            rootGrid.Children.Add(submitButtons);

            // More options menu
            MenuItems = new NavigationMenu();
            MenuItems.SetBinding(NavigationMenu.MenuItemsProperty, "MoreOptionMenus");
            MenuItems.SetBinding(VisualElement.IsVisibleProperty, "IsMoreOptionsShown");
            MenuItems.SetBinding(NavigationMenu.MenuWidthProperty, "MenuWidth");
            rootGrid.Children.Add(MenuItems);

            Content = rootGrid;
        }
    }
}
