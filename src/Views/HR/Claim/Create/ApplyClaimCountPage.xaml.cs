/*
 * A claim-option list page that opens the next step of a claim when an option is tapped: the
 * "Multiple" option leads to batch selection, any other option to a single-claim form, and a flag
 * lets only one push run at a time.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.HR.Claim;
using DaltaLio.ViewModels.HR.Claim.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyClaimCountPage : ContentPage
    {
        bool isFromSubmission;
        public ApplyClaimCountPage(bool IsFromSubmission = false)
        {
            InitializeComponent();
            isFromSubmission = IsFromSubmission;
        }
        /// <summary>
        /// True when no option push is under way; the tap handler checks it and clears it.
        /// </summary>
        bool _canNavigate = true;
        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            if (_canNavigate)
            {
                // Cleared before the await, so taps that arrive while the chosen page is still
                // being pushed are dropped.
                _canNavigate = false;

                if (((ClaimOptionModel)e.Item).OptionClassId == "Multiple")
                    await Navigation.PushAsync(new BatchClaim.SelectBatchPage());
                else
                    await Navigation.PushAsync(new ApplyClaimPage(isMultipleClaim: false));

                ((ListView)sender).SelectedItem = null;
                // Set back only after the push and the cleared selection, so the same option can
                // be tapped again on return.
                _canNavigate = true;
            }
        }
    }
}
