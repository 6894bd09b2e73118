/*
 * Shows the delivery-order menu, binding a badge view model for the DO module and listening for
 * option clicks from OptionCollection. Each click's OptionClassId is compared with the page ids
 * for create, submission and approval, and the matching page is pushed. A flag ignores further
 * clicks while a push is awaited.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.Sales.DeliveryOrder.Approval;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;

namespace DaltaLio.Views.Sales.DeliveryOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderOptionPage : ContentPage
    {
        /// <summary>
        /// Set false during a navigation so repeated taps cannot push duplicate pages.
        /// </summary>
        private bool _canNavigate = true;
        MenuOptionsBadgeViewModel vm;

        public DeliveryOrderOptionPage()
        {
            InitializeComponent();

            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.DO);

            this.OptionCollection.OnClickOption += (ButtonOptionModel option) => OnMenuTapped(option);
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                // An id matching no case pushes nothing and only resets the flag.
                switch(optionModel.OptionClassId)
                {
                    case var option when option == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CREATE_DO):
                        await Navigation.PushAsync(new CreateDeliveryOrderPage());
                        break;
                    case var option when option == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION):
                        await Navigation.PushAsync(new DeliveryOrderSubmissionMonthPage());
                        break;
                    case var option when option == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL):
                        // Passes null as the start date when no badge model is loaded.
                        await Navigation.PushAsync(new DeliveryOrderApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
                        break;
                }

                _canNavigate = true;
            }
        }
    }
}
