/*
 * Shows the HR home screen. It shows or hides a blur overlay whenever the floating action menu
 * opens or closes, and it sends taps on option tiles to the matching HR sub-page. Taps are handled
 * one at a time through a flag, so only one page push runs at once.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.Common;
using DaltaLio.CustomRenderer.Fab;
using DaltaLio.ViewModels.HR;
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using System;
using DaltaLio.Models;
using DaltaLio.Controls.List;

namespace DaltaLio.Views.HR
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRHomePage : ContentPage
    {
        /// <summary>
        /// Cleared while a page push is being awaited, so taps that arrive in the meantime are
        /// ignored and a double tap cannot push two pages.
        /// </summary>
        bool _canNavigate = true;

        
        public HRHomePage()
        {
            InitializeComponent();

            FABMenu.OpenFabMenu += (showBlur) =>
            {
                ShowBlurInPage(showBlur);
            };

            OptionCollection.OnClickOption += (option) =>
            {
                OnMenuTapped(option);
            };
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        
        async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            // Every sub-page constructor receives this same empty list.
            var dummySourceList = new ObservableCollection<DaltaLio.Helpers.Enums.ModuleEnum>();

            if (_canNavigate)
            {
                _canNavigate = false;

                // An id that matches none of the four cases pushes nothing and only re-enables
                // navigation.
                switch (optionModel.OptionClassId)
                {
                    case "Leave":
                        await Navigation.PushAsync(new Leave.LeaveOptionPage(dummySourceList));

                        break;

                    case "Claim":
                        await Navigation.PushAsync(new Claim.ClaimOptionPage(dummySourceList));

                        break;

                    case "Payroll":
                        await Navigation.PushAsync(new Payroll.PayrollPage(dummySourceList));
                        break;

                    case "Attendance":
                        await Navigation.PushAsync(new Attendance.AttendanceOptionPage(dummySourceList));
                        break;
                }

                // Set again only after the awaited push completes.
                _canNavigate = true;
            }
        }
    }
}
