/*
 * Shows a searchable employee list bound to its own view model. Tapping an employee broadcasts
 * that employee through MessagingCenter and then leaves the page, so whichever page subscribed
 * gets the selection.
 */
using DaltaLio.ListItems.General.Workforce;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.General.Workforce;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DaltaLio.Views.General.Workforce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchEmployeeList : ContentPage
    {

        EmployeeListPageViewModel viewModel;
        EmployeeDetailsModel SelectedEmployeeDetail;
        public SearchEmployeeList()
        {
            InitializeComponent();
            // The same view model instance sits in the field and in BindingContext, so the XAML
            // bindings and this code share one state.
            BindingContext = viewModel = new EmployeeListPageViewModel();
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs ea)
        {
            EmployeeDetailsModel item = (EmployeeDetailsModel)ea.Item;
            if (item != null)
            {
                SelectedEmployeeDetail = item;
                // Subscribers only receive this message if they register with sender type
                // SearchEmployeeList, argument type EmployeeDetailsModel and this exact message
                // name.
                MessagingCenter.Send(this, "EmployeeListSelectionChanged", SelectedEmployeeDetail);
                Navigation.RemovePage(this);
                Navigation.PopAsync();

            }
        }
        private void OnCancelTapped(object sender, EventArgs e)
        {
        }
        private async void OnBackTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        public void EmployeeTask()
        {
        }
        
    }
}
