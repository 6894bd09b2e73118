/*
 * Shows the purchase-requisition menu and, when an option is tapped, pushes the matching page onto
 * the navigation stack. The binding context is a badge view model built for the PR module, and it
 * supplies the approval start date. A flag blocks further taps while a push is awaited.
 */
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.PurchaseRequisition.Approval;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using DaltaLio.Views.Sales.PurchaseRequisition.Submission;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequisitionOptionPage : ContentPage
    {
        /// <summary>
        /// Set false during an awaited push, so a second tap cannot start another push before the
        /// first one completes.
        /// </summary>
        bool _canNavigate;
        MenuOptionsBadgeViewModel vm;

        public PurchaseRequisitionOptionPage()
        {
            _canNavigate = true;
            InitializeComponent();
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.PR);

            OptionCollection.OnClickOption += (option) => OnMenuTapped(option);
        }

        async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                string option = optionModel.OptionClassId;
                // The tapped option's class id is compared with each page id in turn. An id that
                // matches none pushes nothing and only resets the flag.
                if (option == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CREATE_PR))
                    await Navigation.PushAsync(new CreatePurchaseRequisitionPage("", false, false));
                else if (option == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION))
                    await Navigation.PushAsync(new PurchaseRequisitionSubmissionPage());
                else if (option == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL))
                    await Navigation.PushAsync(new PurchaseRequisitionApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));

                _canNavigate = true;
            }
        }
    }
}
