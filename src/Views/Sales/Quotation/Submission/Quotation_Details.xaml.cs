/*
 * Shows one quotation's details and forwards user actions from its parts to the view model or to
 * other pages. The constructor builds the view model from the route model, hooks events from the
 * view model, the approval container, the menu and the header, and subscribes to two
 * MessagingCenter messages. It also sets a row template so each sales order row opens an item
 * details page when tapped. The more-options handler deletes after confirmation, opens the
 * create-quotation page to edit or duplicate, or opens the create-sales-order page from the
 * current quotation.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Quotation.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Views.Sales.SalesOrder.Create;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    public partial class QuotationDetailsPage : BaseViewPage<QuotationDetailsViewModel>
    {
        /// <summary>
        /// True while no item-details navigation is running; it blocks a second tap from pushing a
        /// second page.
        /// </summary>
        private bool isSecondClickDone = true;

        public QuotationDetailsPage(DetailApprovalRouteModel routeModel) : base(new QuotationDetailsViewModel(routeModel))
        {
            InitializeComponent();
            _routeModel = routeModel;
            ViewModel.SubmitActions += SpecificPages_RequestResult;
            ApprovalContainer.ShowApprovalDetails += ApprovalContainer_Tapped;
            MenuItems.MenuSelected += MenuItems_MenuTapped;
            HeaderView.ComparisonClicked += QuotationHistoryTapped;
            HeaderView.VersionSelected += VersionListSelected;
            HeaderView.ToggleVersionVisibility += VersionListHeaderClicked;
            // Any BaseViewModel sender of "UpdateQuoDetailChanges" triggers a refresh with the
            // sent QuotationModel; the subscription is keyed to this page instance.
            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(this, "UpdateQuoDetailChanges", ViewModelOnDataRefreshed);

            // Stores the approval details sent by the view model and switches the page into
            // approval mode.
            MessagingCenter.Subscribe<QuotationDetailsViewModel, ApprovalDetailsModel>(this, "ActionSelectionDialog", (s, args) =>
            {
                ViewModel!.ApprovalDetailsModel = args;
                ViewModel.IsForApproval = true; ;
            });

            // The factory runs once per row, so each cell gets its own tap recognizer and hides
            // the quotation-number override.
            DataTemplate loadTemplate = new DataTemplate(() =>
            {
                var cell = new SalesOrderItemCell(false);
                cell.SetValue(SalesOrderItemCell.OverrideQuoNoVisibleProperty, false);
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += Handle_ItemTapped;
                cell.GestureRecognizers.Add(tapGestureRecognizer);
                return cell;
            });

            BindableLayout.SetItemTemplate(CollSalesOrderList, loadTemplate);
        }

        private async void Handle_ItemTapped(object sender, System.EventArgs e)
        {
            // Taps on cells whose binding context is not a SalesOrderItemModel are ignored.
            SalesOrderItemModel salesOrder = (sender as SalesOrderItemCell)?.BindingContext as SalesOrderItemModel;
            if (salesOrder != null)
            {
                if (isSecondClickDone == true)
                {
                    // Cleared before the await so taps made during the push do nothing, and set
                    // back once PushAsync completes.
                    isSecondClickDone = false;

                    // The item details page gets the parent quotation's creation date through the
                    // item.
                    salesOrder.CreatedAt = ViewModel.QuotationModel.CreatedAt;
                    await Navigation.PushAsync(new QuotationItemDetailsPage(salesOrder));
                    isSecondClickDone = true;
                }
            }
        }

        private async void UserFloatingActionButton_Clicked(NavigationMenuModel option)
        {
            switch (option!.MenuKey)
            {
                case NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                    // Only the "OK" button returns true and deletes; "Cancel" just closes the
                    // menu.
                    bool result = await DisplayAlert(StringConstants.DELETE_APPLICATION_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");
                    if (result == true)
                    {
                        ViewModel.OnDeleteApplication();
                    }
                    break;
                case NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                case NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                    OnShowLoadingAsync();
                    // Yields briefly after showing the loading indicator, before the new page is
                    // built.
                    await Task.Delay(100);
                    // One page serves both cases through two flags: EDIT passes true, false and
                    // DUPLICATE passes false, true.
                    await Navigation.PushAsync(new CreateQuotationPage(_routeModel.DetailId, option.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.EDIT, option.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE, null, ViewModel.QuotationModel));
                    OnDismissLoadingAsync();
                    break;
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_ORDER:
                    OnShowLoadingAsync();
                    await Task.Delay(10);
                    await Navigation.PushAsync(new CreateSalesOrderPage(ViewModel.QuotationModel));
                    OnDismissLoadingAsync();
                    break;
            }

            // Runs after every option, including a cancelled delete and keys with no case.
            ViewModel.IsMoreOptionsShown = false;
        }
    }
}
