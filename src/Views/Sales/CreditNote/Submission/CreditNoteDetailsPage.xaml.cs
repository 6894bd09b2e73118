/*
 * Shows a credit note's details page, handing the route model to a new CreditNoteDetailsViewModel
 * and reacting to its submit results, approval-detail requests, item taps and menu selections.
 * Refreshing is set on after construction and again whenever an "UpdateCNDetailChanges" message
 * arrives while the page is showing. Tapping an item or an approval summary pushes a detail page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CreditNote.Create;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    public partial class CreditNoteDetailsPage : BaseViewPage<CreditNoteDetailsViewModel>
    {
        private readonly DetailApprovalRouteModel _routeModel;
        /// <summary>
        /// Blocks repeated item taps while a detail page is being pushed; true means a tap is
        /// accepted.
        /// </summary>
        private bool uti = true;

        public CreditNoteDetailsPage(DetailApprovalRouteModel routeModel) : base(new CreditNoteDetailsViewModel(routeModel))
        {
            InitializeComponent();
            _routeModel = routeModel;
            // Each submit result goes to SubmitResult; the given callback shows the success
            // message and returns to the previous page only when the result data is a string.
            ViewModel.SubmitActions += result => SubmitResult(result, async a =>
            {
                await DisplayAlert("Success", a.Message, "OK");
                if (a.Data is string)
                {
                    await Navigation.PopAsync();
                }
            });
            ApprovalContainer.ShowApprovalDetails += NavigateToApprovalDetails;
            MenuItems.MenuSelected += OnMoreOptionMenuTapped;
            LoadDetails();
        }
        private async void LoadDetails()
        {
            // Yielding first lets the constructor finish before refreshing is set and the header
            // frame is bound.
            await Task.Delay(1);
            ViewModel.IsRefreshing = true;
            HeaderView.CustomFrame.BindingContext = ViewModel;

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed in OnDisappearing, so update messages only set
            // refreshing while the page is visible.
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UpdateCNDetailChanges");
        }
        async void OnItemTapped(object sender, EventArgs e)
        {
            if (uti)
            {
                uti = false;
                var item = ((TappedEventArgs)e).Parameter as CreditNoteItemModel;
                if (item == null) return;
                // The detail page gets the credit note's creation time copied onto the tapped
                // item.
                item.CreatedAt = ViewModel.CreditNoteModel.CreatedAt;
                await Navigation.PushAsync(new CreditNoteItemDetailsPage(item));
                uti = true;
            }
        }

        async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // The cancellation flag chooses the cancellation status list, otherwise the approval
            // status list.
            await Navigation.PushAsync(new ApprovalProgressDetailPage(isForCancellation ? ViewModel.CreditNoteModel.CancellationStatusList : ViewModel.CreditNoteModel.ApprovalStatusList, isForCancellation));
        }

        private async void MenuItemTapped(NavigationMenuModel menu)
        {
        }

    }
}
