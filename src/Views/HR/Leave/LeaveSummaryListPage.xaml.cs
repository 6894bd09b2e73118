/*
 * Shows a leave summary page for the leave type passed in, bound to a view model built from that
 * type. The call-to-action button opens the apply-leave page, and a tap handler moves focus to the
 * leave-type picker.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.HR.Leave;
using DaltaLio.Views.HR.Leave.Create;

namespace DaltaLio.Views.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveSummaryListPage : ContentPage
    {
        LeaveSummaryListViewModel vm;

        public LeaveSummaryListPage(string SelectedLeaveType)
        {
            InitializeComponent();

            // One instance serves as both the binding context and the field, so XAML bindings and
            // code-behind share the same state.
            BindingContext = vm = new LeaveSummaryListViewModel(SelectedLeaveType);

            CTABtnsView.BtnWithImgClicked += (sender, args) =>
            {
                ApplyLeaveClicked(sender, args);
            };
        }

        private async void ApplyLeaveClicked(object sender, EventArgs args)
        {
            // Pushed onto the navigation stack, so going back returns to this page.
            await Navigation.PushAsync(new ApplyLeavePage(null, false));
        }

        private void ShowLeaveTypesTapped(object sender, EventArgs args)
        {
            leaveTypePicker.Focus();
        }
    }
}
