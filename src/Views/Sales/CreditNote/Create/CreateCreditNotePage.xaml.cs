/*
 * Builds the credit-note creation screen on the shared sales create page, with its view model made
 * from an application id and a duplicate flag. A constructor either fills the view model from an
 * existing credit note or invoice or has it load its items. Initialize then wires view-model,
 * menu, header and empty-view events to the page's handlers and records whether the page was
 * opened from a details screen. That flag later decides where navigation goes after a successful
 * submit.
 */
using System;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.CreditNote.Create;
using DaltaLio.ViewModels.Sales.Quotation.Create;
using DaltaLio.Views.Sales.CreditNote.Submission;
using DaltaLio.Views.Sales.Quotation.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCreditNotePage : CreateSalesViewPage<CreateCreditNoteViewModel, CreditNoteApplicationModel, CreditNoteItemModel>
    {
        public CreateCreditNotePage(string applicationId="", bool IsFromDetails=false, bool forDuplicate=false,CreditNoteModel orderModel=null) : base(new CreateCreditNoteViewModel(applicationId,forDuplicate))
        {
            InitializeComponent();
            Initialize(IsFromDetails);
            // Copying needs both the flag and a model; a duplicate request without a model still
            // goes to OnLoadItem.
            if (forDuplicate==true && orderModel!=null)
            {
                ViewModel.CopyToData(orderModel);
            }
            else
            {
                ViewModel.OnLoadItem();
            }
        }

        /// <summary>
        /// Opened from an invoice: its data is copied in, OnLoadItem is not called, and
        /// IsFromDetails stays false.
        /// </summary>
        public CreateCreditNotePage(Models.Sales.Invoice.InvoiceModel orderModel) : base(new CreateCreditNoteViewModel("",false))
        {
            InitializeComponent();
            ViewModel.CopyToData(orderModel);
            Initialize();
        }

        void Initialize(bool IsFromDetails=false)
        {
            HeaderView.CustomFrame.BindingContext = ViewModel;

            // SubmitResult receives OnSuccessResult as the callback to run on success.
            ViewModel.SubmitActions += (result) => SubmitResult(result, (a) => OnSuccessResult(a));
            ViewModel.GetDataActions += (result) => GetDataResult(result);
            ViewModel.EditItemAction += (item) => OnEditItem(item);
            MenuItems.MenuSelected += (menu) => MenuItemTapped(menu);
            HeaderView.SearchItemClicked += () => SearchCustomer();
            EmptyView.CreateButtonClicked += (obj, e) => OnAddItems(obj, e);
            _isFromDetails = IsFromDetails;
        }

        private async void OnEditItem(CreditNoteItemModel item)
        {
            var page = new CreateCreditNoteItemPage(item);
            // The tax argument is ignored; only the edited item goes back to the view model.
            page.SalesItemSelected += (customer,tax) => { ViewModel.OnEditItem(customer); };
            await Navigation.PushAsync(page);
        }

        async void OnSuccessResult(ResourceClient<object> result)
        {
            if(_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                if (await DisplayAlert("Success", $"{result.Message} View credit note?", "View Details", "Cancel"))
                {
                    // Takes the last entry off the navigation stack so the details page is pushed
                    // in its place.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);

                    // Falls back to an empty id when Data is not a CreditNoteModel.
                    var id = (result.Data as CreditNoteModel)?.Id ?? "";

                    var tag = DetailApprovalRouteModel.Default(id);
                    // Without a returned model, the tag gets a new model that carries only the id.
                    tag.Tag = (result.Data as CreditNoteModel) ?? new Models.Sales.CreditNote.Create.CreditNoteModel { Id = id };

                    await Navigation.PushAsync(new CreditNoteDetailsPage(tag));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }
    }
}
