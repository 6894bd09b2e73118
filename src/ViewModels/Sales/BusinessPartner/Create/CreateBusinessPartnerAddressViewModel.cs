/*
 * Backs an address form for a business partner. It loads countries and states from the repository,
 * narrows the state list to the chosen country, and writes each picked country or state title and
 * code into the bound address model. The country and state setters keep one item marked by
 * clearing the previous pick's IsSelected. Loading starts from the constructor without being
 * awaited. When the model already holds a country or state, loading preselects them, country
 * first, so the state lookup only searches that country's states.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaLio.Models.Common;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.Sales.BusinessPartner.Create;

namespace DaltaLio.ViewModels.Sales.BusinessPartner.Create
{
    public class CreateBusinessPartnerAddressViewModel : BaseViewModel
    {
        public BusinessPartnerRepository _businessPartnerRepository;
        BusinessPartnerApplicationAddressModel _businessPartnerModel;
        FilterModel _selectedFilterCountry;
        FilterModel _selectedFilterState;
        /// <summary>
        /// The getter builds a new Command on every read, and each run flips DefaultAddress on the
        /// model.
        /// </summary>
        public ICommand ToggleDefaultAddressCommand => new Command(() =>
        {
            ToggleBusinessPartnerDefaultAddress();
        });
        public ObservableCollection<FilterModel> Countries { get; set; }
        public ObservableCollection<AddressStateModel> States { get; set; }
        public ObservableCollection<FilterModel> FilteredStates { get; set; }
        public BusinessPartnerApplicationAddressModel BusinessPartnerAddressModel
        {
            get { return _businessPartnerModel; }
            set
            {
                SetProperty(ref _businessPartnerModel, value);
            }
        }   
        
        public FilterModel SelectedFilterCountry
        {
            get { return _selectedFilterCountry; }
            set
            {
                //clear other selections
                var previouscountryObject = Countries.Where(x => x == _selectedFilterCountry).FirstOrDefault();
                if (previouscountryObject != null && previouscountryObject != value)
                {
                    previouscountryObject.IsSelected = false;
                }
                SetProperty(ref _selectedFilterCountry, value);
                // Rebuilds the visible states from States whose Country equals the new FilterKey.
                // For a key "AB", only states with Country "AB" remain.
                FilteredStates = new ObservableCollection<FilterModel>(States.Where(x => x.Country.Equals(value.FilterKey) ));
                BusinessPartnerAddressModel.Country = value.FilterTitle;
                BusinessPartnerAddressModel.CountryCode = value.FilterKey;
            }
        }
        public FilterModel SelectedFilterState
        {
            get { return _selectedFilterState; }
            set
            {
                // A null state sets the model's state fields to empty strings instead of reading
                // from a missing item.
                if (value == null)
                {
                    BusinessPartnerAddressModel.State = "";
                    BusinessPartnerAddressModel.StateCode = "";
                    SetProperty(ref _selectedFilterState, value);
                    return;
                }
                //clear other selections
                var previousObject = FilteredStates.Where(x => x == _selectedFilterState).FirstOrDefault();
                if (previousObject != null && previousObject != value)
                {
                    previousObject.IsSelected = false;
                }
                SetProperty(ref _selectedFilterState, value);
                BusinessPartnerAddressModel.State = value.FilterTitle;
                BusinessPartnerAddressModel.StateCode = value.FilterKey;
            }
        }
        public CreateBusinessPartnerAddressViewModel(BusinessPartnerApplicationAddressModel businessPartnerModel)
        {
            _businessPartnerRepository = new BusinessPartnerRepository();
            BusinessPartnerAddressModel = businessPartnerModel;
            // Empty collections exist before the load so setters and bindings have something to
            // read while data is pending. OnLoadItems later replaces them.
            Countries = new ObservableCollection<FilterModel>();
            States = new ObservableCollection<AddressStateModel>();
            FilteredStates = new ObservableCollection<FilterModel>();
            OnLoadItems();
        }

        private void ToggleBusinessPartnerDefaultAddress()
        {
            if(BusinessPartnerAddressModel != null)
            {
                BusinessPartnerAddressModel.DefaultAddress = !BusinessPartnerAddressModel.DefaultAddress ;
            }
        }

        /// <summary>
        /// Started by the constructor and not awaited. Any exception from the repository or the
        /// lookups below is swallowed by the empty catch, and the collections already assigned are
        /// kept.
        /// </summary>
        private async void OnLoadItems()
        {
            try
            {
                var countryResponse = await _businessPartnerRepository.GetCountryList();
                Countries = new ObservableCollection<FilterModel>(countryResponse.Data);
                var stateResponse = await _businessPartnerRepository.GetStateList();
                States = new ObservableCollection<AddressStateModel>(stateResponse.Data);
                // The state models go into a FilterModel collection, so FilteredStates holds every
                // state until a country narrows it.
                FilteredStates = new ObservableCollection<FilterModel>(States);
                //for edit mode
                if (BusinessPartnerAddressModel != null)
                {
                    if (BusinessPartnerAddressModel.Country != null)
                    {
                        // Single throws unless exactly one country has this code. The exception
                        // lands in the empty catch, so state preselection is skipped.
                        var countryFilterModel = Countries.Single(i => i.FilterKey == BusinessPartnerAddressModel.CountryCode);
                        if (countryFilterModel != null)
                        {
                            countryFilterModel.IsSelected = true;
                            // Setting the country here also narrows FilteredStates, and the state
                            // lookup below searches only that narrowed list.
                            SelectedFilterCountry = countryFilterModel;
                        }
                    }
                    if (BusinessPartnerAddressModel.State != null)
                    {
                        var stateFilterModel = FilteredStates.Single(i => i.FilterKey == BusinessPartnerAddressModel.StateCode);
                        if (stateFilterModel != null)
                        {
                            stateFilterModel.IsSelected = true;
                            SelectedFilterState = stateFilterModel;
                        }
                    }
                }

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Returns true when no country has been picked, meaning Country is empty or null.
        /// </summary>
        public bool HasCountry()
        {
            return BusinessPartnerAddressModel.Country == "" || BusinessPartnerAddressModel.Country == null;
        }
    }
}
