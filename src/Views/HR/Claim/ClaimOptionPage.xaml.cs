/*
 * Shows the claim module's menu and pushes the page for whichever option the user taps. The
 * constructor builds a badge view model for the claim module and uses it as the binding context.
 * For the DaltaLio customer it adds a Claim tab, and it hands the same module list to the floating
 * menu. Opening or closing that menu shows or hides a blur overlay. Tapped options go through a
 * flag that lets only one navigation run at a time.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views.HR.Claim;
using DaltaLio.Views.HR.Claim.Approval;
using DaltaLio.Views.HR.Claim.Create.BatchClaim;
using DaltaLio.Views.HR.Claim.Submission;
using Xamarin.Forms;

namespace DaltaLio.Views.HR.Claim
{
    public partial class ClaimOptionPage : ContentPage
    {
        /// <summary>
        /// Cleared while a push is being awaited, so taps made during navigation are dropped rather
        /// than stacking duplicate pages.
        /// </summary>
        private bool _canNavigate = true;
        /// <summary>
        /// Kept as a field so the tap handler can read the badge model's approval start date.
        /// </summary>
        private MenuOptionsBadgeViewModel vm;
        
        public ClaimOptionPage(ObservableCollection<ModuleEnum> modules)
        {
            InitializeComponent();

            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.CLAIM);

            // The tab bar and its single Claim tab exist only for the DaltaLio customer; other
            // editions leave the row hidden and empty.
            TabBarItems.IsVisible = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;

            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                var tab = new Controls.TabItem("Claim", modules);
                TabBarItems.Children.Add(tab);
            }

            // The floating menu reports open or close with a boolean, and the blur overlay follows
            // it.
            FABMenu.OpenFabMenu += showBlur =>
            {
                ShowBlurInPage(showBlur);
            };
            
            FABMenu.UpdateMenu(modules);
            
            OptionCollection.OnClickOption += (option) =>
            {
                OnMenuTapped(option);
            };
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

                // Matched against each known page id in turn; an id that matches none pushes
                // nothing and re-enables taps at once.
                var pageId = optionModel.OptionClassId;

                if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_BATCH_CLAIM))
                {
                    await Navigation.PushAsync(new BatchClaimListPage());
                }
                else if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_CLAIM))
                {
                    await Navigation.PushAsync(new SelectBatchPage(false));
                }
                else if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION))
                {
                    await Navigation.PushAsync(new ClaimSubmissionPage());
                }
                else if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL))
                {
                    // If the badge model has not loaded yet, null is passed as the start date.
                    await Navigation.PushAsync(new ClaimApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
                }
                // Move to Claim Summary
                else if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CLAIM_SUMMARY))
                {
                    await Navigation.PushAsync(new ClaimSummaryPage());
                }

                // Reached only after the awaited push finishes, so the guard spans the whole
                // transition.
                _canNavigate = true;
            }
        }
    }
}
