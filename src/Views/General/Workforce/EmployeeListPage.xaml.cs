/*
 * Shows a list of employees in which tapping a row opens either the signed-in user's own profile
 * or a details page for that employee, and remembers the tapped row. A select button can then send
 * that remembered row through MessagingCenter and return to the previous page. The constructor
 * connects the floating menu's blur overlay and adds a tab bar only for one customer build.
 * Scrolling back to the top turns pull-to-refresh back on.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.General.Workforce;
using DaltaLio.Views.MyProfile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Workforce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeListPage : ContentPage
    {
        /// <summary>
        /// Stays null until a row is tapped, and while it is null SelectEmployeeClicked does
        /// nothing.
        /// </summary>
        public EmployeeDetailsModel SelectedEmployeeDetail;

        private EmployeeListPageViewModel vm;

        bool isSearching;
        ObservableCollection<ModuleEnum> Modules { set; get; }

        public EmployeeListPage(ObservableCollection<ModuleEnum> modules)
        {
            InitializeComponent();
            Modules = modules;

            BindingContext = vm = new EmployeeListPageViewModel();
            FABMenu.OpenFabMenu += (showBlur) => ShowBlurInPage(showBlur);

            FABMenu.UpdateMenu(modules);
            // The tab bar is shown and given its tab under the same customer check, so other
            // builds keep it hidden and empty.
            TabBarItems.IsVisible = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;
            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                var tab = new Controls.TabItem("", modules);
                TabBarItems.Children.Add(tab);
               
            }
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs ea)
        {
            var ed = (EmployeeDetailsModel)ea.Item;
            var code = ed.Code;
            // Only these seven fields are copied into the object handed to the details page.
            var employeeDetail = new EmployeeDetailsModel()
            {
                Id = ed.Id,
                Code = ed.Code,
                PersonalId = ed.PersonalId,
                Name = ed.Name,
                PersonalEmail = ed.PersonalEmail,
                Position = ed.Position,
                ProfilePhoto = ed.ProfilePhoto,
            };

            // A row whose code matches the session user's code opens the profile page instead of
            // the details page.
            if (ed.Code == SessionManager.GetCurrentUserCode)
            {
                Navigation.PushAsync(new MyProfilePage(Modules));
            }
            else
            {
                Navigation.PushAsync(new EmployeeDetailsPage(employeeDetail));
            }

            ((ListView)sender).SelectedItem = null;

            if (ed != null)
            {
                SelectedEmployeeDetail = ed;
            }
        }

        public void SelectEmployeeClicked(object sender, EventArgs ea)
        {
            if (SelectedEmployeeDetail != null)
            {
                // Subscribers to this message name receive the stored employee before the page is
                // popped.
                MessagingCenter.Send(this, "EmployeeListSelectionChanged", SelectedEmployeeDetail);
                Navigation.PopAsync();
            }
        }

        void MyListView_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            // The check only ever sets the flag to true, so scrolling away from the top leaves
            // refreshing as it was.
            if (e.ScrollY == 0 && !vm.EnableRefreshing)
            {
                vm.EnableRefreshing = true;
            }
        }
    }
}
