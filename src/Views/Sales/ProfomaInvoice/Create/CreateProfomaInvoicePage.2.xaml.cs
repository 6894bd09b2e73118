/*
 * Private handlers for the proforma invoice creation page, each forwarding its event or result to
 * a method of the CreateSalesViewPage base or to the view model, so the page's real behaviour
 * lives in those shared methods.
 */
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Create;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Common;
using DaltaLio.RestApiClient;
using System;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Create
{
    public partial class CreateProformaInvoicePage : CreateSalesViewPage<CreateProformaInvoiceViewModel, InvoiceApplicationModel, InvoiceItemModel>
    {
        private void OnSubmitResult(ResourceClient<object> result)
        {
            // OnSuccessResult is handed to SubmitResult as a callback, so success handling runs
            // only when SubmitResult invokes it.
            SubmitResult(result, new Action<ResourceClient<object>>(submitted =>
            {
                OnSuccessResult(submitted);
            }));
        }

        /// <summary>
        /// Unlike OnSubmitResult, this calls OnSuccessResult directly without passing through
        /// SubmitResult.
        /// </summary>
        private void OnSubmitSuccess(ResourceClient<object> result)
        {
            OnSuccessResult(result);
        }

        private void OnGetDataResult(ResourceClient<object> result)
        {
            GetDataResult(result);
        }

        private void OnItemEdit(InvoiceItemModel item)
        {
            OnEditItem(item);
        }

        private void OnMenuItemTapped(NavigationMenuModel menu)
        {
            MenuItemTapped(menu);
        }

        private void OnSearchCustomer()
        {
            SearchCustomer();
        }

        private void OnAddItemsClicked(object obj, EventArgs e)
        {
            OnAddItems(obj, e);
        }

        private void OnItemTaxChanged(InvoiceItemModel item, decimal tax)
        {
            // The tax argument is not read; the item goes to the view model's OnEditItem, not the
            // page-level OnEditItem that OnItemEdit calls.
            ViewModel.OnEditItem(item);
        }
    }
}
