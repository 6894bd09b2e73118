using System;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter;

namespace DaltaLio.Views.Sales
{
    /// <summary>
    /// Base page for editing one line of a sales document; the subclass hands the edited line
    /// back through SalesItemSelected with its tax amount.
    /// </summary>
    public class CreateSalesItemViewPage<T, I> : BaseViewPage<T>
        where T : CreateSalesItemViewModel<I>
        where I : SalesOrderItemModel
    {
        protected string _bpCode;

        public Action<I, decimal> SalesItemSelected;

        public CreateSalesItemViewPage(T viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// A picked item needs its description, a unit of measure and a quantity above zero; with
        /// no item picked the page may close without handing a line back.
        /// </summary>
        protected bool ValidateItem()
        {
            var item = ViewModel.SalesOrderItemModel;
            if (item?.ItemCode == null)
            {
                return true;
            }

            if (string.IsNullOrEmpty(item.ItemName) || item.UomValue == null)
            {
                DisplayAlert("Sales Item", "Please fill out required fields.", "OK");
                return false;
            }

            if (ViewModel.Quantity <= 0)
            {
                DisplayAlert("Sales Item", "Quantity should be more than 0.", "OK");
                return false;
            }

            return true;
        }

        protected async void OnSelectTaxCode(object sender, EventArgs eventArgs)
        {
            var page = new ReusableFilterPage(ViewModel.TaxCodes, "Select Tax Code", false, false, false);
            page.UpdateSelectedItem += selected => ViewModel.SelectedTaxCode = selected;
            await Navigation.PushModalAsync(page, false);
        }

        protected async void OnSelectUom(object sender, EventArgs eventArgs)
        {
            var page = new ReusableFilterPage(ViewModel.Uoms, "Select UOM", false, false, false);
            page.UpdateSelectedItem += selected => ViewModel.SelectedUOM = selected;
            await Navigation.PushModalAsync(page, false);
        }

        protected async void OnSelectAccountCode(object sender, EventArgs eventArgs)
        {
            var page = new ReusableFilterPage(ViewModel.AccountCodes, "Select Account Code", false, false, false);
            page.UpdateSelectedItem += selected => ViewModel.SelectedAccountCode = selected;
            await Navigation.PushModalAsync(page, false);
        }
    }
}
