/*
 * Runs the claim summary screen: it sets up the view model, opens the claim-count page from the
 * call-to-action button, and keeps the selected claim category and type in step with the two-level
 * dropdown filter. Filter changes arrive through MessagingCenter as an index into the view model's
 * option arrays.
 */
using System;

using DaltaLio.Controls.Filter;
using DaltaLio.ViewModels.HR.Claim;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.HR.Claim.Create;

namespace DaltaLio.Views.HR.Claim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimSummaryPage : ContentPage
    {
        private ClaimSummaryViewModel vm;
        public ClaimSummaryPage()
        {
            InitializeComponent();

            // The same instance is kept in vm so the message handlers write selections into the
            // object the page binds to.
            BindingContext = vm = new ClaimSummaryViewModel();
            CTABtnsView.BtnWithImgClicked += (sender, args) => OnApplyClaimTapped(sender, args);

            MessagingCenter.Subscribe<MultipleDropdownFilterView, int>(this, "FirstDropdownFilterChanged", (sender, arg) =>
           {
               // arg is used directly as an array index, so an index outside ClaimCategoryModelArr
               // throws.
               vm.SelectedClaimCategoryModel = vm.ClaimCategoryModelArr[arg];
               if (ClaimTypeFilterView.BindingContext is ViewModels.Filter.DropdownFilterViewModel dropdownFilterViewModel)
               {
                   // The category is set first, so the second picker can be refilled from the
                   // filter's options and its label can show the view model's current type.
                   ClaimTypeFilterView.SecondFilterPicker.ItemsSource = dropdownFilterViewModel.SecondDropdownOptions;
                   ClaimTypeFilterView.SecondDropdownValueLabel.Text = vm.SelectedClaimTypeModel.FilterTitle;
               }
           });

            MessagingCenter.Subscribe<MultipleDropdownFilterView, int>(this, "SecondDropdownFilterChanged", (sender, arg) =>
            {
                vm.SelectedClaimTypeModel = vm.ClaimTypesModelArr[arg];
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<MultipleDropdownFilterView, string>(this, "FirstDropdownFilterChanged");
            MessagingCenter.Unsubscribe<MultipleDropdownFilterView, string>(this, "SecondDropdownFilterChanged");
        }

        private async void OnApplyClaimTapped(object sender, EventArgs e)
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            await Navigation.PushAsync(new ApplyClaimCountPage(false));
        }
    }
}
