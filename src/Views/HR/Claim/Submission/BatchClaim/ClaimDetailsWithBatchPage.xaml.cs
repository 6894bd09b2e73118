/*
 * Code-behind for a Xamarin.Forms page that builds a BatchDetailsViewModel from the given id and
 * binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.HR.Claim.Submission;

namespace DaltaLio.Views.HR.Claim.Submission.BatchClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailsWithBatchPage : ContentPage
    {
        BatchDetailsViewModel viewModel;
        bool _isForDismissLoading = false;

        public ClaimDetailsWithBatchPage(string id)
        {
            InitializeComponent();

            // The same instance is kept in the field and used as BindingContext, so the XAML
            // bindings and the page code share one view model.
            BindingContext = viewModel = new BatchDetailsViewModel(id);
        }
    }
}
