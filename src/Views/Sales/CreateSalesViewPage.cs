/*
 * Builds the shared page logic for creating a sales document. Each picker follows the same
 * pattern: check that a customer is set, create a child page, subscribe a lambda that writes the
 * chosen value into ViewModel, then push that page. Because of this, selections reach the view
 * model only through those callbacks, which run later when the child page raises its event, not
 * when the await finishes. The more-options menu handler uses the same pattern for five copy-from
 * sources and always closes the menu afterwards, even when the customer check fails.
 */
#region Imports

using System;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.BusinessPartner;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter;
using DaltaLio.Views.Sales.SalesItems;
using Xamarin.Forms;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;

#endregion

namespace DaltaLio.Views.Sales
{
    public class CreateSalesViewPage<T, S, I> : BaseViewPage<T>
        where T : CreateSalesViewModel<S, I>
        where S : SalesOrderModel
        where I : SalesOrderItemModel, new()

    {
        protected bool _isFromDetails;

        public CreateSalesViewPage(T viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// Shows an alert and returns false when no customer is set. Callers return early on false.
        /// The alert is awaited, so the caller stops until the user dismisses it.
        /// </summary>
        protected async Task<Boolean> CheckCustomer()
        {
            if (ViewModel.BusinessPartnerModel == null)
            {
                await DisplayAlert("No Customer Selected", "Please select a customer first", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks for confirmation only when a customer is already set, and Cancel leaves it
        /// unchanged. The first selection goes straight to the list. The alert is shown on
        /// Application.Current.MainPage, not on this page.
        /// </summary>
        protected async void SearchCustomer()
        {
            if (ViewModel.BusinessPartnerModel != null)
            {
                if (!await Application.Current.MainPage.DisplayAlert("Change Customer",
                    "You are about to change the customer, details will be removed. Continue?", "OK", "Cancel"))
                {
                    return;
                }
            }

            CustomerListPage customerListPage = new CustomerListPage();
            // The dialog warns that details will be removed, but that work is done inside
            // ChangeCustomer. This lambda only passes the chosen customer to it.
            customerListPage.CustomerSelected += customer =>
            {
                ViewModel.ChangeCustomer(customer);
            };

            await Navigation.PushAsync(customerListPage);
        }

        protected async void OnSelectAddress(Object sender, EventArgs eventArgs)
        {
            if (await CheckCustomer() == false)
            {
                return;
            }
            // The selected item's ObjectTag is cast directly, so a tag of another type throws
            // InvalidCastException. The false argument to PushModalAsync opens the picker without
            // animation.
            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.SalesOrderAddress,
                "Select Address", false, false, false);
            reusableFilterPage.UpdateSelectedItem += selectedAddress =>
            {
                ViewModel.SelectedAddress = (BusinessPartnerSavedAddressModel) selectedAddress.ObjectTag;
            };
            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        protected async void OnSelectSalesContact(Object sender, EventArgs eventArgs)
        {
            if (await CheckCustomer() == false)
            {
                return;
            }

            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.ContactPersons,
                "Select Contact Person", false, false, false);
            reusableFilterPage.UpdateSelectedItem += selectedSales =>
            {
                // Uses the same direct cast as the address picker, here to the contact model.
                ViewModel.SelectedContactPerson = (BusinessPartnerSavedContactModel) selectedSales.ObjectTag;
            };
            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        protected async void OnSelectCurrency(object sender, EventArgs eventArgs)
        {
            if (await CheckCustomer() == false)
            {
                return;
            }

            ReusableFilterPage reusableFilterPage = new ReusableFilterPage(ViewModel.Currencies,
                "Select Currency", false, false, false);
            reusableFilterPage.UpdateSelectedItem += selectedCurrency =>
            {
                // The currency is stored as the item's FilterTitle text. It must be assigned
                // before OnEditDocCurrency runs, so that call sees the new value.
                ViewModel.ApplicationModel.Currency = selectedCurrency.FilterTitle;
                ViewModel.OnEditDocCurrency();
            };
            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        /// <summary>
        /// A prompt appears only when the document has items and the new date differs. For example,
        /// with no items, or with the same date, nothing is asked and only UpdatePrevDate runs. OK
        /// applies the date to the items through OnEditDelDate; Cancel leaves them as they are.
        /// </summary>
        protected async void OnChangeDelDate(DateTime selectedDate)
        {
            if (ViewModel.HasItems() && !ViewModel.IsSameDocDueDate(selectedDate))
            {
                if (await Application.Current.MainPage.DisplayAlert("Change Date",
                    "You are about to change the date, do you want to apply changes on all items?", "OK", "Cancel"))
                {
                    ViewModel.OnEditDelDate();
                }
            }

            // Runs on every path, whether the prompt was skipped, accepted or cancelled.
            ViewModel.UpdatePrevDate();
        }

        protected async void OnAddItems(Object sender, EventArgs eventArgs)
        {
            if (await CheckCustomer() == false)
            {
                return;
            }

            // CheckCustomer above ensures BusinessPartnerModel is not null, so reading CardCode
            // here cannot fail on a missing customer.
            SalesItemsListPage salesItemListPage = new SalesItemsListPage(true, null, ViewModel.SalesModule, true,
                ViewModel.BusinessPartnerModel.CardCode);
            salesItemListPage.MultipleSalesItemSelected += items =>
            {
                ViewModel.OnAddMultipleSalesItems(items, true);
            };
            await Navigation.PushAsync(salesItemListPage);
        }

        /// <summary>
        /// Unknown menu keys match no case and fall through to close the menu. The five cases
        /// differ only in the source document type and in the third constructor flag.
        /// </summary>
        protected async void MenuItemTapped(NavigationMenuModel menu)
        {
            switch (menu.MenuKey)
            {
                case MoreOptionsKeyEnum.COPY_FROM_SALES_ORDER:
                {
                    if (await CheckCustomer() == false)
                    {
                        // The early return skips the final line, so the menu has to be closed here
                        // as well.
                        ViewModel.IsMoreOptionsShown = false;
                        return;
                    }

                    MultipleSelectSalesModulePage salesItemListPage = new MultipleSelectSalesModulePage(
                        SalesModuleEnum.SalesTypeModuleEnum.SO, true, true);
                    salesItemListPage.MultipleSalesItemSelected += items =>
                    {
                        ViewModel.OnAddMultipleSalesItems(items, true);
                    };

                    // PushAsync finishes once the page is shown, not when items are picked. The
                    // menu therefore closes right after navigation, and items arrive later through
                    // the event.
                    await Navigation.PushAsync(salesItemListPage);

                    break;
                }
                case MoreOptionsKeyEnum.COPY_FROM_DELIVERY_ORDER:
                {
                    if (await CheckCustomer() == false)
                    {
                        ViewModel.IsMoreOptionsShown = false;
                        return;
                    }

                    MultipleSelectSalesModulePage salesItemListPage = new MultipleSelectSalesModulePage(
                        SalesModuleEnum.SalesTypeModuleEnum.DO, true, true);
                    salesItemListPage.MultipleSalesItemSelected += items =>
                    {
                        ViewModel.OnAddMultipleSalesItems(items, true);
                    };

                    await Navigation.PushAsync(salesItemListPage);

                    break;
                }
                case MoreOptionsKeyEnum.COPY_FROM_SALES_INVOICE:
                {
                    if (await CheckCustomer() == false)
                    {
                        ViewModel.IsMoreOptionsShown = false;
                        return;
                    }

                    MultipleSelectSalesModulePage salesItemListPage = new MultipleSelectSalesModulePage(
                        SalesModuleEnum.SalesTypeModuleEnum.SI, true, false);
                    salesItemListPage.MultipleSalesItemSelected += items =>
                    {
                        ViewModel.OnAddMultipleSalesItems(items, true);
                    };

                    await Navigation.PushAsync(salesItemListPage);

                    break;
                }
                case MoreOptionsKeyEnum.COPY_FROM_QUOTATION:
                {
                    if (await CheckCustomer() == false)
                    {
                        ViewModel.IsMoreOptionsShown = false;
                        return;
                    }

                    MultipleSelectSalesModulePage salesItemListPage = new MultipleSelectSalesModulePage(
                        SalesModuleEnum.SalesTypeModuleEnum.QUO, true, true);
                    salesItemListPage.MultipleSalesItemSelected += items =>
                    {
                        ViewModel.OnAddMultipleSalesItems(items, true);
                    };

                    await Navigation.PushAsync(salesItemListPage);

                    break;
                }
                case MoreOptionsKeyEnum.COPY_FROM_PROFORMA_INVOICE:
                {
                    if (await CheckCustomer() == false)
                    {
                        ViewModel.IsMoreOptionsShown = false;
                        return;
                    }

                    MultipleSelectSalesModulePage salesItemListPage = new MultipleSelectSalesModulePage(
                        SalesModuleEnum.SalesTypeModuleEnum.PI, true, false);
                    salesItemListPage.MultipleSalesItemSelected += items =>
                    {
                        ViewModel.OnAddMultipleSalesItems(items, true);
                    };
                    await Navigation.PushAsync(salesItemListPage);

                    break;
                }
            }

            // Closes the menu after every handled key and after any key that matched no case.
            ViewModel.IsMoreOptionsShown = false;
        }
    }
}
