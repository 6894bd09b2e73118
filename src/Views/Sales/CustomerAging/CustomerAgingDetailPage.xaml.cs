/*
 * Shows one customer's aging detail. The constructor wraps the passed model in a detail view
 * model, which becomes the page's binding context. Tapping a month cell opens a per-month page
 * built from that view model's customer and the tapped cell's month data.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using DaltaLio.ViewModels.Sales.CustomerAging;
using DaltaLio.ListItems.Sales.CustomerAging;
using DaltaLio.Models.Sales.CustomerAging;

namespace DaltaLio.Views.Sales.CustomerAging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingDetailPage : ContentPage
    {
        #region Properties
        CustomerAgingModel data;
        CustomerAgingDetailViewModel vm;
        #endregion

        public CustomerAgingDetailPage(CustomerAgingModel _data)
        {
            InitializeComponent();

            BindingContext = vm = new CustomerAgingDetailViewModel(_data);
        }


        #region Methods
        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Only taps raised by a detail cell navigate. Any other sender makes the cast
                // null, and the tap is ignored.
                var label = sender as CustomerAgingDetailCell;
                if (label != null)
                {
                    var getData = (CustomerAgingMonthDetailModel)label.BindingContext;
                    await Navigation.PushAsync(new CustomerDetailByMonth(vm.CustomerAgingModel, getData));

                }

            }
            catch (Exception) { }
        }
        #endregion
    }
}
