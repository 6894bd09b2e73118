/*
 * Shows the statutory deduction breakdown one tab at a time. The constructor seeds StatutoryModel
 * with default values, selects the "epf" tab and starts OnLoadItems, which replaces the model with
 * the breakdown from the repository. SetupDataSource points Items at the list that matches
 * SelectedTab and runs again on every tab change, so switching tabs needs no new request.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Payroll;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DaltaLio.ViewModels.HR.Payroll
{
    /// <summary>
    /// ViewModel for Statutory deductions page.
    /// </summary>
    public class StatutoryViewModel : BaseViewModel
    {
        private readonly PayrollRepository payrollRepository;
        private bool _isNotTax = true;
        private string _selectedTab;
        private StatutoryModel _statutoryModel;
        private ObservableCollection<StatutoryItemModel> _items;

        /// <summary>
        /// Gets the command that is use to reload the page items.
        /// </summary>
        public ICommand LoadItemsCommand { get; }

        /// <summary>
        /// Gets value indicating whether the current tab is not tax.
        /// </summary>
        public bool IsNotTax
        {
            get => _isNotTax;
            set
            {
                // Raises the change notification even when the value is unchanged, because there
                // is no equality check here.
                _isNotTax = value;
                OnPropertyChanged(nameof(IsNotTax));
            }
        }

        /// <summary>
        /// Gets or sets value indicating the tab selected.
        /// </summary>
        public string SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                OnPropertyChanged(nameof(SelectedTab));
                // Only the "tax" tab clears IsNotTax; any other value, unknown ones included, sets
                // it.
                IsNotTax = value == "tax" ? false : true;
                // Once a model exists, Items follows the new tab at once.
                if (StatutoryModel != null)
                {
                    SetupDataSource();
                }
            }
        }

        /// <summary>
        /// Gets or sets the model for the summary of the statutory deductions.
        /// </summary>
        public StatutoryModel StatutoryModel
        {
            get => _statutoryModel;
            set
            {
                _statutoryModel = value;
                OnPropertyChanged(nameof(StatutoryModel));
            }
        }

        /// <summary>
        /// Gets or sets items collection of the statutory items.
        /// </summary>
        public ObservableCollection<StatutoryItemModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// class constructor inherited by base constructor.
        /// </summary>
        public StatutoryViewModel()
        {
            payrollRepository = new PayrollRepository();
            StatutoryModel = new StatutoryModel();
            // Default values give the page content before the fetch. SelectedTab is set after them
            // so its setter fills Items right away.
            StatutoryModel = StatutoryModel.GetDefaultValues();
            SelectedTab = "epf";

            LoadItemsCommand = new Command(OnLoadItems);
            // Called directly as async void, so the constructor returns before the fetch
            // completes.
            OnLoadItems();
        }

        private async void OnLoadItems()
        {
            // Returns only when both flags are already set, as while an earlier load is still
            // awaiting.
            if (IsFetching && IsRefreshing) return;
            IsFetching = true;
            IsRefreshing = true;
            try
            {
                BaseResponse<StatutoryModel> response = await payrollRepository.GetStatutoryBreakdown();
                // Each tax row is marked IsNotTax = false before the model is published.
                response.Data.TaxDetailsList.ForEach(p => p.IsNotTax = false);
                StatutoryModel = response.Data;
                // Reapplies the current tab to the new model, since Items still refers to a list
                // from the previous model.
                SetupDataSource();
            }
            catch (Exception)
            {
                // A failed fetch leaves the previous or default model and Items in place.
                await Application.Current.MainPage.DisplayAlert("Error", "Unable to load the statutory breakdown. Please try again.", "OK");
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private void SetupDataSource()
        {
            // Items becomes the model's own collection, not a copy. Any tab other than "socso",
            // "eis" or "epf" gets the tax list; for example, "tax" shows TaxDetailsList with
            // IsNotTax false.
            if (SelectedTab == "socso")
            {
                Items = StatutoryModel.SocsoDetailsList;
            }
            else if (SelectedTab == "eis")
            {
                Items = StatutoryModel.EisDetailsList;
            }
            else if (SelectedTab == "epf")
            {
                Items = StatutoryModel.EpfDetailsList;
            }
            else
            {
                Items = StatutoryModel.TaxDetailsList;
            }
        }
    }
}
