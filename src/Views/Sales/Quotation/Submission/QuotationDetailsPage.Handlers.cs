/*
 * Handles the quotation details page's events, forwarding taps from child controls to navigation,
 * menu actions or view-model state. A submit result shows a success alert and may close the page.
 * Version handlers store the chosen version and open or close the version list.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Controls;
using DaltaLio.Controls.Sales;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Common;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Quotation.Submission;


namespace DaltaLio.Views.Sales.Quotation.Submission
{
    public partial class QuotationDetailsPage : BaseViewPage<QuotationDetailsViewModel>
    {
        private void SpecificPages_RequestResult(ResourceClient<object> result)
        {
            // The lambda receives the result passed to SubmitResult; the alert shows its message.
            SubmitResult(result,
                async (a) =>
                {
                    await DisplayAlert("Success", a.Message, "OK");
                    
                    // The page is popped only when the result's Data is a string; any other
                    // payload leaves the page open after the alert.
                    if (a.Data as string != null)
                    {
                        await Navigation.PopAsync();
                    }
                    
                });
        }


        private void ApprovalContainer_Tapped(bool isForCancellation)
        {
            NavigateToApprovalDetails(isForCancellation);
        }

        private void MenuItems_MenuTapped(NavigationMenuModel menu)
        {
            UserFloatingActionButton_Clicked(menu);
        }


        private void QuotationHistoryTapped()
        {
            // The history page is built from the view model's current QuotationModelItems.
            Navigate(new QuotationVersionDetailsPage(ViewModel.QuotationModelItems));
        }

        private void VersionListSelected(decimal version)
        {
            ViewModel.SelectedVersion = version;
        }

        private void VersionListHeaderClicked()
        {
            // With a single version the toggle is skipped, so the list stays as it is.
            if (ViewModel.HasMultipleVersions)
            {
                ViewModel.ShowVersionList = !ViewModel.ShowVersionList;
            }
        }

        #region Event Functions

        private void ViewModelOnDataRefreshed(BaseViewModel sender, QuotationModel arg)
        {
            // The refreshed QuotationModel argument is ignored; only IsRefreshing is set.
            ViewModel.IsRefreshing = true;
        }

        #endregion
    }
}
