/*
 * Menu page for the proforma invoice module that binds a badge view model for that module and
 * pushes the create, submission or approval page matching the tapped option's id, blocking further
 * taps while a push is awaited.
 */
using System;

using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views.Sales.ProfomaInvoice.Approval;
using DaltaLio.Views.Sales.ProfomaInvoice.Create;
using DaltaLio.Views.Sales.ProfomaInvoice.Submission;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DaltaLio.Helpers.Enums.PageNavigationsEnum;

namespace DaltaLio.Views.Sales.ProfomaInvoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfomaInvoiceOptionPage : ContentPage
    {
        /// <summary>
        /// Cleared while a push is awaited so repeated taps cannot stack duplicate pages, then set
        /// again once the push completes.
        /// </summary>
        bool _canNavigate = true;
        MenuOptionsBadgeViewModel vm;

        public ProfomaInvoiceOptionPage()
        {
            InitializeComponent();

            // Also kept in a field so the approval branch can read its badge data.
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageModules.PI);

            OptionCollection.OnClickOption += option => OnMenuTapped(option);
        }

        async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (!_canNavigate) return;

            _canNavigate = false;

            var OptionClassId = optionModel.OptionClassId;

            // An id matching none of the three page ids pushes nothing, and the flag is still
            // reset.
            if (OptionClassId == GetPageId(PageNavigations.CREATE_PI))
            {
                await Navigation.PushAsync(new CreateProformaInvoicePage("", false, false, null));
            }
            else if (OptionClassId == GetPageId(PageNavigations.SUBMISSION))
            {
                await Navigation.PushAsync(new ProformaInvoiceSubmissionMonthPage());
            }
            else if (OptionClassId == GetPageId(PageNavigations.APPROVAL))
            {
                // Passes null when the badge model has not been loaded yet.
                await Navigation.PushAsync(new ProformaInvoiceApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
            }

            _canNavigate = true;
        }
    }
}
