/*
 * Code-behind for the invoice details page: each constructor builds the XAML layout, and two of
 * them also pass a reference number (and optionally a cancellation flag) to LoadSelectedItem. Once
 * the view model is loaded, the page runs its load command and binds the header view and the
 * details grid to it. The private handlers forward to base-page helpers for approval navigation,
 * submission results and menu taps. Item loading sets the shared IsRefreshing flag, which the
 * details grid follows through its binding.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Prints;
using DaltaLio.RestApiClient;
using DaltaLio.Services.Api.Sales.SalesOrder.SalesOrderSubmission;
using DaltaLio.ViewCells.ProductCategory;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceDetailsPage : BaseViewPage<InvoiceDetailsViewModel>
    {
        public InvoiceDetailsPage() : base()
        {
            InitializeComponent();
        }

        public InvoiceDetailsPage(string refNo) : base()
        {
            InitializeComponent();

            LoadSelectedItem(refNo);
        }

        public InvoiceDetailsPage(string referenceNo, bool isForCancellation) : base()
        {
            InitializeComponent();

            LoadSelectedItem(referenceNo, isForCancellation);
        }

        protected override void BaseViewModelLoaded(InvoiceDetailsViewModel viewModel)
        {
            // The null-conditional call skips loading when no command is set; otherwise the
            // command runs with true.
            viewModel.LoadItemCommand?.Execute(true);

            BindCommand<SalesHeaderView, InvoiceDetailsViewModel>(HeaderView, a => (a.LoadItemCommand, true), (a) => a);
            // SODetails follows IsRefreshing, so setting it in OnItemLoading also updates this
            // grid.
            BindProperty<Grid, InvoiceDetailsViewModel>(SODetails, a => a.IsRefreshing, (a, b) => a.IsRefreshing = b);


            BindProperty(HeaderView.ItemCountLabel, a => a.SalesBoxCount);
            BindProperty(HeaderView.ReferenceNoLabel, a => a.InvoiceModel.ReferenceNo);
            BindProperty(HeaderView.ReferenceDescLabel, a => a.InvoiceModel.HeaderDescription);
            BindProperty(HeaderView.FirstBox, a => a.FirstBoxItem);
            BindProperty(HeaderView.SecondBox, a => a.SecondBoxItem);
            BindProperty(HeaderView.ThirdBox, a => a.ThirdBoxItem);

            // ApprovalContainer is bound to the invoice's status code rather than a display
            // string.
            BindProperty(ApprovalContainer, a => a.InvoiceModel.StatusCode);

            BindProperty(HeaderView.StatusImage, a => (a.ShowStatus, true));
            BindProperty(HeaderView.SddressTextEntry, a => a.InvoiceModel.Address);
            BindProperty(HeaderView.DetailsExpander, a => (a.IsDetailsShown, true));

            BindProperty(HeaderView.ContactPersonTextEntry, a => (a.InvoiceModel.BpContact.ContactName, true));
            BindProperty(HeaderView.MobileTextEntry, a => (a.InvoiceModel.MobileNum, true));
            // Each contact number has a pair: a default-mode display entry and a TwoWay entry
            // whose edits are written back to the same InvoiceModel property.
            BindProperty(HeaderView.MobileNumTextEntry, a => (a.InvoiceModel.MobileNum, true), BindingMode.TwoWay);
            BindProperty(HeaderView.Tel1TextEntry, a => (a.InvoiceModel.Telephone1, true));
            BindProperty(HeaderView.Telephone1TextEntry, a => (a.InvoiceModel.Telephone1, true), BindingMode.TwoWay);
            BindProperty(HeaderView.Tel2TextEntry, a => (a.InvoiceModel.Telephone2, true));
            BindProperty(HeaderView.Telephone2TextEntry, a => (a.InvoiceModel.Telephone2, true), BindingMode.TwoWay);
            BindProperty(HeaderView.EmailTextEntry, a => (a.InvoiceModel.Email, true));
            BindProperty(HeaderView.PostingDateTextEntry, a => (a.InvoiceModel.PostingDate, true));
        }

        private void ShowApprovalDetails(bool isForCancellation)
        {
            NavigateToApprovalDetails(isForCancellation);
        }

        private void OnSubmitted(ResourceClient<object> result)
        {
            // The callback receives the submission result, shows its message, then decides whether
            // to leave the page.
            SubmitResult(result, async a =>
            {
                await DisplayAlert("Success", a.Message, "OK");

                // The page is popped only when the returned data is a string; any other payload,
                // including null, keeps the user here.
                if (a.Data is string)
                {
                    await Navigation.PopAsync();
                }
            });
        }

        private void OnTapped(NavigationMenuModel menu)
        {
            MenuItemTapped(menu);
        }

        private void OnItemLoading(BaseViewModel sender, InvoiceModel arg)
        {
            // Marks the page as refreshing as soon as an invoice starts loading.
            ViewModel.IsRefreshing = true;
        }
    }
}
