/*
 * Lets the user pick an employee from a searchable list whose binding context is a new
 * ReliefStaffListSelectionViewModel. Tapping a row stores the employee and sends it through
 * MessagingCenter under "EmployeeListSelectionChanged", then leaves the page. The select button
 * repeats that send for the stored employee. Entry text is forwarded to the view model's Search.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.General.Workforce;

namespace DaltaLio.Views.General.Workforce.Selection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchStaffListPage : ContentPage
    {
        ReliefStaffListSelectionViewModel vm;
        /// <summary>
        /// Set only by OnItemTapped, so SelectEmployeeClicked does nothing until a row has been
        /// tapped.
        /// </summary>
        EmployeeDetailsModel SelectedEmployeeDetail;
        public SearchStaffListPage()
        {
            InitializeComponent();
            BindingContext = vm = new ReliefStaffListSelectionViewModel();
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs ea)
        {
            EmployeeDetailsModel selectedEmployeeDetailsModel = ea.Item as EmployeeDetailsModel;
            if (selectedEmployeeDetailsModel == null)
                return;

            SelectedEmployeeDetail = selectedEmployeeDetailsModel;

            // Subscribers receive this page as sender and the tapped employee as the argument.
            MessagingCenter.Send(this, "EmployeeListSelectionChanged", SelectedEmployeeDetail);

            Navigation.RemovePage(this);
            Navigation.PopAsync();
        }

        public void SelectEmployeeClicked(System.Object sender, EventArgs ea)
        {
            if(SelectedEmployeeDetail != null)
            {
                MessagingCenter.Send(this, "EmployeeListSelectionChanged", SelectedEmployeeDetail);

                Navigation.RemovePage(this);
                Navigation.PopAsync();
            }
        }

        void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            var searchQuery = entry_search_employee.Text;
            vm.Search(searchQuery);

        }

        void MyListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Refreshing is switched on only when the list is scrolled to its very top, and this
            // handler never switches it off.
            if (e.ScrollY == 0 && !vm.EnableRefreshing)
            {
                vm.EnableRefreshing = true;
            }
        }

        async void OnBackTapped(object sender, EventArgs e)
            => await Navigation.PopAsync();
    }
}
