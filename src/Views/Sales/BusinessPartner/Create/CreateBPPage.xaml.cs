/*
 * Runs a page for entering a new business partner application and passes each user choice into a
 * CreateBusinessPartnerViewModel built from the application id. Pickers and the address, contact
 * and email editors open as modal pages, and each one writes its result back through a callback
 * that is subscribed before the page is pushed. The view model reports submit results, data-load
 * results and edit requests through delegates wired in the constructor. The page answers those
 * with alerts, navigation or the matching editor. The header entry feeds the partner name, and the
 * secondary call-to-action button leads to a leave-page confirmation.
 */
using DaltaLio.Controls.Buttons;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.ListItems.Sales.BusinessPartner.Create;
using DaltaLio.Models.BusinessPartner;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.BusinessPartner.Create;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.BusinessPartner.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateBPPage : BaseViewPage<CreateBusinessPartnerViewModel>
    {
        /// <summary>
        /// The view model is created here and handed to the base class. The subscriptions below
        /// follow InitializeComponent because HeaderView and CTABtns are XAML-named elements, which
        /// are only assigned once it has run.
        /// </summary>
        public CreateBPPage(string applicationId) : base(new CreateBusinessPartnerViewModel(applicationId))
        {
            InitializeComponent();
            // The header's inner frame is given the view model as its binding context explicitly,
            // so its bindings resolve against the view model rather than whatever context it would
            // otherwise inherit.
            HeaderView.CustomFrame.BindingContext = ViewModel;
            ViewModel.SubmitActions += SubmitCBPResult;
            ViewModel.GetDataActions += GetTotalsResult;
            ViewModel.EditAddressAction += OnEditAddressRequested;
            ViewModel.EditContactAction += OnEditContactRequested;
            HeaderView.HeaderEntryTextChanged += OnHeaderSearchTextChanged;
            CTABtns.SecondaryBtn.Clicked += OnCancelRequested;
        }

        /// <summary>
        /// The popup receives null here and an existing item in OnEditAddress. Both raise the same
        /// AddressAdded event, which is routed to ViewModel.OnAddAddress or ViewModel.OnEditAddress
        /// depending on which method opened the popup.
        /// </summary>
        private async void OnAddAddress(object sender, EventArgs eventArgs)
        {
            PopupAddNewAddress newAddress = new PopupAddNewAddress(null);
            newAddress.AddressAdded += (item) =>
            {
                ViewModel.OnAddAddress(item);
            };
            await Navigation.PushModalAsync(newAddress, false);
        }

        /// <summary>
        /// Reached only through OnEditAddressRequested when the view model raises
        /// EditAddressAction. The item being edited is passed to the popup.
        /// </summary>
        private async void OnEditAddress(BusinessPartnerApplicationAddressModel item)
        {
            PopupAddNewAddress newAddress = new PopupAddNewAddress(item);
            newAddress.AddressAdded += (editedItem) =>
            {
                ViewModel.OnEditAddress(editedItem);
            };
            await Navigation.PushModalAsync(newAddress, false);
        }

        private async void OnAddContact(object sender, EventArgs eventArgs)
        {
            PopupAddNewContact newContact = new PopupAddNewContact(null);
            newContact.ContactAdded += (item) =>
            {
                ViewModel.OnAddContact(item);
            };
            await Navigation.PushModalAsync(newContact, false);
        }

        /// <summary>
        /// Reached only through OnEditContactRequested. It mirrors the address edit flow, with
        /// ContactAdded routed to ViewModel.OnEditContact.
        /// </summary>
        private async void OnEditContact(BusinessPartnerModel.BusinessPartnerContactModel item)
        {
            PopupAddNewContact newContact = new PopupAddNewContact(item);
            newContact.ContactAdded += (editedItem) =>
            {
                ViewModel.OnEditContact(editedItem);
            };
            await Navigation.PushModalAsync(newContact, false);
        }

        /// <summary>
        /// Emails have an add path only; nothing on this page opens the email popup with an
        /// existing item.
        /// </summary>
        private async void OnAddEmail(object sender, EventArgs eventArgs)
        {
            PopupAddNewEmail newEmail = new PopupAddNewEmail(null);
            newEmail.EmailAdded += (item) =>
            {
                ViewModel.OnAddEmail(item);
            };
            await Navigation.PushModalAsync(newEmail, false);
        }

        #region Event Handlers
        private async void OnCancel(object sender, EventArgs eventArgs)
        {
            // DisplayAlert returns true only for the accept button, "Confirm". Choosing "Cancel"
            // keeps the page and its unsaved entries as they are.
            bool result = await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel");

            if (result)
                await Navigation.PopAsync();
        }

        private void OnOpenDocDateDatePicker(object sender, EventArgs e)
        {
          
        }

        private void OnDocDateChanged(object sender, DateChangedEventArgs eventArgs)
        {
            // The date chosen in the picker is copied straight onto the application model.
            ViewModel.BusinessPartnerApplicationModel.DocDate = eventArgs.NewDate;
        }

        private async void OnSelectTermCode(object sender, EventArgs e)
        {
            // The term code, group code, currency, price list and shipping type pickers store only
            // the selected item's FilterTitle on the model. The BP type and tax code pickers
            // instead assign the whole selected item to a view model property.
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.TermCodes, "Term Codes");
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.BusinessPartnerApplicationModel.PaymentGroup = selectedItem.FilterTitle;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        private async void OnSelectBpType(object sender, EventArgs e)
        {
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.Types, "BP Types");
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.SelectedBPType = selectedItem;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        private async void OnSelectGroupCode(object sender, EventArgs e)
        {
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.GroupCodes, "Group Codes");
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.BusinessPartnerApplicationModel.GroupName = selectedItem.FilterTitle;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        private async void OnSelectBpCurrency(object sender, EventArgs e)
        {
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.Currencies, "BP Currency");
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.BusinessPartnerApplicationModel.Currency = selectedItem.FilterTitle;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        private async void OnSelectPriceList(object sender, EventArgs e)
        {
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.PriceList, "Price List");
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.BusinessPartnerApplicationModel.PriceName = selectedItem.FilterTitle;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        private async void OnSelectVatCode(object sender, EventArgs e)
        {
            // Unlike the other pickers, this one passes three extra flags to ReusableFilterPage,
            // while the shipping type picker passes two.
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.TaxCodes, "Tax Code", false, true, true);
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.SelectedTaxCode = selectedItem;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        private async void OnSelectShippingType(object sender, EventArgs e)
        {
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.ShippingType, "Shipping Type", false, true);
            reusableFilterPage.UpdateSelectedItem += (selectedItem) =>
            {
                ViewModel.BusinessPartnerApplicationModel.ShippingType = selectedItem.FilterTitle;
            };

            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        public void OnTabChanged(object sender, EventArgs e)
        {
            // The sender is expected to be one of the two tab frames, with a ClassId of "shipping"
            // or "billing".
            var id = (sender as Frame).ClassId;

            // The chosen tab gets the light blue fill, a light grey border and grey text, and the
            // other tab is reset to white with light grey text. Any other id leaves both tabs
            // styled as unselected, yet it is still passed on to UpdateSelectedAddressTab.
            frame_shipping.BackgroundColor = id == "shipping" ? Color.FromHex("F4F9FE") : Color.White;
            frame_billing.BackgroundColor = id == "billing" ? Color.FromHex("F4F9FE") : Color.White;

            frame_shipping.BorderColor = id == "shipping" ? Color.LightGray : Color.White;
            frame_billing.BorderColor = id == "billing" ? Color.LightGray : Color.White;

            label_shipping.TextColor = id == "shipping" ? Color.Gray : Color.LightGray;
            label_billing.TextColor = id == "billing" ? Color.Gray : Color.LightGray;

            ViewModel.UpdateSelectedAddressTab(id);
        }
        #endregion

        #region Result Handlers
        private void SubmitCBPResult(ResourceClient<object> result)
        {
            // SubmitResult in the base class receives this success callback. The server message is
            // always shown, but the page pops only when response.Data is a string; otherwise the
            // user stays on the page after the alert.
            SubmitResult(result, async response =>
            {
                await DisplayAlert("Success", response.Message, "OK");

                if (response.Data is string)
                {
                    await Navigation.PopAsync();
                }
            });
        }

        private void GetTotalsResult(ResourceClient<object> result)
        {
            // Loaded-data results are handled entirely by the base class GetDataResult, with no
            // page-specific handling.
            GetDataResult(result);
        }

        private void OnEditAddressRequested(BusinessPartnerApplicationAddressModel editingItem)
        {
            // Adapts the view model's edit-address delegate to the popup-opening method, so the
            // popup flow stays in the page.
            OnEditAddress(editingItem);
        }

        private void OnEditContactRequested(BusinessPartnerModel.BusinessPartnerContactModel editingItem)
        {
            // Adapts the view model's edit-contact delegate to the popup-opening method in the
            // same way.
            OnEditContact(editingItem);
        }
        #endregion

        private void OnHeaderSearchTextChanged(string newText)
        {
            // Every change to the header entry text overwrites CardName, so the header doubles as
            // the partner name input.
            ViewModel.BusinessPartnerApplicationModel.CardName = newText;
        }

        private void OnCancelRequested(object sender, EventArgs args)
        {
            // Forwards the secondary button's click to OnCancel, so it shows the same leave-page
            // confirmation.
            OnCancel(sender, args);
        }
    }
}
