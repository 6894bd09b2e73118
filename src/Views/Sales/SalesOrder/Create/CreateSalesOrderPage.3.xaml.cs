/*
 * Wires this sales-order page's event callbacks to the shared handlers of its generic sales base
 * page and to its view model, mostly passing each argument straight through.
 */
using System;
using DaltaLio.Controls.EmptyView;
using DaltaLio.Controls.Sales.Transaction;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ValueConverters;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.SalesOrder.Create;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateSalesOrderPage : CreateSalesViewPage<CreateSalesOrderViewModel, SalesOrderModel, SalesOrderItemModel>
    { 
        /// <summary>
        /// SubmitResult gets OnSuccessResult as its follow-up callback, while OnSuccessSubmitted
        /// calls OnSuccessResult directly on the result.
        /// </summary>
        private void OnItemSubmitted(ResourceClient<object> result) => SubmitResult(result, a => OnSuccessResult(a));
        private void OnSuccessSubmitted(ResourceClient<object> result) => OnSuccessResult(result);

        private void OnGetResultData(ResourceClient<object> result) => GetDataResult(result);
        private void OnItemEdit(SalesOrderItemModel editingItem)
        {
            OnEditItem(editingItem);
        }

        private void OnMenuItemSelected(NavigationMenuModel menu)
        {
            MenuItemTapped(menu);
        }

        private void OnSearchCustomer()
        {
            SearchCustomer();

        }

        private void OnItemAdding(object obj, EventArgs e)
        {
            OnAddItems(obj, e);
        }

        /// <summary>
        /// The sender is cast to DatePicker, and only its selected Date is passed on, which
        /// resolves to the overload taking that date rather than to this handler.
        /// </summary>
        private void OnChangeDelDate(object obj, FocusEventArgs e)
            => OnChangeDelDate((obj as DatePicker).Date);

        /// <summary>
        /// This handler goes to the view model rather than the base page, passing the edited line
        /// together with the tax value.
        /// </summary>
        private void OnUpdatePriceLine(SalesOrderItemModel item, decimal tax)
        {
            ViewModel.OnEditSalesItem(item, tax);
        }
    }
}
