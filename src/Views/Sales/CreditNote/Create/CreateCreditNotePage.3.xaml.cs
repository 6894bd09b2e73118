/*
 * Routes the credit note page's callbacks to shared handlers on the generic sales page base or to
 * the view model, so each delegate passes a result, item, menu entry or click on to common logic.
 */
using DaltaLio.Controls.Bin.ItemDetailsBody;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Providers.Sales.CreditNote;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.CreditNote;
using DaltaLio.ViewModels.Sales.CreditNote.Create;
using DaltaLio.Views.Common;
using System;
using Xamarin.Forms;

namespace DaltaLio.Views.Sales.CreditNote.Create
{
    public partial class CreateCreditNotePage : CreateSalesViewPage<CreateCreditNoteViewModel,
        CreditNoteApplicationModel, CreditNoteItemModel>
    {
        #region Success || Failed Result
        /// <summary>
        /// Failed results still go through SubmitResult, which gets OnSuccessResult as its
        /// continuation, rather than going straight to the success path.
        /// </summary>
        private void OnFailed(ResourceClient<object> result) => SubmitResult(result, a => OnSuccessResult(a));

        private void OnSuccess(ResourceClient<object> result) => OnSuccessResult(result);

        private void OnDataResult(ResourceClient<object> result) => GetDataResult(result);

        #endregion

        private void OnEditBinItem(CreditNoteItemModel item) => OnEditItem(item);

        private void OnMenuItemTapped(NavigationMenuModel menu) => MenuItemTapped(menu);

        private void OnSearchCustomer() => SearchCustomer();

        private void OnManageItemClickEvent(object obj, EventArgs e) => OnAddItems(obj , e);

        /// <summary>
        /// Unlike OnEditBinItem, this passes the item to the view model's OnEditItem, not the
        /// page's own.
        /// </summary>
        private void OnZeroTaxInclusive(CreditNoteItemModel item, decimal tax) => 
            ViewModel.OnEditItem(item);
    }
}
