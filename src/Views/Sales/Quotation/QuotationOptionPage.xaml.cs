/*
 * Serves as the quotation module's menu page. It binds a badge view model created for the QUO
 * module and listens to the option collection's click event. Depending on the tapped option's
 * class id, it pushes the create, submission or approval page. A flag ignores further taps while a
 * push is being awaited.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Views.Sales.Quotation.Submission;
using DaltaLio.Views.Sales.Quotation.Approval;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.Views.Sales.Quotation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationOptionPage : ContentPage
    {
        #region Properties
        /// <summary>
        /// Cleared while a navigation push is awaited and set again once it completes, so repeated
        /// taps cannot push duplicate pages.
        /// </summary>
        bool _canNavigate;
        MenuOptionsBadgeViewModel vm = null;
        #endregion

        #region Constructor
        public QuotationOptionPage()
        {
            _canNavigate = true;
            InitializeComponent();

            // The view model is also kept in a field so the approval case can read its badge data.
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.QUO);

            OptionCollection.OnClickOption += (option) =>
            {
                OnMenuTapped(option);
            };
        }
        #endregion

        #region Methods
        async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                switch (optionModel.OptionClassId)
                {
                    // Each case compares against the page id derived from a navigation enum value.
                    // An id that matches no case navigates nowhere and just restores the flag.
                    case string when optionModel.OptionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CREATE_QUO):
                        await Navigation.PushAsync(new CreateQuotationPage("", false, false, null, null));
                        break;
                    case string when optionModel.OptionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION):
                        await Navigation.PushAsync(new QuotationSubmissionMonthPage());
                        break;
                    case string when optionModel.OptionClassId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL):
                        // The null-conditional passes null as the start date when no badge model
                        // is present.
                        await Navigation.PushAsync(new QuotationApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
                        break;
                }

                _canNavigate = true;
            }
        }
        #endregion
    }
}
