/*
 * Turns a tap on a Frame into a MessagingCenter "UpdateSalesInfo" broadcast whose flag says
 * whether monthly sales were chosen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using DaltaLio.Helpers.Amount;

namespace DaltaLio.Views.General.Dashboard.melranix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesInfoDashboardView : ContentView
    {
        public SalesInfoDashboardView()
        {
            InitializeComponent();
        }


        void OnMonthlyYearlyTapped(object sender, EventArgs eventArgs)
        {
            // The cast throws if the sender is not a Frame.
            string param = ((Frame)sender).ClassId;

            // Any ClassId other than "monthly", including null, sends false.
            MessagingCenter.Send(this, "UpdateSalesInfo", param == "monthly" ? true : false);
        }
    }
}
