/*
 * Shows one customer's aging entries for a single month and opens an invoice detail page for a
 * tapped row. The view model built from the customer and month data is both the binding context
 * and the state the scroll handler updates, while a flag blocks repeated navigation during a push.
 */
using DaltaLio.ListItems.Sales.CustomerAging;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CustomerAging;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Sales.CustomerAging;
using DaltaLio.Views.Sales.Invoice.Submission;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CustomerAging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerDetailByMonth : ContentPage
    {
        private CustomerAgingDetailByMonthViewModel vm;
        /// <summary>
        /// False while an invoice page push is awaited, so a second tap in that window is ignored.
        /// </summary>
        private bool _canNavigate;
        public CustomerDetailByMonth(CustomerAgingModel _customerAgingModel, CustomerAgingMonthDetailModel _monthData)
        {
            _canNavigate = true;
            InitializeComponent();
            BindingContext = vm = new CustomerAgingDetailByMonthViewModel(_customerAgingModel, _monthData);
        }

        void MyListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Pull-to-refresh is switched back on only when the list reaches the very top (offset
            // 0).
            if(e.ScrollY == 0 )
            {
                if(!vm.EnableRefreshing)
                {
                    vm.EnableRefreshing = true;
                }
            }
        }

        async void Handle_ItemTapped(object sender, EventArgs eventArgs)
        {
            // The tap is handled only when the sender is an aging cell bound to a
            // CustomerAgingModel and no push is pending.
            if (((sender as CustomerAgingByMonthCell)?.BindingContext is CustomerAgingModel item) && _canNavigate)
            {
                _canNavigate = false;

                DetailApprovalRouteModel dataSource;
                dataSource = DetailApprovalRouteModel.Default(item.Id);
                // The invoice total comes from the aging amount, not from a separate invoice
                // total.
                dataSource.Tag = new InvoiceModel
                {
                    Id = item.Id,
                    CardCode = item.CardCode,
                    CardName = item.CardName,
                    Currency = item.Currency,
                    TotalAmount = item.AgingAmount
                };

                await Navigation.PushAsync(new InvoiceDetailsPage(dataSource));
                // Taps are accepted again only after the push has completed.
                _canNavigate = true;

            }
        }
    }
}
