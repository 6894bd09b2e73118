/*
 * Shared base for creating a sales document of type T with line items of type I. It holds the
 * document model, the chosen customer, the contact, address and currency lookups, and an
 * OrderManager that owns the SalesItems list and the computed totals. Setting ApplicationModel
 * runs InitFields, which fills in the current user and any stored customer. Setting a customer
 * resets the items and starts OnGetBPDetails, which copies customer fields into the document and
 * loads lists that it preselects from the document's stored values. Subclasses supply saving,
 * submitting, item loading and bulk adding through virtual hooks, and use RequiredFieldsNotEmpty
 * and BuildRequestDTO before a submit.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.BusinessPartner;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;
using static DaltaLio.Helpers.Enums.SalesModuleEnum;

namespace DaltaLio.ViewModels.Sales.Transaction
{
    public class CreateSalesViewModel<T, I> : ApiViewModel 
        where T : SalesOrderModel
        where I : SalesOrderItemModel, new() 
    {
        #region Variables

        /// <summary>
        /// Cleared by ResetId whenever a model is assigned while _isForDuplicate is set.
        /// </summary>
        protected string _applicationId;
        protected bool _isForDuplicate;
        /// <summary>
        /// Holds the source order passed to CopyToData.
        /// </summary>
        protected object _copyToDataObject;

        public SalesTypeModuleEnum SalesModule;
        public SalesTypeModuleEnum? CopyFromSalesModule;

        /// <summary>
        /// Due date seen at the last InitFields or UpdatePrevDate; IsSameDocDueDate compares
        /// against it.
        /// </summary>
        private DateTime? prevDocDueDate = null;

        public BusinessPartnerRepository _businessPartnerRepository;

        public ObservableCollection<NavigationMenuModel> MoreOptionMenus { get; set; }
        public ObservableCollection<FilterModel> SalesOrderAddress = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> ContactPersons = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> Currencies = new ObservableCollection<FilterModel>();

        /// <summary>
        /// Each getter builds a new Command on every read.
        /// </summary>
        public ICommand ShowHideMoreOptions { get => new Command(ToggleMoreMenu); }
        public ICommand SaveDraftCommand { get => new Command(OnSaveDraft); }
        public ICommand SubmitOrderCommand { get => new Command(OnSubmitOrder); }
        public ICommand DeleteSalesItemCommand { get => new Command((item) => { OnDeleteItem((I)item); }); }
        public Action<I> EditItemAction;
        public Action<DateTime> EditDelDateAction;
        /// <summary>
        /// Calls EditItemAction without a null check, so it must be assigned before this command
        /// runs.
        /// </summary>
        public ICommand EditSalesItemCommand { get => new Command((item) => { EditItemAction.Invoke((I)item); }); }

        T _applicationModel;
        public T ApplicationModel
        {
            get { return _applicationModel; }
            // InitFields runs only for a non-null model. ResetId runs afterwards, so a document
            // opened for duplication ends up with a blank id.
            set { 
                SetProperty(ref _applicationModel, value);
                value?.Apply(u =>
                {
                    InitFields();
                });
                ResetId();
            }
        }
        BusinessPartnerModel _businessPartnerModel;
        public BusinessPartnerModel BusinessPartnerModel
        {
            get { return _businessPartnerModel; }
            set { 
                SetProperty(ref _businessPartnerModel, value);
                // A new customer clears the existing items and marks the list empty before the
                // customer details load.
                if (value != null)
                {
                    OrderManager.Reset();
                    EmptyItems = true;
                    OnGetBPDetails();
                }
            }
        }
        BusinessPartnerSavedContactModel _selectedContactPerson;
        public BusinessPartnerSavedContactModel SelectedContactPerson
        {
            get { return _selectedContactPerson; }
            set { 
                SetProperty(ref _selectedContactPerson, value);
            }
        }
        BusinessPartnerSavedAddressModel _selectedAddress;
        public BusinessPartnerSavedAddressModel SelectedAddress
        {
            get { return _selectedAddress; }
            set
            {
                SetProperty(ref _selectedAddress, value);
            }
        }
        bool _emptyItems = true;
        public bool EmptyItems
        {
            get { return _emptyItems; }
            set { SetProperty(ref _emptyItems, value); }
        }

        bool isMoreOptionsShown;
        public bool IsMoreOptionsShown
        {
            get { return isMoreOptionsShown; }
            set { this.SetProperty(ref isMoreOptionsShown, value); }
        }
        double menuWidth;
        public double MenuWidth
        {
            get { return menuWidth; }
            set { this.SetProperty(ref menuWidth, value); }
        }
        OrderManager<I> manager;
        public OrderManager<I> OrderManager { 
            get { return manager; }
            set { 
                SetProperty(ref manager, value);
            }
        }
        #endregion
        public CreateSalesViewModel()
        {
            _businessPartnerRepository = new BusinessPartnerRepository();
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            this.OrderManager = new OrderManager<I>();
            }

        //Loads BasicDetails to transaction
        public virtual void InitFields()
        {
            SessionManager.GetCurrentUser?.Apply(user =>
            {
                ApplicationModel.SalesEmployee = user.Name;
            });
             
            (ApplicationModel as SalesOrderModel)?.BpDetails?.Apply(bp =>
            {
                // Assigning through the property fires its setter, which resets the items and
                // starts OnGetBPDetails.
                BusinessPartnerModel = bp;
            });

            // Records the starting due date so a later change can be detected.
            prevDocDueDate = (ApplicationModel as SalesOrderModel)?.DocDueDate;

            OrderManager.Reset();
        }

        /// <summary>
        /// Passes the source items with isNewItems false. The base OnAddMultipleSalesItems does
        /// nothing, so a subclass must override it. A null DocItems passes null.
        /// </summary>
        public void CopyToData<R>(R orderModel) where R: SalesOrderModel
        {
            _copyToDataObject = orderModel;
            OnAddMultipleSalesItems(orderModel.DocItems?.ToList(), false);
        }

        /// <summary>
        /// MoreOptionMenus is an auto-property without change notification, so the property change
        /// is raised by hand after replacing it.
        /// </summary>
        public void SetupMoreOptionsMenu( List<MoreOptionsKeyEnum> menuItems, int menuWidth = 200)
        {
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            MoreOptionMenus = NavigationMenuHelper.MoreOptionsBuilder(new ObservableCollection<MoreOptionsKeyEnum>(menuItems));
            MenuWidth = menuWidth;
            OnPropertyChanged("MoreOptionMenus");
        }

        /// <summary>
        /// Copies the customer into the document, then loads contacts, addresses and currencies in
        /// that order. An exception at any step skips the rest and is caught without being
        /// reported.
        /// </summary>
        protected virtual async void OnGetBPDetails()
        {
            try
            {
                UpdateApplicationModel();
                //Get contact persons
                BaseResponse<List<BusinessPartnerSavedContactModel>> contactPersonresponse = await _businessPartnerRepository.GetSavedContactsByCode(BusinessPartnerModel.CardCode);
                ContactPersons.Clear();
                ContactPersons.AddRange(contactPersonresponse.Data);
                // Looks for the stored contact number as text. The cast with "as" yields null when
                // the picked entry is not a contact model.
                SelectedContactPerson = ContactPersons.PreselectFirst(ApplicationModel?.Contact.ToString() ?? "", true) as BusinessPartnerSavedContactModel;

                //Get Address
                BaseResponse<List<BusinessPartnerSavedAddressModel>> addressResponse = await _businessPartnerRepository.GetAddressesByCode(BusinessPartnerModel.CardCode);
                SalesOrderAddress.Clear();
                SalesOrderAddress.AddRange(addressResponse.Data);

                SelectedAddress = SalesOrderAddress.PreselectFirst(ApplicationModel?.ShipToCode, true) as BusinessPartnerSavedAddressModel;
                // Overwrites the address phone fields with the customer's phones, using "--" where
                // a phone is missing.
                SelectedAddress?.Apply(addr =>
                {
                    addr.Telephone1 = BusinessPartnerModel?.Phone1 ?? "--";
                    addr.Telephone2 = BusinessPartnerModel?.Phone2 ?? "--";
                });

                BaseResponse<List<BusinessPartnerCurrencyModel>> currencyResponse = await _businessPartnerRepository.GetCurrencyList();
                Currencies.Clear();
                Currencies.AddRange(currencyResponse.Data);

                // Falls back to DEFAULT_CURRENCY when no currency entry is picked.
                ApplicationModel.Currency = Currencies.PreselectFirst(ApplicationModel?.Currency, true)?.FilterKey ?? StringConstants.DEFAULT_CURRENCY;
            }catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Does nothing until a customer is chosen. The document's mobile number comes from
        /// ContactEL1.
        /// </summary>
        public void UpdateApplicationModel()
        {
            if (BusinessPartnerModel == null)
            {
                return;
            }

            ApplicationModel.CardCode = BusinessPartnerModel.CardCode;
            ApplicationModel.CardName = BusinessPartnerModel.CardName;
            ApplicationModel.Email = BusinessPartnerModel.Email;
            ApplicationModel.MobileNum = BusinessPartnerModel.ContactEL1;
            ApplicationModel.Telephone1 = BusinessPartnerModel.Phone1;
            ApplicationModel.Telephone2 = BusinessPartnerModel.Phone2;
        }


        /// <summary>
        /// Clears the address, contact and lookup lists before assigning the customer. This way the
        /// reload started by the setter cannot preselect the previous customer's entries. The
        /// currency is set first, so the preselection looks for the new customer's currency.
        /// </summary>
        public void ChangeCustomer(BusinessPartnerModel bp)
        {
            ApplicationModel.Currency = bp.Currency ?? StringConstants.DEFAULT_CURRENCY;
            ApplicationModel.Address = "";
            ApplicationModel.Contact = 0;
            SelectedAddress = null;
            SelectedContactPerson = null;
            ContactPersons.Clear();
            SalesOrderAddress.Clear();
            Currencies.Clear();
            BusinessPartnerModel = bp;
        }

        void ToggleMoreMenu()
        {
            // Toggles only when the menu has entries, so an unconfigured menu never opens.
            if (MoreOptionMenus == null || MoreOptionMenus.Count == 0)
            {
                return;
            }

            IsMoreOptionsShown = !IsMoreOptionsShown;
        }

        void ResetId()
        {
            if (_isForDuplicate)
            {
                _applicationId = "";
            }
        }

        /// <summary>
        /// Compares calendar dates only, so 10:00 and 18:00 on the same day match. A null previous
        /// date never matches.
        /// </summary>
        public bool IsSameDocDueDate(DateTime date)
        {
            return prevDocDueDate?.Date == date.Date;
        }


        public void UpdatePrevDate()
        {
            prevDocDueDate = ApplicationModel.DocDueDate;
        }

        public bool HasItems()
        {
            return OrderManager.SalesItems.Count > 0;
        }

        public virtual void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems = true)
        {

        }

        /// <summary>
        /// EmptyItems and the totals are refreshed even when the user cancels.
        /// </summary>
        private async void OnDeleteItem(I item)
        {
            var confirm = await Application.Current.MainPage.DisplayAlert("Delete Item", "Are you sure you want to delete this item?", "Confirm", "Cancel");
            if (confirm)
            {
                OrderManager.SalesItems.Remove(item);
            }

            EmptyItems = OrderManager.SalesItems.Count == 0;
            OrderManager.Recompute();
        }

        public void OnEditItem(I editedItem)
        {
            // Matches on TempId, which UpdateSalesOrderItem carries over. With no match the list
            // is unchanged, but the totals are still recomputed.
            int index = OrderManager.SalesItems.ToList().FindIndex(p => p.TempId == editedItem.TempId);

            if (index >= 0)
            {
                OrderManager.SalesItems[index] = editedItem;
            }
            OrderManager.Recompute();
        }

        /// <summary>
        /// Pushes the document currency onto every existing item after it changes.
        /// </summary>
        public void OnEditDocCurrency()
        {
            foreach (var item in OrderManager.SalesItems)
            {
                item.Currency = ApplicationModel.Currency;
            }
        }

        /// <summary>
        /// Copies the document due date onto every item's delivery date.
        /// </summary>
        public void OnEditDelDate()
        {
            foreach (var item in OrderManager.SalesItems)
            {
                item.DelDate = ApplicationModel.DocDueDate;
            }
        }

        /// <summary>
        /// Checks run in order, and only the first failure is reported through SubmitActions before
        /// returning false.
        /// </summary>
        protected bool RequiredFieldsNotEmpty()
        {

            if (BusinessPartnerModel == null || BusinessPartnerModel.CardCode == "")
            {
                SubmitActions?.Invoke(ResourceClient<object>.Error("Please select a Customer"));
                return false;
            }

            if (OrderManager.SalesItems.Count == 0)
            {
                SubmitActions?.Invoke(ResourceClient<object>.Error("Please add at least one Item"));
                return false;
            }

            if (ApplicationModel.DocDate == null
                || SelectedAddress == null
                || SelectedContactPerson == null
                || ApplicationModel.Currency == null)
            {
                SubmitActions?.Invoke(ResourceClient<object>.Error("Please fill out required fields."));
                return false;
            }
            return true;
        }

        protected virtual async Task OnLoadItemAsync()
        {
            // Runs the subclass's LoadItemDetails task through FetchingRunner.
            await FetchingRunner(LoadItemDetails());
        }

        /// <summary>
        /// Copies the OrderManager totals into the document. The discount is sent as an amount,
        /// with IsPercent false, and is also written to UserInputDiscount.
        /// </summary>
        protected void BuildRequestDTO()
        {
            ApplicationModel.IsPercent = false;
            ApplicationModel.Subtotal = OrderManager.SalesSubtotal;
            ApplicationModel.TotalAmount = OrderManager.SalesTotalAmount;
            ApplicationModel.TaxAmount = OrderManager.TotalTax;
            ApplicationModel.UserInputDiscount = OrderManager.SalesDiscountAmount;
            ApplicationModel.DiscountAmount = OrderManager.SalesDiscountAmount;
            ApplicationModel.DiscountPercent = OrderManager.SalesDiscountPercent;
        }

        /// <summary>
        /// The base returns no task; subclasses override this to load their items.
        /// </summary>
        protected virtual Task LoadItemDetails()
        {
            return null;
        }

        /// <summary>
        /// Empty hook behind SaveDraftCommand, for subclasses to override.
        /// </summary>
        protected virtual void OnSaveDraft()
        {

        }

        /// <summary>
        /// Empty hook behind SubmitOrderCommand, for subclasses to override.
        /// </summary>
        protected virtual void OnSubmitOrder()
        {

        }
    }
}
