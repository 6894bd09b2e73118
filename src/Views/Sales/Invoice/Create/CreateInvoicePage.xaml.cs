/*
 * Drives the screen for creating a sales invoice, either new, duplicated from an existing invoice,
 * or copied from a sales order. Each constructor builds a CreateInvoiceViewModel, then either
 * copies the source model into it or loads its items. Initialize then wires view-model and view
 * events to this page's handlers. Item editing and proforma selection push child pages whose
 * callbacks feed results back into the view model. After a successful submit, the page either
 * returns to the previous page or replaces itself with the new invoice's details page.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.Invoice.Create;
using DaltaLio.Views.Sales.Invoice.Submission;
using DaltaLio.Views.Sales.ProfomaInvoice.Selection;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Invoice.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateInvoicePage : CreateSalesViewPage<CreateInvoiceViewModel, InvoiceApplicationModel, InvoiceItemModel>
    {
        /// <summary>
        /// If forDuplicate is true but orderModel is null, nothing is copied and OnLoadItem runs
        /// instead.
        /// </summary>
        public CreateInvoicePage(string applicationId = "", bool IsFromDetails = false, bool forDuplicate = false, InvoiceModel orderModel = null) : base(new CreateInvoiceViewModel(applicationId, forDuplicate))
        {
            InitializeComponent();
            Initialize();
            // OnSuccessResult reads _isFromDetails to choose between simply returning and offering
            // the details page.
            _isFromDetails = IsFromDetails;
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
        /// copy
        /// </summary>
        public CreateInvoicePage(Models.Sales.SalesOrder.SalesOrderModel orderModel) : base(new CreateInvoiceViewModel("", false))
        {
            InitializeComponent();
            Initialize();
            ViewModel.CopyToData(orderModel);
        }

        /// <summary>
        /// Must run after InitializeComponent, because it uses HeaderView, MenuItems and EmptyView.
        /// Calling it again would subscribe every handler twice.
        /// </summary>
        private void Initialize()
        {
            HeaderView.CustomFrame.BindingContext = ViewModel;
            // SubmitResult receives OnSuccessResult as its success callback.
            ViewModel.SubmitActions += (result) => SubmitResult(result, (a) =>
            {
                OnSuccessResult(a);
            });
            ViewModel.GetDataActions += (result) => GetDataResult(result);
            ViewModel.EditItemAction += (item) => OnEditItem(item);

            MenuItems.MenuSelected += (menu) => MenuItemTapped(menu);
            HeaderView.SearchItemClicked += () => SearchCustomer();
            EmptyView.CreateButtonClicked += (obj, e) => OnAddItems(obj, e);
        }

        private async void OnEditItem(InvoiceItemModel item)
        {
            CreateInvoiceItemPage page = new CreateInvoiceItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
            // The tax argument is ignored; only the edited item is passed back to the view model.
            page.SalesItemSelected += (item, tax) =>
            {
                ViewModel.OnEditItem(item);
            };
            await Navigation.PushAsync(page);
        }

        private async void OnSelectProformaInvoices(object sender, EventArgs eventArgs)
        {
            // Proforma selection stops here when CheckCustomer returns false, since the selection
            // page is filtered by the partner's CardCode.
            if (!await CheckCustomer())
                return;
            ProformaInvoiceSelectPage productSelect = new ProformaInvoiceSelectPage(ViewModel.BusinessPartnerModel.CardCode);
            productSelect.MultipleItemSelected += (item) =>
            {
                ViewModel.OnAddProformaInvoice(item);
            };
            await Navigation.PushAsync(productSelect);
        }


        public async void OnSuccessResult(ResourceClient<object> result)
        {
            if (_isFromDetails)
            {
                await this.DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                if (await this.DisplayAlert("Success", $"{result.Message} View sales invoice?", "View Details", "Cancel"))
                {
                    // Removes the top page of the stack before pushing the details page, so going
                    // back from details skips the create form.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    // When Data is not an InvoiceModel, id becomes "" and the route Tag is a new
                    // InvoiceModel with that empty Id.
                    string id = (result.Data as InvoiceModel)?.Id ?? "";
                    var detailRoute = DetailApprovalRouteModel.Default(id);
                    detailRoute.Tag = result.Data as InvoiceModel ?? new InvoiceModel() { Id = id };
                    await Navigation.PushAsync(new InvoiceDetailsPage(detailRoute));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }

        }

    }
}
