/*
 * Code-behind for a tabbed Frame that binds itself to a new StatutoryViewModel. When a tab is
 * tapped, OnTabChanged highlights that tab's frame and passes its ClassId to the view model's
 * SelectedTab.
 */
using DaltaLio.ViewModels.HR.Payroll;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Payroll
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatutoryPage : Frame
    {
        StatutoryViewModel vm;
        public StatutoryPage()
        {
            InitializeComponent();

            // The view model is also kept in vm, so OnTabChanged can set SelectedTab without
            // casting BindingContext.
            BindingContext = vm = new StatutoryViewModel();
        }

        public void OnTabChanged(object sender, EventArgs e)
        {
            // The cast throws unless sender is a Frame. An unmatched ClassId leaves all four
            // frames white but still sets SelectedTab.
            string tab = ((Frame)sender).ClassId;

            frame_epf.BackgroundColor = tab == "epf" ? Color.FromHex("F4F9FE") : Color.White;
            frame_socso.BackgroundColor = tab == "socso" ? Color.FromHex("F4F9FE") : Color.White;
            frame_eis.BackgroundColor = tab == "eis" ? Color.FromHex("F4F9FE") : Color.White;
            frame_tax.BackgroundColor = tab == "tax" ? Color.FromHex("F4F9FE") : Color.White;

            frame_epf.BorderColor = tab == "epf" ? Color.LightGray : Color.White;
            frame_socso.BorderColor = tab == "socso" ? Color.LightGray : Color.White;
            frame_eis.BorderColor = tab == "eis" ? Color.LightGray : Color.White;
            frame_tax.BorderColor = tab == "tax" ? Color.LightGray : Color.White;

            vm.SelectedTab = tab;
        }
    }
}
