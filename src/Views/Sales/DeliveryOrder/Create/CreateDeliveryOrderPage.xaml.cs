/*
 * Runs the page for creating or duplicating a delivery order. Each constructor builds a view
 * model, then fills it from an existing delivery or sales order, or loads its items. Initialize
 * connects view-model, header, menu, empty-view and date-picker events to page handlers, so it
 * runs after InitializeComponent. A successful submit either returns to the caller or replaces
 * this page with the new order's details.
 */
using System;
using DaltaLio.Controls.EmptyView;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Sales.BusinessPartner;
using DaltaLio.Models.Sales.SalesOrder;
using Xamarin.CommunityToolkit.Converters;
using DaltaLio.CustomRenderer;
using DaltaLio.ListItems.Sales.DeliveryOrder;

namespace DaltaLio.Views.Sales.DeliveryOrder.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CreateDeliveryOrderPage : CreateSalesViewPage<CreateDeliveryOrderViewModel, DeliveryOrderApplicationModel, DeliveryOrderItemModel>
    {

        public CreateDeliveryOrderPage(string applicationId = "", bool isFromDetails = false, bool forDuplicate = false, DeliveryOrderModel orderModel = null) : base(new CreateDeliveryOrderViewModel(applicationId, forDuplicate))
        {
            InitializeComponent();
            _isFromDetails = isFromDetails;

            Initialize();
            // Data is copied only when both forDuplicate is true and an orderModel is given;
            // forDuplicate with a null model falls through to OnLoadItem.
            if (forDuplicate && orderModel != null)
            {
                ViewModel.CopyToData(orderModel);
            }
            else
            {
                ViewModel.OnLoadItem();
            }
        }

        /// <summary>
        /// Always uses a fresh view model with an empty id and no duplication, then copies the
        /// sales order's data into it.
        /// </summary>
        public CreateDeliveryOrderPage(SalesOrderModel orderModel) : base(new CreateDeliveryOrderViewModel("", false))
        {
            InitializeComponent();
            Initialize();
            ViewModel.CopyToData(orderModel);
        }

        /// <summary>
        /// Each call adds another subscription, so it should run once per page.
        /// </summary>
        private void Initialize()
        {
            HeaderView.CustomFrame.BindingContext = ViewModel;
            ViewModel.SubmitActions += result => SubmitResult(result, (a) =>
            {
                OnSuccessResult(a);
            });
            ViewModel.GetDataActions += (result) => { GetDataResult(result); };
            ViewModel.EditItemAction += item => { OnEditItem(item); };
            MenuItems.MenuSelected += (menu) => { MenuItemTapped(menu); };
            HeaderView.SearchItemClicked += (() => { SearchCustomer(); });
            EmptyView.CreateButtonClicked += OnAddItems;

            // The delivery date is passed on only when the picker loses focus, not on each change.
            DocDueDate.CustomDatePicker.Unfocused += (obj, e) =>
            {
                OnChangeDelDate((obj as DatePicker).Date);
            };

        }

        private async void OnEditItem(DeliveryOrderItemModel item)
        {
            var direct = new CreateDeliveryOrderItemPage(item);
            // The tax argument is ignored; only the edited item goes to the view model.
            direct.SalesItemSelected += (x, tax) =>
            {

                ViewModel.OnEditItem(x);
            };
            await Navigation.PushAsync(direct);
        }

        private async void OnSuccessResult(ResourceClient<object> result)
        {
            // Opened from a details page: confirm, then pop back to it.
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                if (await DisplayAlert("Success", $"{result.Message} View delivery order?", "View Details", "Cancel"))
                {
                    // Removes the top page, normally this form, so going back from the details
                    // page skips the create form.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);

                    // If Data is not a DeliveryOrderModel, Id becomes "" and Tag is a new model
                    // holding that id.
                    var Id = (result.Data as DeliveryOrderModel)?.Id ?? "";
                    var Data = (DetailApprovalRouteModel.Default(Id));
                    Data.Tag = result.Data as DeliveryOrderModel ?? new DeliveryOrderModel() { Id = Id };
                    await Navigation.PushAsync(new DeliveryOrderDetailsPage(Data));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }
    }
}
