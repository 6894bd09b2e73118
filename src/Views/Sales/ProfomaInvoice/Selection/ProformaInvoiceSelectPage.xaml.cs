/*
 * Lists proforma invoices for a business partner code in an infinite-scrolling view and returns
 * the chosen ones to the caller. Taps are handed to the view model's ToggleSingleSelection, and
 * when the view model raises its MultipleItemSelected, SubmitSelectedItems forwards the items and
 * closes the page.
 */
using DaltaLio.ListItems.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Selection;
using DaltaLio.Views.Common;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Selection
{
    public partial class ProformaInvoiceSelectPage : BaseListViewPage<ProformaInvoiceSelectionViewModel>
    {
        /// <summary>
        /// The caller sets this before submission; if it is null, the items go nowhere but the page
        /// still closes.
        /// </summary>
        public Action<List<ProformaInvoiceModel>> MultipleItemSelected;

        public ProformaInvoiceSelectPage(string bpCode) : base(new ProformaInvoiceSelectionViewModel(bpCode))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            ViewModel.MultipleItemSelected += SubmitSelectedItems;
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                return new ProformaInvoiceSelectionCell();
            });
        }

        public override void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is null)
                return;

            // The cast assumes every list item is a ProformaInvoiceModel; any other type throws
            // InvalidCastException.
            var item = (ProformaInvoiceModel)e.Item;
            ViewModel.ToggleSingleSelection(item);
        }

        public async void SubmitSelectedItems(List<ProformaInvoiceModel> items)
        {
            try
            {
                MultipleItemSelected?.Invoke(items);
                // The items are forwarded before the pop, so the handler runs while this page is
                // still on the navigation stack.
                await Navigation.PopAsync();
            } catch (Exception)
            {

            }
        }
    }
}
