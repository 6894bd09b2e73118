/*
 * Drives the page for creating a proforma invoice, which starts blank, as a copy of an existing
 * proforma invoice, or prefilled from a sales order. Each constructor builds the view model, then
 * Initialize binds the header and subscribes to view and view-model events. Submit results from
 * the view model go to SubmitResult with OnSuccessResult as the success handler, and item edits
 * open an item page whose selection is sent back to the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Create;
using DaltaLio.Views.Sales.ProfomaInvoice.Submission;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Create
{
    public partial class CreateProformaInvoicePage : CreateSalesViewPage<CreateProformaInvoiceViewModel, InvoiceApplicationModel, InvoiceItemModel>
    {
        /// <summary>
        /// Copies orderModel only when forDuplicate is true and orderModel is non-null; any other
        /// combination loads items through OnLoadItem instead.
        /// </summary>
        public CreateProformaInvoicePage(string applicationId = "", bool IsFromDetails = false, bool forDuplicate = false, ProformaInvoiceModel orderModel = null) : base(new CreateProformaInvoiceViewModel(applicationId, forDuplicate))
        {
            Initialize();
            if (forDuplicate && orderModel != null)
            {
                ViewModel.CopyToData(orderModel);
            }
            else
            {
                ViewModel.OnLoadItem();
            }
            _isFromDetails = IsFromDetails;
        }

        /// <summary>
        /// Prefills from a sales order and does not set _isFromDetails here.
        /// </summary>
        public CreateProformaInvoicePage(SalesOrderModel orderModel) : base(new CreateProformaInvoiceViewModel("", false))
        {
            Initialize();
            ViewModel.CopyToData(orderModel);
        }

        private void Initialize()
        {
            InitializeComponent();
            HeaderView.CustomFrame.BindingContext = ViewModel;
            // Passes OnSuccessResult as the callback SubmitResult uses for a successful submit.
            ViewModel.SubmitActions += result => SubmitResult(result, OnSuccessResult);
            ViewModel.GetDataActions += GetDataResult;
            ViewModel.EditItemAction += OnEditItem;
            MenuItems.MenuSelected += MenuItemTapped;
            HeaderView.SearchItemClicked += () => SearchCustomer();
            EmptyView.CreateButtonClicked += OnAddItems;
        }

        private async void OnEditItem(InvoiceItemModel item)
        {
            // Reads CardCode from BusinessPartnerModel, so a null partner throws here.
            var page = new CreateProformaInvoiceItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
            // The tax argument is ignored; only the edited model reaches the view model.
            page.SalesItemSelected += (model, tax) =>
            {
                ViewModel.OnEditItem(model);
            };
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Codes to run when item is saved successfully
        /// </summary>
        public async void OnSuccessResult(ResourceClient<object> result)
        {
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                var confirm = await DisplayAlert("Success", $"{result.Message} View invoice?", "View Details", "Cancel");
                if (confirm)
                {
                    // Removes the top page of the stack, so going back from the details page skips
                    // this form.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    // Falls back to an empty Id when Data is not a ProformaInvoiceModel.
                    var orderId = (result.Data as ProformaInvoiceModel)?.Id ?? "";
                    var route = DetailApprovalRouteModel.Default(orderId);
                    route.Tag = result.Data as ProformaInvoiceModel ?? new ProformaInvoiceModel { Id = orderId };
                    await Navigation.PushAsync(new ProformaInvoiceDetailsPage(route));
                }
                else
                    await Navigation.PopAsync();
            }
        }
    }
}
