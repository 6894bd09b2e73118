/*
 * Builds the credit note details page in code. A pull-to-refresh scroll holds the header, a
 * collapsible details grid, the item list with price breakdown, approval progress and a comments
 * entry, and action buttons sit below it, all bound by path to the view model.
 */
using DaltaLio.Controls;
using DaltaLio.Controls.Buttons;
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Views.Common;
using System;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    public partial class CreditNoteDetailsPage : BaseViewPage<CreditNoteDetailsViewModel>
    {
        private SalesHeaderView HeaderView;
        /// <summary>
        /// Its IsVisible, bound to IsDetailsShown, drives the triggers that switch the toggle label
        /// and arrow between Expand and Collapse.
        /// </summary>
        private Grid SODetails;
        private ApprovalLayoutGenerator ApprovalContainer;
        private NavigationMenu MenuItems;

        /// <summary>
        /// Looks up a page-level resource first, then falls back to the app-wide dictionary; a key
        /// missing from both gives null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// The approval and submit buttons share grid row 1. The menu is added last, so it draws
        /// over the other children.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(TitleProperty, "Credit Note Details");

            var nullConverter = new NullConverter();
            var isNotNullOrEmptyConverter = new IsNotNullOrEmptyConverter();
            var listIsNotNullOrEmptyConverter = new ListIsNotNullOrEmptyConverter();

            Resources.Add("AmountWithCurrencyConverter", new AmountWithCurrencyConverter());
            Resources.Add("AmountConverter", new AmountConverter());
            Resources.Add("NullConverter", nullConverter);
            Resources.Add("IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter);
            Resources.Add("ListIsNotNullOrEmptyConverter", listIsNotNullOrEmptyConverter);

            // Toolbar
            var moreOptionsItem = new BindableToolbarItem
            {
                Text = "",
                IconImageSource = "ic_top_menu_2.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            moreOptionsItem.SetBinding(BindableToolbarItem.IsVisibleProperty, new Binding("IsToolbarAvailable"));
            moreOptionsItem.SetBinding(MenuItem.CommandProperty, new Binding("ShowHideMoreOptions"));
            ToolbarItems.Add(moreOptionsItem);

            // Root layout
            var rootGrid = new Grid
            {
                BackgroundColor = (Color)FindResource("GrayBackground")
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 0);
            Grid.SetColumn(refreshView, 0);
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding("LoadItemCommand"));
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));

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
                BackgroundColor = (Color)FindResource("GrayBackground")
            };

            // Header
            HeaderView = new SalesHeaderView();
            HeaderView.SetBinding(SalesHeaderView.BoxCountProperty, new Binding("SalesBoxCount"));
            HeaderView.SetBinding(SalesHeaderView.HeaderTitleProperty, new Binding("CreditNoteModel.ReferenceNo"));
            HeaderView.SetBinding(SalesHeaderView.HeaderDescriptionProperty, new Binding("CreditNoteModel.BpDetails.CardName"));
            HeaderView.SetBinding(SalesHeaderView.FirstBoxItemProperty, new Binding("FirstBoxItem"));
            HeaderView.SetBinding(SalesHeaderView.SecondBoxItemProperty, new Binding("SecondBoxItem"));
            HeaderView.SetBinding(SalesHeaderView.ThirdBoxItemProperty, new Binding("ThirdBoxItem"));
            HeaderView.SetBinding(SalesHeaderView.SalesStatusCodeProperty, new Binding("CreditNoteModel.StatusCode"));
            HeaderView.SetBinding(SalesHeaderView.ShowStatusProperty, new Binding("ShowStatus"));
            contentStack.Children.Add(HeaderView);

            // Details frame
            var detailsFrame = new Frame
            {
                Margin = new Thickness(15, 20, 15, 10),
                Style = (Style)FindResource("SalesDetailFrameStyle")
            };
            var detailsStack = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var addressStack = new StackLayout { Margin = new Thickness(0, 0, 0, 10) };
            var addressTitle = new Label
            {
                Text = "Address",
                Style = (Style)FindResource("SalesTitleStyle")
            };
            addressStack.Children.Add(addressTitle);
            var addressValue = new Label { Style = (Style)FindResource("SalesValueStyle") };
            addressValue.SetBinding(Label.TextProperty, new Binding("CreditNoteModel.Address", converter: nullConverter)
            {
                TargetNullValue = "--",
                FallbackValue = "--"
            });
            addressStack.Children.Add(addressValue);
            detailsStack.Children.Add(addressStack);

            SODetails = new Grid
            {
                Margin = new Thickness(0, 0, 0, 10),
                RowSpacing = 20,
                ColumnSpacing = 20
            };
            SODetails.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDetailsShown"));
            SODetails.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            SODetails.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 7; row++)
                SODetails.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var contactPerson = new SalesDetailsItemView();
            Grid.SetRow(contactPerson, 0);
            Grid.SetColumn(contactPerson, 0);
            contactPerson.SetValue(SalesDetailsItemView.DetailTitleProperty, "Contact Person");
            contactPerson.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.BpContact.ContactName"));
            SODetails.Children.Add(contactPerson);

            var mobileNo = new SalesDetailsItemView();
            Grid.SetRow(mobileNo, 0);
            Grid.SetColumn(mobileNo, 1);
            mobileNo.SetValue(SalesDetailsItemView.DetailTitleProperty, "Mobile No.");
            mobileNo.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.MobileNum"));
            mobileNo.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("CreditNoteModel.MobileNum", converter: isNotNullOrEmptyConverter));
            SODetails.Children.Add(mobileNo);

            var telephone1 = new SalesDetailsItemView();
            Grid.SetRow(telephone1, 1);
            Grid.SetColumn(telephone1, 0);
            telephone1.SetValue(SalesDetailsItemView.DetailTitleProperty, "Telephone 1");
            telephone1.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.Telephone1"));
            telephone1.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("CreditNoteModel.Telephone1", converter: isNotNullOrEmptyConverter));
            SODetails.Children.Add(telephone1);

            var telephone2 = new SalesDetailsItemView();
            Grid.SetRow(telephone2, 1);
            Grid.SetColumn(telephone2, 1);
            telephone2.SetValue(SalesDetailsItemView.DetailTitleProperty, "Telephone 2");
            telephone2.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.Telephone2"));
            telephone2.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, new Binding("CreditNoteModel.Telephone2", converter: isNotNullOrEmptyConverter));
            SODetails.Children.Add(telephone2);

            var email = new SalesDetailsItemView();
            Grid.SetRow(email, 2);
            Grid.SetColumn(email, 0);
            Grid.SetColumnSpan(email, 2);
            email.SetValue(SalesDetailsItemView.DetailTitleProperty, "Email");
            email.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.BpDetails.Email"));
            email.SetValue(SalesDetailsItemView.IsEmailProperty, true);
            SODetails.Children.Add(email);

            var postingDate = new SalesDetailsItemView();
            Grid.SetRow(postingDate, 3);
            Grid.SetColumn(postingDate, 0);
            postingDate.SetValue(SalesDetailsItemView.DetailTitleProperty, "Posting Date");
            postingDate.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.PostingDate", stringFormat: "{0:MMM d, yyyy}"));
            SODetails.Children.Add(postingDate);

            var dueDate = new SalesDetailsItemView();
            Grid.SetRow(dueDate, 3);
            Grid.SetColumn(dueDate, 1);
            dueDate.SetValue(SalesDetailsItemView.DetailTitleProperty, "Due Date");
            dueDate.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.DocDueDate", stringFormat: "{0:MMM d, yyyy}"));
            SODetails.Children.Add(dueDate);

            var bpRefNo = new SalesDetailsItemView();
            Grid.SetRow(bpRefNo, 4);
            Grid.SetColumn(bpRefNo, 0);
            bpRefNo.SetValue(SalesDetailsItemView.DetailTitleProperty, "BP Ref No.");
            bpRefNo.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.NumAtCard"));
            SODetails.Children.Add(bpRefNo);

            var docCurrency = new SalesDetailsItemView();
            Grid.SetRow(docCurrency, 4);
            Grid.SetColumn(docCurrency, 1);
            docCurrency.SetValue(SalesDetailsItemView.DetailTitleProperty, "Doc. Currency");
            docCurrency.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.Currency"));
            SODetails.Children.Add(docCurrency);

            var salesEmployee = new SalesDetailsItemView();
            Grid.SetRow(salesEmployee, 5);
            Grid.SetColumnSpan(salesEmployee, 2);
            salesEmployee.SetValue(SalesDetailsItemView.DetailTitleProperty, "Sales Employee");
            salesEmployee.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.RequesterDetails.Name"));
            SODetails.Children.Add(salesEmployee);

            var remarks = new SalesDetailsItemView();
            Grid.SetRow(remarks, 6);
            Grid.SetColumnSpan(remarks, 2);
            remarks.SetValue(SalesDetailsItemView.DetailTitleProperty, "Remarks");
            remarks.SetBinding(SalesDetailsItemView.DetailValueProperty, new Binding("CreditNoteModel.Comments"));
            SODetails.Children.Add(remarks);

            detailsStack.Children.Add(SODetails);

            var detailsSeparator = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = (Color)FindResource("ListSeparatorColor")
            };
            detailsStack.Children.Add(detailsSeparator);

            // Expand / collapse toggle
            var toggleLayout = new FlexLayout
            {
                JustifyContent = FlexJustify.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50,
                Margin = new Thickness(0, 0, 0, -20)
            };
            Grid.SetRow(toggleLayout, 2);
            var toggleLayoutTap = new TapGestureRecognizer();
            toggleLayoutTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowHideDetails"));
            toggleLayout.GestureRecognizers.Add(toggleLayoutTap);

            var toggleLabel = new Label
            {
                Text = "Expand",
                TextColor = (Color)FindResource("PositiveButtonColor"),
                FontSize = 15,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 15),
                TextTransform = TextTransform.Uppercase
            };
            var toggleLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = true
            };
            toggleLabelTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Collapse" });
            toggleLabel.Triggers.Add(toggleLabelTrigger);
            var toggleLabelTap = new TapGestureRecognizer();
            toggleLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowHideDetails"));
            toggleLabel.GestureRecognizers.Add(toggleLabelTap);
            toggleLayout.Children.Add(toggleLabel);

            var toggleImage = new Image
            {
                Source = "ic_arrow_expand2.png",
                BackgroundColor = Color.White,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0, 15)
            };
            var toggleImageTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = true
            };
            toggleImageTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_arrow_collapse2.png") });
            toggleImage.Triggers.Add(toggleImageTrigger);
            toggleLayout.Children.Add(toggleImage);

            detailsStack.Children.Add(toggleLayout);
            detailsFrame.Content = detailsStack;
            contentStack.Children.Add(detailsFrame);

            // Items frame
            var itemsFrame = new Frame { Style = (Style)FindResource("SalesDetailFrameStyle") };
            var itemsStack = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var itemsTitle = new Label
            {
                Text = "Items",
                Style = (Style)FindResource("SalesTitleStyle")
            };
            itemsStack.Children.Add(itemsTitle);

            var itemsTopSeparator = new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = (Color)FindResource("GrayBackground")
            };
            itemsStack.Children.Add(itemsTopSeparator);

            var itemsList = new StackLayout();
            itemsList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("CreditNoteModel.DocItems"));
            BindableLayout.SetItemTemplate(itemsList, CreditNoteItemTemplate);

            var emptyView = new StackLayout
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var emptyLabel = new Label
            {
                Margin = new Thickness(0, 20),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("SalesTitleStyle"),
                Text = "Opps! No records found",
                TextColor = (Color)FindResource("TextPrimary")
            };
            emptyView.Children.Add(emptyLabel);
            BindableLayout.SetEmptyView(itemsList, emptyView);
            itemsStack.Children.Add(itemsList);

            var itemsBottomSeparator = new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = (Color)FindResource("GrayBackground")
            };
            itemsBottomSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("CreditNoteModel.DocItems", converter: listIsNotNullOrEmptyConverter));
            itemsStack.Children.Add(itemsBottomSeparator);

            var priceBreakdown = new SalesPriceBreakdownView();
            priceBreakdown.SetBinding(VisualElement.IsVisibleProperty, new Binding("CreditNoteModel.DocItems", converter: listIsNotNullOrEmptyConverter));
            priceBreakdown.SetBinding(SalesPriceBreakdownView.CurrencyProperty, new Binding("CreditNoteModel.Currency"));
            priceBreakdown.SetBinding(SalesPriceBreakdownView.SubtotalProperty, new Binding("CreditNoteModel.Subtotal"));
            priceBreakdown.SetBinding(SalesPriceBreakdownView.DiscountPercentProperty, new Binding("CreditNoteModel.DiscountPercent"));
            priceBreakdown.SetBinding(SalesPriceBreakdownView.DiscountAmountProperty, new Binding("CreditNoteModel.DiscountAmount"));
            priceBreakdown.SetBinding(SalesPriceBreakdownView.TaxAmountProperty, new Binding("CreditNoteModel.TaxAmount"));
            priceBreakdown.SetBinding(SalesPriceBreakdownView.TotalAmountProperty, new Binding("CreditNoteModel.TotalAmount"));
            itemsStack.Children.Add(priceBreakdown);

            itemsFrame.Content = itemsStack;
            contentStack.Children.Add(itemsFrame);

            // Approval progress
            var approvalFrame = new Frame
            {
                Style = (Style)FindResource("SalesDetailFrameStyle"),
                Padding = new Thickness(0)
            };
            approvalFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsApprovalProgressShown"));
            ApprovalContainer = new ApprovalLayoutGenerator
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true
            };
            ApprovalContainer.SetBinding(ApprovalLayoutGenerator.ItemsSourceProperty, new Binding("ApprovalDetailsModel"));
            ApprovalContainer.SetValue(ApprovalLayoutGenerator.BgColorProperty, Color.Transparent);
            approvalFrame.Content = ApprovalContainer;
            contentStack.Children.Add(approvalFrame);

            // Superior comments
            var commentsFrame = new Frame
            {
                Style = (Style)FindResource("SalesDetailFrameStyle"),
                Padding = new Thickness(0)
            };
            commentsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsForApproval"));
            var superiorComments = new SalesCreateItemView { Margin = new Thickness(20) };
            superiorComments.SetValue(SalesCreateItemView.ItemTitleProperty, "Superior Comment(s)");
            superiorComments.SetValue(SalesCreateItemView.IsEntryProperty, true);
            superiorComments.SetBinding(SalesCreateItemView.EntryValueProperty, new Binding("Remarks"));
            commentsFrame.Content = superiorComments;
            contentStack.Children.Add(commentsFrame);

            scrollView.Content = contentStack;
            refreshView.Content = scrollView;
            rootGrid.Children.Add(refreshView);

            // Action buttons
            var approvalButtons = new ApprovalCTAButtonsView();
            Grid.SetRow(approvalButtons, 1);
            approvalButtons.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsForApproval"));
            approvalButtons.SetBinding(ApprovalCTAButtonsView.RejectCommandProperty, new Binding("RejectApplicationCommand"));
            approvalButtons.SetBinding(ApprovalCTAButtonsView.ApproveCommandProperty, new Binding("ApproveApplicationCommand"));
            rootGrid.Children.Add(approvalButtons);

            var submitButtons = new CTAButtonsView();
            Grid.SetRow(submitButtons, 1);
            submitButtons.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsForSubmission"));
            submitButtons.SetValue(CTAButtonsView.IsSingleBtnProperty, true);
            submitButtons.SetValue(CTAButtonsView.PrimaryBtnTitleProperty, "Submit");
            submitButtons.SetBinding(CTAButtonsView.PrimaryBtnCommandProperty, new Binding("SubmitApplicationCommand"));
            rootGrid.Children.Add(submitButtons);

            // More options menu
            MenuItems = new NavigationMenu();
            MenuItems.SetBinding(NavigationMenu.MenuItemsProperty, new Binding("MoreOptionMenus"));
            MenuItems.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMoreOptionsShown"));
            MenuItems.SetBinding(NavigationMenu.MenuWidthProperty, new Binding("MenuWidth"));
            rootGrid.Children.Add(MenuItems);

            Content = rootGrid;
        }
    }
}
