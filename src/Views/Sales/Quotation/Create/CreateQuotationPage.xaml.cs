/*
 * Runs the page for creating or duplicating a quotation, tying view-model events to alerts and
 * navigation. The constructor builds the view model, wires the event handlers, and then either
 * copies a given quotation or loads items. Editing an item opens an item page whose choice is
 * passed back into the view model. After a submit, the page either returns to the caller or offers
 * to open the new quotation's details.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels;
using DaltaLio.ViewModels.Sales.Quotation.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.Quotation.Submission;

namespace DaltaLio.Views.Sales.Quotation.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateQuotationPage : CreateSalesViewPage<CreateQuotationViewModel, QuotationModel, SalesOrderItemModel>
    {
        public CreateQuotationPage(string applicationId = "", bool IsFromDetails = false, bool forDuplicate = false,
            BusinessPartnerModel businessPartner = null, QuotationModel orderModel = null)
            : base(new CreateQuotationViewModel(applicationId, forDuplicate))
        {
            InitializeComponent();
            Initialize();
            // OnSuccessResult reads this flag to choose between a plain alert and the view-details
            // prompt.
            _isFromDetails = IsFromDetails;
            // Both the flag and a model are needed to copy; forDuplicate with a null model falls
            // through to OnLoadItem.
            if (forDuplicate && orderModel != null)
            {
                ViewModel.CopyToData(orderModel);
            }
            else
            {
                ViewModel.OnLoadItem();
            }
        }

        private void Initialize()
        {
            HeaderView.CustomFrame.BindingContext = ViewModel;
            // Hands OnSuccessResult to SubmitResult as the callback it calls with the submit
            // result.
            ViewModel.SubmitActions += (result) => SubmitResult(result, (a) => OnSuccessResult(a));
            ViewModel.GetDataActions += (result) => GetDataResult(result);
            ViewModel.EditItemAction += (editingItem) => OnEditItem(editingItem);

            MenuItems.MenuSelected += (MenuSelect) => MenuItemTapped(MenuSelect);
            HeaderView.SearchItemClicked += () => SearchCustomer();

            EmptyView.CreateButtonClicked += (obj, e) => OnAddItems(obj, e);
        }

        private void OnPickerSelectedIndexChanged(object sender, EventArgs eventArgs)
        {

        }

        private async void OnEditItem(SalesOrderItemModel item)
        {
            var page = new CreateQuotationItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
            // Only the edited item is forwarded to the view model; the tax argument is not passed
            // on.
            page.SalesItemSelected += (dataItem, tax) =>
            {
                ViewModel.OnEditItem(dataItem);
            };
            await Navigation.PushAsync(page);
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
                if (await DisplayAlert("Success", $"{result.Message} View quotation?", "View Details", "Cancel"))
                {
                    // Removes the top page of the stack, so going back from the details page skips
                    // this form.
                    Navigation.RemovePage(Navigation.NavigationStack[(Navigation.NavigationStack.Count) - 1]);

                    // Id becomes "" when Data is not a QuotationModel; the Tag then holds a new
                    // model carrying only that id.
                    var id = (result.Data as QuotationModel)?.Id ?? "";
                    var approval = DetailApprovalRouteModel.Default(id);
                    approval.Tag = result.Data as QuotationModel ?? new QuotationModel { Id = id };
                    await Navigation.PushAsync(new QuotationDetailsPage(approval));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }
    }
}
