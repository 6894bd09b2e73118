/*
 * Shows one invoice's details and connects its view-model and controls to navigation. The
 * constructor sends submit results to an alert and a pop, approval taps to a progress page, and
 * menu selections to a handler. It also subscribes to an "UpdateInvoiceDetailChanges" message that
 * triggers a refresh, and the back button removes that subscription.
 */
using DaltaLio.Controls;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.Common;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceDetailsPage : BaseViewPage<InvoiceDetailsViewModel>
    {

        private readonly DetailApprovalRouteModel _routeModel;
        /// <summary>
        /// Set false while an item tap is navigating so further taps are ignored until PushAsync
        /// completes.
        /// </summary>
        private bool uti = true;

        public InvoiceDetailsPage(DetailApprovalRouteModel routeModel) : base(new InvoiceDetailsViewModel(routeModel))
        {
            InitializeComponent();
            _routeModel = routeModel;
            ViewModel.SubmitActions += result => SubmitResult(result, async a =>
            {
                await DisplayAlert("Success", a.Message, "OK");
                // The alert always shows; the page pops back only when the result data is a
                // string.
                if (a.Data is string)
                {
                    await Navigation.PopAsync();
                }
            });
            ApprovalContainer.ShowApprovalDetails += NavigateToApprovalDetails;
            MenuItems.MenuSelected += OnMenuOptionItemTapped;
            // Any BaseViewModel sending this message with an InvoiceModel sets IsRefreshing; the
            // payload itself is ignored.
            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges", (sender, arg) => ViewModel.IsRefreshing = true);
        }

        protected override bool OnBackButtonPressed()
        {
            // Pairs with the constructor's subscription so the message stops reaching this page
            // once back is pressed.
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges");

            return base.OnBackButtonPressed();
        }

        #region Tap events

        private async void OnItemTapped(object sender, EventArgs e)
        {
            //Throttler will resolve multiple taps
            if (uti)
            {
                uti = false;
                if (!(((TappedEventArgs)e).Parameter is InvoiceItemModel selectedItem))
                {
                    return;
                }
                // The item page receives the invoice's creation time through the item itself.
                selectedItem.CreatedAt = ViewModel.InvoiceModel.CreatedAt;
                await Navigation.PushAsync(new InvoiceItemDetailsPage(selectedItem));
                uti = true;
            }
        }


        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // true selects the cancellation status list and false the approval status list; the
            // same flag goes to the page.
            var stack = new ApprovalProgressDetailPage(isForCancellation ? ViewModel.InvoiceModel.CancellationStatusList : ViewModel.InvoiceModel.ApprovalStatusList,
                isForCancellation);
            await Navigation.PushAsync(stack);
        }       

        #endregion
    }
}
