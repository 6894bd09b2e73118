/*
 * Builds the quotation details page in code: a pull-to-refresh scroll holding the header, a
 * collapsible details grid, the item list with its price breakdown, approval progress and a
 * comment entry, above a bottom row for approval or submit buttons, with the more-options menu
 * laid over the page. Nearly every value is bound to the view model.
 */
using DaltaLio.Controls;
using DaltaLio.Controls.Buttons;
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.ViewModels.Sales.Quotation.Submission;
using DaltaLio.Views.Common;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    public partial class QuotationDetailsPage : BaseViewPage<QuotationDetailsViewModel>
    {
        private SalesHeaderView HeaderView;
        /// <summary>
        /// Its IsVisible value drives the DataTriggers that switch the expand label to "Collapse"
        /// and swap the arrow icon.
        /// </summary>
        private Grid SODetails;
        private ApprovalLayoutGenerator ApprovalContainer;
        private NavigationMenu MenuItems;
        private StackLayout CollSalesOrderList;

        private void InitializeComponent()
        {
            SetValue(TitleProperty, "Quotation Details");

            var nullConverter = new NullConverter();
            var isNotNullOrEmptyConverter = new IsNotNullOrEmptyConverter();
            var listIsNotNullOrEmptyConverter = new ListIsNotNullOrEmptyConverter();

            Resources.Add("AmountWithCurrencyConverter", new AmountWithCurrencyConverter());
            Resources.Add("AmountConverter", new AmountConverter());
            Resources.Add("NullConverter", nullConverter);
            Resources.Add("IsNotNullOrEmptyConverter", isNotNullOrEmptyConverter);
            Resources.Add("ListIsNotNullOrEmptyConverter", listIsNotNullOrEmptyConverter);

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
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 0);
            Grid.SetColumn(refreshView, 0);
            refreshView.SetBinding(RefreshView.CommandProperty, "LoadItemCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetResource<Color>("GrayBackground")
            };

            var contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                BackgroundColor = GetResource<Color>("GrayBackground")
            };

            HeaderView = new SalesHeaderView();
            HeaderView.SetBinding(SalesHeaderView.BoxCountProperty, "SalesBoxCount");
            HeaderView.SetBinding(SalesHeaderView.HeaderTitleProperty, "QuotationModel.ReferenceNo");
            HeaderView.SetBinding(SalesHeaderView.HeaderDescriptionProperty, "QuotationModel.HeaderDescription");
            HeaderView.SetBinding(SalesHeaderView.FirstBoxItemProperty, "FirstBoxItem");
            HeaderView.SetBinding(SalesHeaderView.SecondBoxItemProperty, "SecondBoxItem");
            HeaderView.SetBinding(SalesHeaderView.ThirdBoxItemProperty, "ThirdBoxItem");
            HeaderView.SetBinding(SalesHeaderView.SalesStatusCodeProperty, "QuotationModel.StatusCode");
            HeaderView.SetBinding(SalesHeaderView.ShowStatusProperty, "ShowStatus");
            HeaderView.SetBinding(SalesHeaderView.ShowVersionProperty, "ShowVersionIndicator");
            HeaderView.SetBinding(SalesHeaderView.ShowVersionListProperty, "ShowVersionList");
            HeaderView.SetBinding(SalesHeaderView.VersionsListProperty, "Versions");
            HeaderView.SetBinding(SalesHeaderView.SelectedVersionProperty, "SelectedVersion");
            HeaderView.SetBinding(SalesHeaderView.ShowArrowInVersionProperty, "HasMultipleVersions");
            contentLayout.Children.Add(HeaderView);

            var detailsFrame = new Frame
            {
                Margin = new Thickness(15, 20, 15, 10),
                Style = GetResource<Style>("SalesDetailFrameStyle")
            };

            var detailsLayout = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var addressLayout = new StackLayout { Margin = new Thickness(0, 0, 0, 10) };
            var addressTitleLabel = new Label
            {
                Text = "Address",
                Style = GetResource<Style>("SalesTitleStyle")
            };
            addressLayout.Children.Add(addressTitleLabel);
            var addressValueLabel = new Label();
            addressValueLabel.SetBinding(Label.TextProperty, new Binding("QuotationModel.Address", converter: nullConverter)
            {
                TargetNullValue = "--",
                FallbackValue = "--"
            });
            addressValueLabel.Style = GetResource<Style>("SalesValueStyle");
            addressLayout.Children.Add(addressValueLabel);
            detailsLayout.Children.Add(addressLayout);

            SODetails = new Grid
            {
                Margin = new Thickness(0, 0, 0, 10),
                RowSpacing = 20,
                ColumnSpacing = 20,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            SODetails.SetBinding(VisualElement.IsVisibleProperty, "IsDetailsShown");

            SODetails.Children.Add(CreateDetailItem("Contact Person", "QuotationModel.BpContact.ContactName", 0, 0));

            var mobileItem = CreateDetailItem("Mobile No.", "QuotationModel.MobileNum", 0, 1);
            mobileItem.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, "QuotationModel.MobileNum", converter: isNotNullOrEmptyConverter);
            SODetails.Children.Add(mobileItem);

            var telephone1Item = CreateDetailItem("Telephone 1", "QuotationModel.Telephone1", 1, 0);
            telephone1Item.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, "QuotationModel.Telephone1", converter: isNotNullOrEmptyConverter);
            SODetails.Children.Add(telephone1Item);

            var telephone2Item = CreateDetailItem("Telephone 2", "QuotationModel.Telephone2", 1, 1);
            telephone2Item.SetBinding(SalesDetailsItemView.IsPhoneNumProperty, "QuotationModel.Telephone2", converter: isNotNullOrEmptyConverter);
            SODetails.Children.Add(telephone2Item);

            var emailItem = CreateDetailItem("Email", "QuotationModel.Email", 2, 0);
            Grid.SetColumnSpan(emailItem, 2);
            emailItem.SetValue(SalesDetailsItemView.IsEmailProperty, true);
            SODetails.Children.Add(emailItem);

            SODetails.Children.Add(CreateDetailItem("Valid Until", "QuotationModel.ValidUntil", 3, 0, "{0:MMM d, yyyy}"));
            SODetails.Children.Add(CreateDetailItem("BP Ref No.", "QuotationModel.NumAtCard", 3, 1));
            SODetails.Children.Add(CreateDetailItem("Doc. Currency", "QuotationModel.Currency", 4, 0));
            SODetails.Children.Add(CreateDetailItem("Sales Employee", "QuotationModel.RequesterDetails.Name", 4, 1));

            var remarksItem = CreateDetailItem("Remarks", "QuotationModel.Comments", 5, 0);
            Grid.SetColumnSpan(remarksItem, 2);
            SODetails.Children.Add(remarksItem);

            detailsLayout.Children.Add(SODetails);

            var detailsSeparator = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = GetResource<Color>("ListSeparatorColor")
            };
            detailsLayout.Children.Add(detailsSeparator);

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
            expandLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = true,
                Setters = { new Setter { Property = Label.TextProperty, Value = "Collapse" } }
            });
            var expandLabelTap = new TapGestureRecognizer();
            expandLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            expandLabel.GestureRecognizers.Add(expandLabelTap);
            expandLayout.Children.Add(expandLabel);

            var expandImage = new Image
            {
                Source = "ic_arrow_expand2.png",
                BackgroundColor = Color.White,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0, 15)
            };
            expandImage.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsVisible", source: SODetails),
                Value = true,
                Setters = { new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_arrow_collapse2.png") } }
            });
            expandLayout.Children.Add(expandImage);

            detailsLayout.Children.Add(expandLayout);
            detailsFrame.Content = detailsLayout;
            contentLayout.Children.Add(detailsFrame);

            var itemsFrame = new Frame { Style = GetResource<Style>("SalesDetailFrameStyle") };
            var itemsContainer = new StackLayout { VerticalOptions = LayoutOptions.Start };

            var itemsTitleLabel = new Label
            {
                Text = "Items",
                Style = GetResource<Style>("SalesTitleStyle")
            };
            itemsContainer.Children.Add(itemsTitleLabel);

            var itemsTopSeparator = new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = GetResource<Color>("GrayBackground")
            };
            itemsContainer.Children.Add(itemsTopSeparator);

            var itemsLayout = new StackLayout();
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "QuotationModel.DocItems");
            CollSalesOrderList = itemsLayout;

            var emptyLayout = new StackLayout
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
                Style = GetResource<Style>("SalesTitleStyle"),
                Text = "Opps! No records found",
                TextColor = GetResource<Color>("TextPrimary")
            };
            emptyLayout.Children.Add(emptyLabel);
            BindableLayout.SetEmptyView(itemsLayout, emptyLayout);
            itemsContainer.Children.Add(itemsLayout);

            var itemsBottomSeparator = new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(-20, 10, -20, 0),
                BackgroundColor = GetResource<Color>("GrayBackground")
            };
            itemsBottomSeparator.SetBinding(VisualElement.IsVisibleProperty, "QuotationModel.DocItems", converter: listIsNotNullOrEmptyConverter);
            itemsContainer.Children.Add(itemsBottomSeparator);

            var priceBreakdown = new SalesPriceBreakdownView();
            priceBreakdown.SetBinding(VisualElement.IsVisibleProperty, "QuotationModel.DocItems", converter: listIsNotNullOrEmptyConverter);
            priceBreakdown.SetBinding(SalesPriceBreakdownView.CurrencyProperty, "QuotationModel.Currency");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.SubtotalProperty, "QuotationModel.Subtotal");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.DiscountPercentProperty, "QuotationModel.DiscountPercent");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.DiscountAmountProperty, "QuotationModel.DiscountAmount");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.TaxAmountProperty, "QuotationModel.TaxAmount");
            priceBreakdown.SetBinding(SalesPriceBreakdownView.TotalAmountProperty, "QuotationModel.TotalAmount");
            itemsContainer.Children.Add(priceBreakdown);

            itemsFrame.Content = itemsContainer;
            contentLayout.Children.Add(itemsFrame);

            var approvalFrame = new Frame { Style = GetResource<Style>("SalesDetailFrameStyle") };
            approvalFrame.SetBinding(VisualElement.IsVisibleProperty, "IsApprovalProgressShown");
            approvalFrame.Padding = new Thickness(0);

            ApprovalContainer = new ApprovalLayoutGenerator();
            ApprovalContainer.SetBinding(ApprovalLayoutGenerator.ItemsSourceProperty, "ApprovalDetailsModel");
            ApprovalContainer.SetValue(ApprovalLayoutGenerator.BgColorProperty, Color.Transparent);
            ApprovalContainer.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            ApprovalContainer.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            approvalFrame.Content = ApprovalContainer;
            contentLayout.Children.Add(approvalFrame);

            var commentFrame = new Frame { Style = GetResource<Style>("SalesDetailFrameStyle") };
            commentFrame.SetBinding(VisualElement.IsVisibleProperty, "IsForApproval");
            commentFrame.Padding = new Thickness(0);

            var commentItem = new SalesCreateItemView { Margin = new Thickness(20) };
            commentItem.SetValue(SalesCreateItemView.ItemTitleProperty, "Superior Comment(s)");
            commentItem.SetValue(SalesCreateItemView.IsEntryProperty, true);
            commentItem.SetBinding(SalesCreateItemView.EntryValueProperty, "Remarks");
            commentFrame.Content = commentItem;
            contentLayout.Children.Add(commentFrame);

            scrollView.Content = contentLayout;
            refreshView.Content = scrollView;
            rootGrid.Children.Add(refreshView);

            var approvalButtons = new ApprovalCTAButtonsView();
            Grid.SetRow(approvalButtons, 1);
            approvalButtons.SetBinding(VisualElement.IsVisibleProperty, "IsForApproval");
            approvalButtons.SetBinding(ApprovalCTAButtonsView.RejectCommandProperty, "RejectApplicationCommand");
            approvalButtons.SetBinding(ApprovalCTAButtonsView.ApproveCommandProperty, "ApproveApplicationCommand");
            rootGrid.Children.Add(approvalButtons);

            var submitButtons = new CTAButtonsView();
            Grid.SetRow(submitButtons, 1);
            submitButtons.SetBinding(VisualElement.IsVisibleProperty, "IsSubmitButtonShown");
            submitButtons.SetValue(CTAButtonsView.IsSingleBtnProperty, true);
            submitButtons.SetValue(CTAButtonsView.PrimaryBtnTitleProperty, "Submit");
            submitButtons.SetBinding(CTAButtonsView.PrimaryBtnCommandProperty, "SubmitApplicationCommand");
            rootGrid.Children.Add(submitButtons);

            MenuItems = new NavigationMenu();
            MenuItems.SetBinding(NavigationMenu.MenuItemsProperty, "MoreOptionMenus");
            MenuItems.SetBinding(VisualElement.IsVisibleProperty, "IsMoreOptionsShown");
            MenuItems.SetBinding(NavigationMenu.MenuWidthProperty, "MenuWidth");
            rootGrid.Children.Add(MenuItems);

            Content = rootGrid;
        }

        /// <summary>
        /// When stringFormat is null the value shows unformatted; "{0:MMM d, yyyy}" renders a date
        /// such as "Mar 5, 2024".
        /// </summary>
        private static SalesDetailsItemView CreateDetailItem(string title, string valuePath, int row, int column, string stringFormat = null)
        {
            var item = new SalesDetailsItemView();
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
            item.SetValue(SalesDetailsItemView.DetailTitleProperty, title);
            item.SetBinding(SalesDetailsItemView.DetailValueProperty, valuePath, stringFormat: stringFormat);
            return item;
        }

        private T GetResource<T>(string key)
        {
            // The page's own resources are searched before the application's, so a page key
            // shadows an application key with the same name.
            if (Resources.TryGetValue(key, out var value)
                || (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)))
            {
                // The cast throws if the stored value is not a T.
                return (T)value;
            }

            // A missing key yields default(T): null for a Style, the default Color for a color.
            return default;
        }
    }
}
