/*
 * Lets the user pick and save one credit note line item, then returns to the previous page. The
 * constructor hands a copy of the item to the view model, subscribes to its results, loads items
 * and wires the primary button to save. Search opens the sales item list, and a chosen item
 * replaces the view model's item along with its price. Save checks the item and raises
 * SalesItemSelected only when an item code is set, then closes the page.
 */
using DaltaLio.Models;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.CreditNote.Create;
using DaltaLio.Views.Sales.SalesItems;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCreditNoteItemPage : CreateSalesItemViewPage<CreateCreditNoteItemViewModel, CreditNoteItemModel>
    {
        /// <summary>
        /// The view model edits a new CreditNoteItemModel built from item, with TempId set from
        /// item.
        /// </summary>
        public CreateCreditNoteItemPage(CreditNoteItemModel item = null) : base(new CreateCreditNoteItemViewModel(new CreditNoteItemModel(item) { TempId = item.TempId}))
        {
            InitializeComponent();

            // Subscribed before OnLoadItems so any result raised while loading reaches
            // GetDataResult.
            ViewModel.GetActions += (result) => GetDataResult(result);
            ViewModel.OnLoadItems();

            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnSaveItemTapped(sender, args);
        }

        private async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            var page = new SalesItemsListPage(false, null, null, true, _bpCode);
            page.SalesItemSelected += (item) =>
            {
                ViewModel.UpdateSalesOrderItem(new CreditNoteItemModel(item), item.Price);
            };
            await Navigation.PushAsync(page);
        }

        private async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (!ValidateItem())
                return;

            // With no item code the page still closes, but listeners are not told of any item.
            if (ViewModel.SalesOrderItemModel?.ItemCode != null)
            {
                SalesItemSelected?.Invoke(ViewModel.SalesOrderItemModel, ViewModel.TaxCodeAmount);
            }

            await Navigation.PopAsync();
        }
    }
}
