/*
 * Thin forwarding members of the invoice creation page. Each private handler passes its arguments
 * unchanged to a page or view-model method, so callbacks and events can bind to these names while
 * the work stays in the target methods. Proforma invoices chosen for the invoice reach the view
 * model through OnAddProformaInvoice.
 */
using DaltaLio.Controls.EmptyView;
using DaltaLio.Controls.Sales;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels;
using DaltaLio.ViewModels.Sales.BusinessPartners;
using DaltaLio.ViewModels.Sales.Invoice.Create;
using DaltaLio.ViewModels.Sales.Transaction;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Invoice.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateInvoicePage : CreateSalesViewPage<CreateInvoiceViewModel, InvoiceApplicationModel, InvoiceItemModel>
    {
        /// <summary>
        /// SubmitResult receives a continuation rather than a method group. The lambda hands
        /// whatever SubmitResult passes back to OnSuccessResult, and that value's type picks the
        /// overload.
        /// </summary>
        private void SubmitAndHandleResult(ResourceClient<object> result) => SubmitResult(result, a => OnSuccessResult(a));

        /// <summary>
        /// Takes the same ResourceClient result as SubmitAndHandleResult but calls OnSuccessResult
        /// directly, with no submit step first.
        /// </summary>
        private void HandleSuccessResult(ResourceClient<object> result)
        {
            OnSuccessResult(result);
        }

        private void HandleDataResult(ResourceClient<object> result)
        {
            GetDataResult(result);
        }

        private void HandleEditItem(InvoiceItemModel item)
        {
            OnEditItem(item);
        }

        private void HandleMenuItemTapped(NavigationMenuModel menu)
        {
            MenuItemTapped(menu);
        }

        private void HandleSearchCustomer()
        {
            SearchCustomer();
        }

        private void HandleAddItems(object obj, EventArgs e)
        {
            OnAddItems(obj, e);
        }

        void OnEditItem(InvoiceItemModel item, decimal tax) => ViewModel.OnEditItem(item);

        /// <summary>
        /// Hands the whole list of proforma invoices to the view model in one call rather than one
        /// invoice at a time.
        /// </summary>
        private void OnSuccessResult(List<ProformaInvoiceModel> obj)
        {
            ViewModel.OnAddProformaInvoice(obj);
        }
    }
}
