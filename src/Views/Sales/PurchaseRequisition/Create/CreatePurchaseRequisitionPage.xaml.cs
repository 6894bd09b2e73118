/*
 * Xamarin.Forms page for building a purchase requisition, or duplicating one, before submitting
 * it. The constructor binds the header to the view model and subscribes this page to the view
 * model's submit, data-load and item-edit events. It also subscribes to the empty view's create
 * button and to the required-date picker losing focus, then asks the view model to load. Adding or
 * editing items pushes item pages whose callbacks hand results back to the view model. After a
 * successful submit, the page either pops back or offers to open the new requisition's details
 * page.
 */
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.PurchaseRequisiton.Create;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.PurchaseRequisition.Submission;
using DaltaLio.Views.Sales.SalesItems;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePurchaseRequisitionPage : BaseViewPage<CreatePurchaseRequisitionViewModel>
    {
        /// <summary>
        /// Set once in the constructor; decides whether a successful submit simply pops back or
        /// offers the details page.
        /// </summary>
        bool _isFromDetails;

        public CreatePurchaseRequisitionPage(string applicationId, bool isFromDetails, bool forDuplicate) : base(new CreatePurchaseRequisitionViewModel(applicationId, forDuplicate))
        {
            InitializeComponent();
            _isFromDetails = isFromDetails;
            HeaderView.CustomFrame.BindingContext = ViewModel;
            ViewModel.SubmitActions += OnSubmitResult;
            ViewModel.GetDataActions += OnGetDataResult;
            ViewModel.EditItemAction += OnEditingItem;
            EmptyView.CreateButtonClicked += OnAddItemsTapped;
            RequiredDate.CustomDatePicker.Unfocused += OnDateFocusChanged;
            // Called only after every subscription above, so results the view model raises through
            // those events reach this page.
            ViewModel.OnLoadItem();
        }

        /// <summary>
        /// Prompts only when items exist and the picked date fails IsSameDocDueDate; UpdatePrevDate
        /// runs on every path, including Cancel and an empty item list.
        /// </summary>
        protected async void OnChangeDelDate(DateTime selectedDate)
        {
            if (ViewModel.HasItems())
            {
                if (!ViewModel.IsSameDocDueDate(selectedDate))
                {
                    bool answer = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Change Date", "You are about to change the date, do you want to apply changes on all items?", "OK", "Cancel");
                    if (answer)
                    {
                        ViewModel.OnEditDelDate();
                    }
                }
            }

            ViewModel.UpdatePrevDate();
        }

        private async void OnAddItems(object sender, EventArgs eventArgs)
        {
            // The chosen items come back together through MultipleSalesItemSelected and are passed
            // to the view model as one batch.
            var salesItemsListPage = new SalesItemsListPage(true, null, null, true, "")
            {
                MultipleSalesItemSelected = items =>
                {
                    ViewModel.OnAddMultipleSalesItems(items);
                },
            };
            await Navigation.PushAsync(salesItemsListPage);
        }

        private async void OnEditItem(PurchaseRequisitionItemModel item)
        {
            // TempId is set explicitly so the edited copy carries the same temporary id back
            // through OnEditPRItem.
            var salesItem = new Models.Sales.SalesOrder.SalesOrderItemModel(item)
            {
                TempId = item.TempId,
            };

            // The item page receives the requisition's current RequiredDate along with the
            // converted item.
            CreatePurchaseRequisitionItemPage createPurchaseRequisitionItemPage = new CreatePurchaseRequisitionItemPage(ViewModel.RequiredDate, salesItem);
            createPurchaseRequisitionItemPage.SalesItemSelected += (editedItem) => {
                ViewModel.OnEditPRItem(editedItem);
            };

            await Navigation.PushAsync(createPurchaseRequisitionItemPage);
        }

        private async void OnSuccessResult(ResourceClient<object> result)
        {
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                var response = await DisplayAlert("Success", result.Message + " View purchase requisition?", "View Details", "Cancel");

                if (response)
                {
                    // Removes the top page of the stack, which is this form while the alert is
                    // shown, so going back from the details page skips the finished form.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    // If Data is not a PurchaseRequisitionModel, the id becomes an empty string
                    // and the route's Tag becomes a new model holding only that id.
                    var purchaseRequisitionId = (result.Data as PurchaseRequisitionModel)?.Id ?? "";
                    var route = DetailApprovalRouteModel.Default(purchaseRequisitionId);
                    route.Tag = result.Data as PurchaseRequisitionModel ?? new PurchaseRequisitionModel() { Id = purchaseRequisitionId };

                    await Navigation.PushAsync(new PurchaseRequisitionDetailsPage(route));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }

        private void OnSubmitResult(ResourceClient<object> result)
        {
            // The base page's SubmitResult receives OnSuccessResult as the callback for the
            // response.
            SubmitResult(result, response =>
            {
                OnSuccessResult(response);
            });
        }

        private void OnGetDataResult(ResourceClient<object> result)
        {
            GetDataResult(result);
        }

        private void OnEditingItem(PurchaseRequisitionItemModel editingItem)
        {
            OnEditItem(editingItem);
        }

        private void OnAddItemsTapped(object obj, EventArgs e)
        {
            OnAddItems(obj, e);
        }

        private void OnDateFocusChanged(object obj, FocusEventArgs e)
        {
            // Takes the date from the sender of the Unfocused event subscribed in the constructor,
            // cast to DatePicker.
            OnChangeDelDate((obj as DatePicker).Date);
        }
    }
}
