/*
 * Lists a month's proforma invoice submissions with infinite scrolling and keeps the list in step
 * through MessagingCenter messages. The constructor hands the month and query to the view model,
 * wires up the list and subscribes to create, update and delete messages, each of which forwards
 * the invoice to ViewModel.OnEditItem. OnAppearing adds handlers for the search bar's filter tap,
 * which opens a modal filter page, and for month changes, which set a new first-of-month date and
 * start a refresh. Tapping a row opens that invoice's details page.
 */
using DaltaLio.Controls.List;
using DaltaLio.Controls.Search;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common.Query;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.ProfomaInvoice.Create;
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
 // Learn more about making custom code visible in the Xamarin.Forms previewer
 // by visiting https://aka.ms/xamarinforms-previewer
 [XamlCompilation(XamlCompilationOptions.Compile)]
 public partial class ProformaInvoiceSubmissionPage : BaseListViewPage<ProfomaInvoiceSubmissionViewModel>
 {
  public ProformaInvoiceSubmissionPage(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
   : base(new ProfomaInvoiceSubmissionViewModel(salesOrderMonthModel, queryModel))
  {
   InitializeComponent();
   SetupInfiniteListview(CustomInfiniteListRefreshView);
   InitializeSubscriber();
  }

  protected override void OnAppearing()
  {
   base.OnAppearing();
   // The flag is reset on every appearance, so the guard below blocks repeated taps from pushing
   // more than one filter page until the page appears again.
   _filterShown = false;
   MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
   {
    if (!_filterShown)
    {
     _filterShown = true;
     var page = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.SI, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
     page.FilterSelected += (salesPerson, statuses, docItems) =>
     {
      // The chosen salesperson, statuses and document types replace the view model's filters, and
      // the badge is refreshed from the resulting notification text.
      ViewModel.UpdateFilters(salesPerson, statuses, docItems);
      SearchView.filterBadge.Text = ViewModel.FilterNotif;
     };

     await Navigation.PushModalAsync(page, false);
    }
   });
   MessagingCenter.Subscribe<ContentPage, SalesOrderMonthModel>(this, "UpdateMonthYearListing", async (sender, args) =>
   {
    // Month and year are both compared, so picking the same month in another year triggers a
    // reload.
    if (ViewModel.SelectedMonthYear.Month != args.Month || ViewModel.SelectedMonthYear.Year != args.Year)
    {
     ViewModel.SelectedMonthYear = new DateTime(args.Year, args.Month, 1);
     ViewModel.IsRefreshing = true;
    }
   });
   // Restores the badge text that OnDisappearing clears.
   SearchView.filterBadge.Text = ViewModel.FilterNotif;
  }

  protected override void OnDisappearing()
  {
   base.OnDisappearing();
   MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
   SearchView.filterBadge.Text = "";
  }

  protected override bool OnBackButtonPressed()
  {
   // Leaving with the back button drops the filter-tap and delete subscriptions before the base
   // handling runs.
   MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
   MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges");
   MessagingCenter.Unsubscribe<BaseViewModel, ProformaInvoiceModel>(this, "DeleteProformaInvoiceDetailChanges");
   return base.OnBackButtonPressed();
  }

  public void InitializeSubscriber()
  {
   MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "CreateProformaInvoiceChanges", (sender, arg) =>
   {
    // A created invoice is applied only if it has a date whose month matches the listed month; an
    // invoice dated in March reaches the list only when Month is 3, and the year is not checked.
    if (arg.ItemDate.HasValue && ViewModel.SalesOrderMonthModel.Month == arg.ItemDate?.Month)
     ViewModel.OnEditItem(arg, 0);
   });
   MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "UpdateProformaInvoiceDetailChanges", (sender, arg) =>
   {
    ViewModel.OnEditItem(arg, 0);
   });
   MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "DeleteProformaInvoiceDetailChanges", (sender, arg) =>
   {
    // Delete passes 1 to OnEditItem, while create and update pass 0.
    ViewModel.OnEditItem(arg, 1);
   });
  }

  private async void OnAddBtnTapped(object sender, EventArgs e)
  {
   await Navigation.PushAsync(new CreateProformaInvoicePage("", false, false, null));
  }

  public override DataTemplate GetDataTemplate()
  {
   return new DataTemplate(() =>
   {
    // Every row uses a SalesSubmissionCell built with false.
    return new SalesSubmissionCell(false);
   });
  }

  public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
  {
   // The cast throws if the tapped item is not a ProformaInvoiceModel.
   var model = (ProformaInvoiceModel)e.Item;
   DetailApprovalRouteModel detailRouteModel = DetailApprovalRouteModel.Default(model.Id);
   // The whole invoice travels as the route's Tag alongside the default route built from its Id.
   detailRouteModel.Tag = model;
   await Navigation.PushAsync(new ProformaInvoiceDetailsPage(detailRouteModel));
  }
 }
}
