/*
 * Builds the leave module's menu page. The constructor creates a view model for the leave module,
 * shows an "Absence" tab only in one customer build, links the floating action menu to a blur
 * overlay, and sends taps on menu options to the matching leave page. A tap is matched by
 * comparing the option's class id with the id of each page. A flag ignores further taps while a
 * push is in progress.
 */
using DaltaLio.CustomRenderer.Fab;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views.HR.Leave.Approval;
using DaltaLio.Views.HR.Leave.Create;
using DaltaLio.Views.HR.Leave.Submission;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveOptionPage
    {
        /// <summary>
        /// Cleared before a push and set again only after the awaited push returns, so taps during
        /// that await do nothing.
        /// </summary>
        private bool _canNavigate;

        /// <summary>
        /// Kept in a field so the approval branch can read the badge model's approval start date.
        /// </summary>
        MenuOptionsBadgeViewModel vm;
        public LeaveOptionPage(ObservableCollection<ModuleEnum> modules)
        {
            _canNavigate = true;

            InitializeComponent();
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.LEAVE);

            // The same customer check decides whether the tab is created below, so for other
            // customers the tab bar stays hidden and empty.
            TabBarItems.IsVisible = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;

            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                var tabItem = new Controls.TabItem("Absence", modules);
                TabBarItems.Children.Add(tabItem);
            }

            // The menu reports whether it opened, and the page shows or hides the blur to match.
            FABMenu.OpenFabMenu += showBlur => ShowBlurInPage(showBlur);
            FABMenu.UpdateMenu(modules);

            OptionCollection.OnClickOption += option => OnMenuTapped(option);
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                var optionClassId = optionModel.OptionClassId;


                // An id matching none of the five pages pushes nothing, and the flag is simply set
                // again.
                if (optionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_LEAVE))
                {
                    await Navigation.PushAsync(new ApplyLeavePage(null, false));
                }
                else if (optionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_LIEU))
                {
                    await Navigation.PushAsync(new ApplyLeaveLieuPage(null, false));
                }
                else if (optionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION))
                {
                    await Navigation.PushAsync(new LeaveSubmissionPage());
                }
                else if (optionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL))
                {
                    // Passes null as the start date if the badge model has not been loaded yet.
                    await Navigation.PushAsync(new LeaveApprovalListPage(vm.MenuBadgeModel?.ApprovalStartDate));
                }
                else if (optionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.LEAVE_SUMMARY))
                {
                    await Navigation.PushAsync(new LeaveBalancePage());
                }

                _canNavigate = true;
            }
        }
    }
}
