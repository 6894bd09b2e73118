/*
 * Hosts the page for creating a quotation by specializing the generic sales-entry base page with
 * the quotation view model, quotation model and sales order item type. The constructor loads the
 * XAML and binds it to the base class's view model. Most overrides pass straight to the base.
 * Submission sends successful results through OnSuccessResult, and item edits go directly to the
 * view model.
 */
using Plugin.Messaging;
using System;
using System.Runtime.CompilerServices;
using DaltaLio.Messages.Service;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.BusinessPartner;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ServiceResources.Enums;
using DaltaLio.ViewModels.DialogSelection;
using DaltaLio.ViewModels.Sales.Quotation.Create;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Dialog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateQuotationPage : CreateSalesViewPage<CreateQuotationViewModel, QuotationModel, SalesOrderItemModel>
    {
        public CreateQuotationPage()
        {
            InitializeComponent();

            // Set after InitializeComponent, so the bindings declared in XAML already exist and
            // resolve against the view model.
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Gives OnSuccessResult to the base two-argument overload as the callback for a successful
        /// result.
        /// </summary>
        protected override void SubmitResult(ResourceClient<object> result) =>
            base.SubmitResult(result, a => OnSuccessResult(a));

        /// <summary>
        /// Sealed, so pages deriving from this one cannot replace the success handling.
        /// </summary>
        protected sealed override void OnSuccessResult(ResourceClient<object> result)
        {
            base.OnSuccessResult(result);
        }

        protected override void OnAddItems(object sender, EventArgs e) =>
            base.OnAddItems(sender, e);

        protected override void GetDataResult(ResourceClient<object> result) =>
            base.GetDataResult(result);

        protected sealed override void OnEditItem(SalesOrderItemModel editingItem) =>
            base.OnEditItem(editingItem);

        protected override void MenuItemTapped(NavigationMenuModel menu) =>
            base.MenuItemTapped(menu);

        protected override void SearchCustomer() =>
            base.SearchCustomer();

        /// <summary>
        /// The tax argument is not passed on, and the view model receives only the item.
        /// </summary>
        protected override void EditItems(SalesOrderItemModel item, decimal tax) =>
            ViewModel.OnEditItem(item);
    }
}
