/*
 * Backs a form that creates a business partner application, or edits and submits an existing one.
 * The constructor starts an async load: an existing application is fetched by id, or a blank model
 * dated now is made, and then the lookup lists are filled and matched to the model's values.
 * Addresses are kept in one master collection, with a second collection showing only the selected
 * tab's addresses; contacts and emails are single collections keyed by GuId. Save-draft and submit
 * both run ProcessApplication, which validates the model, reports Loading, Success or Error
 * through SubmitActions, and broadcasts the saved partner through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using DaltaLio.Models.Filter;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using DaltaLio.RestApiClient;
using DaltaLio.Views.Sales.BusinessPartner.Create;
using DaltaLio.Models.Dtos;

namespace DaltaLio.ViewModels.Sales.BusinessPartner.Create
{
    /// <summary>
    /// State is shared between the async load started in the constructor and the view, which must
    /// assign the action callbacks before the matching commands run.
    /// </summary>
    public class CreateBusinessPartnerViewModel : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor and used for every load and save call in this class.
        /// </summary>
        public BusinessPartnerRepository _businessPartnerRepository;
        #region properties

        /// <summary>
        /// Holds only the entries of BusinessPartnerAllAddresses whose AddressType equals
        /// _selectedTab, and is rebuilt whenever that tab or the master list changes.
        /// </summary>
        public ObservableCollection<BusinessPartnerApplicationAddressModel> BusinessPartnerAddresses { get; set; }
        /// <summary>
        /// Master list of addresses across all tabs; this is the list posted to the repository when
        /// a new partner is created.
        /// </summary>
        public ObservableCollection<BusinessPartnerApplicationAddressModel> BusinessPartnerAllAddresses { get; set; }
        public ObservableCollection<BusinessPartnerContactModel> BusinessPartnerContacts { get; set; }
        public ObservableCollection<BusinessPartnerEmailModel> BusinessPartnerEmails { get; set; }

        private BusinessPartnerApplicationModel _businessPartnerModel;
        /// <summary>
        /// Replaced as a whole on load, so SetProperty raises change notification for bindings to
        /// the new instance.
        /// </summary>
        public BusinessPartnerApplicationModel BusinessPartnerApplicationModel
        {
            set => SetProperty(ref _businessPartnerModel, value);
            get => _businessPartnerModel;
        }

        private FilterModel _selectedBPType;
        /// <summary>
        /// The setter writes the chosen FilterKey into the model's CardType, or "" when cleared, so
        /// the model must exist before this is assigned.
        /// </summary>
        public FilterModel SelectedBPType
        {
            get => _selectedBPType;
            set
            {
                SetProperty(ref _selectedBPType, value);
                BusinessPartnerApplicationModel.CardType = _selectedBPType?.FilterKey ?? "";
            }
        }

        private FilterModel _selectedTaxCode;
        /// <summary>
        /// Mirrors the selected key into the model's TaxCode the same way SelectedBPType does for
        /// CardType.
        /// </summary>
        public FilterModel SelectedTaxCode
        {
            get => _selectedTaxCode;
            set
            {
                SetProperty(ref _selectedTaxCode, value);
                BusinessPartnerApplicationModel.TaxCode = _selectedTaxCode?.FilterKey ?? "";
            }
        }

        /// <summary>
        /// Lookup lists are public fields cleared and refilled in OnLoadItems.
        /// </summary>
        public ObservableCollection<FilterModel> TermCodes = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> GroupCodes = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> Types = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> Currencies = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> PriceList = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> ShippingType = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> TaxCodes = new ObservableCollection<FilterModel>();
        /// <summary>
        /// Empty means a new application is being created; any other value is the id of an existing
        /// application to load and later edit or submit.
        /// </summary>
        private string _applicationId = "";
        /// <summary>
        /// Addresses added while this tab is active get it as their AddressType.
        /// </summary>
        private string _selectedTab = "ship";
        #endregion

        #region actions
        /// <summary>
        /// Edit callbacks are invoked directly by the edit commands, so a null action throws when
        /// the command runs.
        /// </summary>
        public Action<BusinessPartnerApplicationAddressModel> EditAddressAction;
        public Action<BusinessPartnerContactModel> EditContactAction;
        /// <summary>
        /// Receives Loading, Success and Error states from ProcessApplication and validation; it
        /// must be assigned before saving.
        /// </summary>
        public Action<DaltaLio.RestApiClient.ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;
        #endregion
        /// <summary>
        /// OnLoadItems is async void, so the constructor returns before the model and lists are
        /// filled.
        /// </summary>
        public CreateBusinessPartnerViewModel(string applicationId = "")
        {
            _applicationId = applicationId;
            _businessPartnerRepository = new BusinessPartnerRepository();
            BusinessPartnerAddresses = new ObservableCollection<BusinessPartnerApplicationAddressModel>();
            BusinessPartnerAllAddresses = new ObservableCollection<BusinessPartnerApplicationAddressModel>();
            BusinessPartnerContacts = new ObservableCollection<BusinessPartnerContactModel>();
            BusinessPartnerEmails = new ObservableCollection<BusinessPartnerEmailModel>();
            OnLoadItems();
        }

        /// <summary>
        /// A new Command is built on each read of these properties; the parameter is cast to the
        /// item type, so a wrong type throws InvalidCastException.
        /// </summary>
        public ICommand DeleteAddressCommand =>
            new Command((item) => OnDeleteAddress((BusinessPartnerApplicationAddressModel)item));
        public ICommand EditAddressCommand =>
            new Command((item) => EditAddressAction((BusinessPartnerApplicationAddressModel)item));

        public ICommand DeleteContactCommand =>
            new Command((item) => OnDeleteContact((BusinessPartnerContactModel)item));
        public ICommand EditContactCommand =>
            new Command((item) => EditContactAction((BusinessPartnerContactModel)item));

        public ICommand DeleteEmailCommand =>
            new Command((item) => OnDeleteEmail((BusinessPartnerEmailModel)item));

        public ICommand SaveDraftCommand => new Command(OnSaveDraft);
        public ICommand SubmitCommand => new Command(OnSubmit);
        private void OnSaveDraft() => ProcessApplication(isDraft: true);
        private void OnSubmit() => ProcessApplication(isDraft: false);

        #region Address
        /// <summary>
        /// Adds a new address or replaces an existing one matched by GuId, then rebuilds the
        /// visible list. For example, with tab "ship", a new address gets AddressType "ship" and
        /// appears at once; a replacement keeps whatever AddressType it carries.
        /// </summary>
        public void OnAddAddress(BusinessPartnerApplicationAddressModel newAddress)
        {
          var res = BusinessPartnerAllAddresses.FirstOrDefault(x => x.GuId == newAddress.GuId);
            if (res == null)
            {
                newAddress.AddressType = _selectedTab;
                BusinessPartnerAllAddresses.Add(newAddress);
            }
            else
            {
                var index = BusinessPartnerAllAddresses.IndexOf(res);
                if (index>=0)
                {
                    BusinessPartnerAllAddresses[index] = newAddress;
                }
            }
            BusinessPartnerAddresses.Clear();
            BusinessPartnerAddresses.AddRange(BusinessPartnerAllAddresses.Where(x=>x.AddressType==_selectedTab));
        }

        
        /// <summary>
        /// After the user confirms, the address is removed from the visible list by reference and
        /// from the master list by GuId, so both stay in step even if the instances differ.
        /// </summary>
        private async void OnDeleteAddress(BusinessPartnerApplicationAddressModel address)
        {
            bool confirmation = await Application.Current.MainPage.DisplayAlert("Delete Address", $"Are you sure you want to delete this item?", "Confirm", "Cancel");
            if (confirmation)
            {
                BusinessPartnerAddresses.Remove(address);
                var res = BusinessPartnerAllAddresses.FirstOrDefault(x => x.GuId == address.GuId);
                if (res != null)
                {
                    BusinessPartnerAllAddresses.Remove(res);
                }
            }
        }

        /// <summary>
        /// Replaces the matching address by GuId in both lists; it does not re-filter, so an
        /// address whose type changed stays visible until the tab is switched.
        /// </summary>
        public void OnEditAddress(BusinessPartnerApplicationAddressModel editedAddress)
        {
            int index = BusinessPartnerAddresses.ToList().FindIndex(p => p.GuId == editedAddress.GuId);
            if (index >= 0)
            {
                BusinessPartnerAddresses[index] = editedAddress;
            }
            int index2 = BusinessPartnerAllAddresses.ToList().FindIndex(p => p.GuId == editedAddress.GuId);
            if (index2 >= 0)
            {
                BusinessPartnerAllAddresses[index2] = editedAddress;
            }
        }

        #endregion

        #region Contact
        /// <summary>
        /// Same upsert by GuId as addresses, on a single list with no tab filtering.
        /// </summary>
        public void OnAddContact(BusinessPartnerContactModel newContact)
        {
            var res = BusinessPartnerContacts.FirstOrDefault(x => x.GuId == newContact.GuId);
            if (res == null)
            {
                BusinessPartnerContacts.Add(newContact);
            }
            else
            {
                var index = BusinessPartnerContacts.IndexOf(res);
                if (index >= 0)
                {
                    BusinessPartnerContacts[index] = newContact;
                }
            }
        }


        /// <summary>
        /// Asks for confirmation, then removes the contact by reference.
        /// </summary>
        private async void OnDeleteContact(BusinessPartnerContactModel contact)
        {
           bool confirmation = await Application.Current.MainPage.DisplayAlert("Delete Contact", $"Are you sure you want to delete this item?", "Confirm", "Cancel");
           if (confirmation)
           {
               BusinessPartnerContacts.Remove(contact);
           }
        }

        /// <summary>
        /// Replaces by GuId; an unknown GuId leaves the list unchanged.
        /// </summary>
        public void OnEditContact(BusinessPartnerContactModel editedContact)
        {
            int index = BusinessPartnerContacts.ToList().FindIndex(p => p.GuId == editedContact.GuId);
            if (index >= 0)
            {
                BusinessPartnerContacts[index] = editedContact;
            }
        }
        #endregion

        #region Email
        /// <summary>
        /// Upsert by GuId, as for contacts.
        /// </summary>
        public void OnAddEmail(BusinessPartnerEmailModel newEmail)
        {
            var res = BusinessPartnerEmails.FirstOrDefault(x => x.GuId == newEmail.GuId);
            if (res == null)
            {
                BusinessPartnerEmails.Add(newEmail);
            }
            else
            {
                var index = BusinessPartnerEmails.IndexOf(res);
                if (index >= 0)
                {
                    BusinessPartnerEmails[index] = newEmail;
                }
            }
        }
        /// <summary>
        /// Asks for confirmation, then removes the email by reference.
        /// </summary>
        private async void OnDeleteEmail(BusinessPartnerEmailModel email)
        {
            bool confirmation = await Application.Current.MainPage.DisplayAlert("Delete Email", $"Are you sure you want to delete this item?", "Confirm", "Cancel");
            if (confirmation)
            {
                BusinessPartnerEmails.Remove(email);
            }
        }
        #endregion

        /// <summary>
        /// Wraps the fetched data in a new model and defaults a missing DocDate to now. On failure
        /// it shows an alert and rethrows, so OnLoadItems stops before loading any lookup list.
        /// </summary>
        private async Task LoadBusinessPartner()
        {
            try
            {
                var res = await _businessPartnerRepository.GetDetails(_applicationId);
                BusinessPartnerApplicationModel = new BusinessPartnerApplicationModel(res.Data);
                if (!BusinessPartnerApplicationModel.DocDate.HasValue)
                    BusinessPartnerApplicationModel.DocDate = DateTime.Now;
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Error", e.Message, "OK");
                throw;
            }
        }

        /// <summary>
        /// The model is set first because each preselection reads model values and the
        /// SelectedBPType and SelectedTaxCode setters write into the model. Any exception is
        /// swallowed, so lists loaded before the failure keep their data and later lists stay
        /// empty.
        /// </summary>
        private async void OnLoadItems()
        {
            try
            {
                if (_applicationId != "")
                {
                    await LoadBusinessPartner();
                }
                else
                {
                    BusinessPartnerApplicationModel = new BusinessPartnerApplicationModel() { CardName = "",DocDate = DateTime.Now };
                }
                var responseTerms = await _businessPartnerRepository.GetPaymentTermList();
                TermCodes.Clear();
                TermCodes.AddRange(responseTerms.Data);
                TermCodes.PreselectFirst(BusinessPartnerApplicationModel?.PaymentGroup);

               // Types is built locally rather than fetched; the keys C, L and S are the CardType
               // values written to the model.
               Types.Clear();
               Types.Add(new FilterModel(){FilterKey="C",FilterTitle = "Customer"});
               Types.Add(new FilterModel() { FilterKey = "L", FilterTitle = "Lead" });
               Types.Add(new FilterModel() { FilterKey = "S", FilterTitle = "Sales" });

               // Only here and for tax codes is the returned selection used, because these two
               // setters copy the key back into the model.
               SelectedBPType = Types.PreselectFirst(BusinessPartnerApplicationModel?.CardType, false);

                var responseGroup = await _businessPartnerRepository.GetGroupCodeList();
                GroupCodes.Clear();
                GroupCodes.AddRange(responseGroup.Data);
                GroupCodes.PreselectFirst(BusinessPartnerApplicationModel?.GroupName);

                var responseCurrency = await _businessPartnerRepository.GetCurrencyList();
                Currencies.Clear();
                Currencies.AddRange(responseCurrency.Data);
                Currencies.PreselectFirst(BusinessPartnerApplicationModel?.Currency);

                var responsePrice = await _businessPartnerRepository.GetPriceList();
                PriceList.Clear();
                PriceList.AddRange(responsePrice.Data);
                PriceList.PreselectFirst(BusinessPartnerApplicationModel?.PriceName);

                var responseShipping = await _businessPartnerRepository.GetShippingList();
                ShippingType.Clear();
                ShippingType.AddRange(responseShipping.Data);
                ShippingType.PreselectFirst(BusinessPartnerApplicationModel?.ShippingType);

                var responseTaxCodes = await _businessPartnerRepository.GetTaxCodeList();
                TaxCodes.Clear();
                TaxCodes.AddRange(responseTaxCodes.Data);
                SelectedTaxCode = TaxCodes.PreselectFirst(BusinessPartnerApplicationModel?.TaxCode, false);
            }
            catch (Exception e){}
        }

        /// <summary>
        /// Flow: null-model check, field validation, busy guard, Loading, then create, draft edit
        /// or draft submit, then Success or Error.
        /// </summary>
        private async void ProcessApplication(bool isDraft)
        {
            if (BusinessPartnerApplicationModel == null)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("The application could not be loaded."));
                return;
            }
            // RequiredFieldsNotEmpty has already reported its own error, so this just returns.
            if (!RequiredFieldsNotEmpty())
            {
                return;
            }
            BusinessPartnerApplicationModel.IsDraft = isDraft;
            BusinessPartnerApplicationModel.AvailableCredit = BusinessPartnerApplicationModel.AvailableCredit ?? default;
            var request = BusinessPartnerApplicationModel;
            // The busy check comes after validation, so a second tap while a request is pending
            // returns silently with no callback.
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                var resBusinessPartner = new BaseResponse<BusinessPartnerModel>();
                // New application: the partner is created first because its returned Id is needed
                // to post the addresses and contacts.
                if (_applicationId == "")
                {
                    resBusinessPartner = await _businessPartnerRepository.ApplyBusinessPartner(request);
                    await _businessPartnerRepository.AddBusinessPartnerAddress(resBusinessPartner.Data.Id, BusinessPartnerAllAddresses.ToList());
                    await _businessPartnerRepository.AddBusinessPartnerContacts(resBusinessPartner.Data.Id, BusinessPartnerContacts.ToList());
                    // CardType is compared case-insensitively; "l" broadcasts a lead message and
                    // any other type a customer message.
                    if (resBusinessPartner.Data.CardType.ToLower() == "l")
                    {
                        MessagingCenter.Send<BaseViewModel, BusinessPartnerModel>(this, "CreateBPLeadChanges", resBusinessPartner.Data);
                    }
                    else
                    {
                        MessagingCenter.Send<BaseViewModel, BusinessPartnerModel>(this, "CreateBPCustomerChanges", resBusinessPartner.Data);
                    }
                }
                else if (isDraft)
                {
                    resBusinessPartner = await _businessPartnerRepository.EditBusinessPartner(_applicationId,request);
                }
                else
                {
                    // Submitting an existing draft broadcasts the returned partner so listeners
                    // can refresh.
                    resBusinessPartner =
                        await _businessPartnerRepository.SubmitDraftBusinessPartner(_applicationId, request);
                    MessagingCenter.Send<BaseViewModel, BusinessPartnerModel>(this, "UpdateBPDetailChanges", resBusinessPartner.Data);
                }
                // The whole response is passed on with its Message as the success text.
                SubmitActions.Invoke(ResourceClient<object>.Success(resBusinessPartner,resBusinessPartner.Message));
            }
            catch (Exception ex)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }
            // Reached on both success and failure because the catch does not rethrow, so the busy
            // flag is always cleared after a request.
            IsBusy = false;
        }

        /// <summary>
        /// Checks run in order and report only the first failure: the name must not be exactly "",
        /// then credit must have a value and type, group, currency and price must be non-null.
        /// </summary>
        private bool RequiredFieldsNotEmpty()
        {
            if (BusinessPartnerApplicationModel.CardName == "")
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Please fill out customer name."));
                return false;
            }
            if (!BusinessPartnerApplicationModel.AvailableCredit.HasValue||BusinessPartnerApplicationModel.CardType==null || BusinessPartnerApplicationModel.GroupName == null || BusinessPartnerApplicationModel.Currency == null || BusinessPartnerApplicationModel.PriceName==null)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Please fill out required fields."));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps only the first four characters of the tab name, e.g. "shipping" becomes "ship",
        /// and shows that tab's addresses. A null name, or one shorter than four characters,
        /// throws.
        /// </summary>
        public void UpdateSelectedAddressTab(string selectedTab)
        {
            _selectedTab = selectedTab.Substring(0, 4);
            BusinessPartnerAddresses.Clear();
            BusinessPartnerAddresses.AddRange(BusinessPartnerAllAddresses.Where(x => x.AddressType == _selectedTab));
        }
    }
}
