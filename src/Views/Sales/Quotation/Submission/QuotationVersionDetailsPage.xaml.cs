/*
 * Lets the user pick two quotation versions through two pickers. Tapping either version area opens
 * its picker, and each selection is stored in the view model's first or second version slot.
 */
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.ViewModels.Sales.Quotation.Submission;
using DaltaLio.Views.Common;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationVersionDetailsPage : BaseViewPage<QuotationVersionDetailsViewModel>
    {
        /// <summary>
        /// The incoming quotations go straight to the view model, which is built before the XAML is
        /// loaded.
        /// </summary>
        public QuotationVersionDetailsPage(ObservableCollection<QuotationModel> quotationModels) : base(new QuotationVersionDetailsViewModel(quotationModels))
        {
            InitializeComponent();
        }

        private void FirstVersion_Tapped(object sender, EventArgs e)
        {
            this.FirstFilterPicker.Focus();
        }

        private void SecondVersion_Tapped(object sender, EventArgs e)
        {
            this.SecondFilterPicker.Focus();
        }

        private void VersionPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            // A SelectedIndex of -1 means nothing is selected, so reading Versions with it would
            // fail.
            if (selectedIndex != -1)
            {
                // Any picker other than FirstFilterPicker sets the second slot, and index 2 takes
                // Versions[2].
                if (picker == FirstFilterPicker)
                {
                    ViewModel.FirstSelectedVersion = ViewModel.Versions[selectedIndex];
                }
                else
                {
                    ViewModel.SecondSelectedVersion = ViewModel.Versions[selectedIndex];
                }
            }
        }
    }
}
