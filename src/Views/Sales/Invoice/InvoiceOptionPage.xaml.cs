/*
 * Shows the option menu for the SI module and opens the page that matches the tapped option. The
 * constructor binds a badge view model and subscribes to option taps, which all go to one handler.
 * A flag lets only one tap navigate at a time.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.CustomRenderer.Fab;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels;
using DaltaLio.Views.Sales.Invoice.Approval;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.Invoice.Submission;
using DaltaLio.Helpers;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.Views.Sales.Invoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceOptionPage : ContentPage
    {
        /// <summary>
        /// Set false while a push is awaited, so quick repeated taps can't stack duplicate pages.
        /// </summary>
        private bool _canNavigate;
        readonly MenuOptionsBadgeViewModel vm;

        public InvoiceOptionPage()
        {
            _canNavigate = true;
            InitializeComponent();
            // The view model is also kept in a field so the approval option can read its start
            // date.
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.SI);
            OptionCollection.OnClickOption += (option) => OnMenuTapped(option);
        }

        async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                // Case guards are used because page ids come from method calls, not constants; an
                // unmatched id navigates nowhere.
                switch (optionModel.OptionClassId)
                {
                    case var _ when optionModel.OptionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CREATE_SI):
                        await Navigation.PushAsync(new CreateInvoicePage("", false, false, null));
                        break;
                    case var _ when optionModel.OptionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION):
                        await Navigation.PushAsync(new InvoiceSubmissionMonthPage());
                        break;
                    case var _ when optionModel.OptionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL):
                        // If no badge model is loaded, the approval page receives null.
                        await Navigation.PushAsync(new InvoiceApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
                        break;
                }

                // Re-enabled only after the awaited push finishes.
                _canNavigate = true;
            }
        }
    }
}
