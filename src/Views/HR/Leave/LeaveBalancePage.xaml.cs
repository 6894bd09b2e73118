/*
 * Leave balance screen that pushes new pages onto the navigation stack: tapping a collection item
 * opens the list for that item's leave type, and the call-to-action button opens the apply-leave
 * page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.HR.Leave;
using DaltaLio.Views.HR.Leave.Create;

namespace DaltaLio.Views.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveBalancePage : ContentPage
    {
        public LeaveBalancePage()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because the XAML-named CTABtnsView exists only
            // once that call has built the view.
            CTABtnsView.BtnWithImgClicked += (sender, args) => ApplyLeaveClicked(sender, args);
        }

        public async void OnCollectionTapped(object sender, EventArgs e)
        {
            // Expects the tap gesture's parameter to be a LeaveSummaryTypeModel bound to the
            // tapped item.
            var model = ((TappedEventArgs)e).Parameter as LeaveSummaryTypeModel;
            await Navigation.PushAsync(new LeaveSummaryListPage(model.LeaveType));
        }

        async void ApplyLeaveClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new ApplyLeavePage(null, false));
        }
    }
}
