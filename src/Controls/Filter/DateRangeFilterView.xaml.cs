/*
 * A Frame that creates its own DateRangeFilterViewModel as binding context, copies date picker
 * selections into it, and resets FromDate whenever a BaseViewModel sends
 * "ApprovalDefaultStartDateSet"; OnDestroy removes that subscription.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers;

namespace DaltaLio.Controls.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateRangeFilterView : Frame
    {
        DateRangeFilterViewModel vm;

        public DateRangeFilterView()
        {
            InitializeComponent();

            this.BindingContext = this.vm = new DateRangeFilterViewModel();

            MessagingCenter.Subscribe<BaseViewModel, DateTime?>(this, "ApprovalDefaultStartDateSet", (sender, arg) =>
            {
                // SendNotif is false only while FromDate changes, then restored; a null argument
                // falls back to DefaultStartDateFilter().
                vm.SendNotif = false;
                vm.FromDate = arg ?? DateTimeHelper.DefaultStartDateFilter();
                vm.SendNotif = true;
            });
        }

        public void OnDestroy()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, DateTime?>(this, "ApprovalDefaultStartDateSet");
        }
   
        private void PickerDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Both pickers share this handler, and any picker whose ClassId is not "toDatePicker"
            // updates FromDate.
            if((sender as DatePicker).ClassId == "toDatePicker")
                vm.ToDate = this.toDatePicker.Date;
            else
                vm.FromDate = this.fromDatePicker.Date;
        }
    }
}
