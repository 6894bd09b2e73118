/*
 * Provides the page for entering a new sales order, built around a CreateSalesOrderViewModel that
 * holds the order data. Each constructor creates the view model, calls InitializeComponent and
 * then Initialize, which needs the XAML elements to exist before it binds them. Initialize routes
 * the view model's submit, data-load and edit-item events to the page's handlers and wires the
 * header, menu, empty-view and due-date controls. The view model is then filled either from a
 * given order with CopyToData or through OnLoadItem.
 */
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.SalesOrder.Create;
using Stormlion.ImageCropper;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateSalesOrderPage : CreateSalesViewPage<CreateSalesOrderViewModel, SalesOrderModel, SalesOrderItemModel>
    {
        public CreateSalesOrderPage(string applicationId = "", bool IsFromDetails = false, bool forDuplicate = false,
            BusinessPartnerModel businessPartner = null, SalesOrderModel orderModel = null)
            : base(new CreateSalesOrderViewModel(applicationId, forDuplicate))
        {
            InitializeComponent();
            Initialize(IsFromDetails);
            // Copying happens only when both a duplicate is requested and an order is given; a
            // duplicate request with a null order loads like a new order.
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
        /// Starts an unsaved order prefilled from another document, such as a quotation.
        /// </summary>
        public CreateSalesOrderPage(SalesOrderModel orderModel) : base(new CreateSalesOrderViewModel(""))
        {
            InitializeComponent();
            Initialize(false);
            ViewModel.CopyToData(orderModel);
        }

        private void Initialize(bool IsFromDetails)
        {
            // Binds only the header frame here, to this page's view model.
            HeaderView.CustomFrame.BindingContext = ViewModel;

            ViewModel.SubmitActions += (result) => SubmitResult(result, OnSuccessResult);
            ViewModel.GetDataActions += (result) => GetDataResult(result);
            ViewModel.EditItemAction += (editingItem) => OnEditItem(editingItem);

            MenuItems.MenuSelected += (menu) => MenuItemTapped(menu);
            HeaderView.SearchItemClicked += () => SearchCustomer();
            EmptyView.CreateButtonClicked += (obj, e) => OnAddItems(obj, e);
            // The cast assumes the control sending Unfocused is a Xamarin.Forms DatePicker.
            DocDueDate.CustomDatePicker.Unfocused += (obj, e) => OnChangeDelDate((obj as
                Xamarin.Forms.DatePicker).Date);
            _isFromDetails = IsFromDetails;
        }

        private void OnPickerSelectedIndexChanged(object sender, EventArgs eventArgs)
        {

        }

        private async void OnEditItem(SalesOrderItemModel item)
        {
            // The item page gets the selected partner's CardCode, so a business partner must be
            // set before any item is edited.
            var page = new CreateSalesOrderItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
            page.SalesItemSelected += (editingItem, tax) => ViewModel.OnEditSalesItem(editingItem, tax);

            await Navigation.PushAsync(page);
        }
        private async void OnSuccessResult(ResourceClient<object> result)
        {
            // A page opened from details just confirms the save and goes back.
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                var display = await DisplayAlert("Success", $"{result.Message} View sales order?", 
                    "View Details", "Cancel");
                if (display)
                {
                    // Drops the topmost stack entry before pushing, so the details page takes its
                    // place rather than stacking above it.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    // Falls back to an empty id when the result data is not a SalesOrderModel.
                    string objId = (result.Data as SalesOrderModel)?.Id ?? "";
                    await Navigation.PushAsync(new DaltaLio.Views.Sales.SalesOrder.Submission.SalesOrderDetailsPage(objId, "", false));
                }
                else
                {
                    await Navigation.PopAsync();
                }

            }
        }
    }
}
