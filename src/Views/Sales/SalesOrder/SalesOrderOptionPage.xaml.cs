/*
 * Shows the sales order menu and sends a tapped option to the create, listing or approval page by
 * matching its class id against page ids. The SO-module badge view model is the binding context
 * and also supplies the approval start date for the approval page. A flag ignores further taps
 * while a push is awaited.
 */
using System;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views.Sales.SalesOrder.Approval;
using DaltaLio.Views.Sales.SalesOrder.Create;
using DaltaLio.Views.Sales.SalesOrder.Listing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderOptionPage : ContentPage
    {
        #region Variables

        /// <summary>
        /// Cleared for the duration of an awaited push, so quick repeated taps don't stack
        /// duplicate pages.
        /// </summary>
        private bool _canNavigate = true;
        MenuOptionsBadgeViewModel vm;
        #endregion

        public SalesOrderOptionPage()
        {
            InitializeComponent();
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.SO);
            OptionCollection.OnClickOption += option => OnMenuTapped(option);
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                string pageId = optionModel.OptionClassId;
                // An id matching none of the three cases pushes nothing and simply restores the
                // flag.
                if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.CREATE_SO))
                {
                    await Navigation.PushAsync(new CreateSalesOrderPage());
                }
                else if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION))
                {
                    await Navigation.PushAsync(new SalesOrderListingPage());
                }
                else if (pageId == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL))
                {
                    // The null-conditional passes null when no badge model has been loaded.
                    await Navigation.PushAsync(new SalesOrderApprovalPage(vm.MenuBadgeModel?.ApprovalStartDate));
                }

                _canNavigate = true;
            }
        }
    }
}
