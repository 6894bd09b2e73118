/*
 * Edits one quotation line item. The constructor builds a view model around the given item, loads
 * its data and hooks up the save button. Searching opens a sales item list whose selection updates
 * the view model. Saving validates the item, updates the view model, reports the result and
 * returns to the previous page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.Quotation.Create;
using DaltaLio.Views.Sales.SalesItems;
using DaltaLio.Models.Sales.SalesOrder;

namespace DaltaLio.Views.Sales.Quotation.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateQuotationItemPage : CreateSalesItemViewPage<CreateQuotationItemViewModel, SalesOrderItemModel>
    {
        public CreateQuotationItemPage(string bpCode, SalesOrderItemModel item = null)
            : base(new CreateQuotationItemViewModel(new SalesOrderItemModel(item) { TempId = item.TempId }))
        {
            InitializeComponent();

            _bpCode = bpCode;

            // Subscribed before OnLoadItems so that any results the load reports reach
            // GetDataResult.
            ViewModel.GetActions += GetDataResult;

            ViewModel.OnLoadItems();

            CTABtns.SinglePrimaryBtn.Clicked += OnSaveItemTapped;
        }

        async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            var salesItemsListPage = new SalesItemsListPage(false, null, null, true, _bpCode);
            salesItemsListPage.SalesItemSelected += (item) =>
            {
                ViewModel.UpdateSalesOrderItem(new SalesOrderItemModel(item), item.Price);
            };

            // The item list stays on the navigation stack until a choice is made, which updates
            // this page's view model through the handler above.
            await Navigation.PushAsync(salesItemsListPage);
        }

        async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (!ValidateItem())
                return;

            ViewModel.UpdateQuo();

            // Listeners are only told about the save when an item code is set; in every case that
            // passes validation, the page still closes.
            if (ViewModel.SalesOrderItemModel?.ItemCode != null)
                SalesItemSelected?.Invoke(ViewModel.SalesOrderItemModel, ViewModel.TaxCodeAmount);

            await Navigation.PopAsync();
        }
    }
}
