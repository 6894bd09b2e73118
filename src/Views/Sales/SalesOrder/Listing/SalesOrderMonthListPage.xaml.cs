/*
 * Shows a refreshable, endlessly scrolling list inside a Frame, backed by a
 * SalesOrderDocumentViewModel created with the "month" argument, and opens a submission page for a
 * tapped row. The constructor loads the layout, binds the frame and the list content to the view
 * model, renders each row as a SalesOrderSubmissionMonthCell and wires the tap handler. A parent
 * view model can be linked later through SetBindingFromParent.
 */
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Listing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderMonthListPage : Frame
    {
        private readonly SalesOrderDocumentViewModel ViewModel;

        /// <summary>
        /// Starts true and is false while a page push is being awaited, so extra taps in that time
        /// are ignored.
        /// </summary>
        private bool _canNavigate;

        public SalesOrderMonthListPage()
        {
            _canNavigate = true;

            InitializeComponent();
            BindingContext = ViewModel = new SalesOrderDocumentViewModel("month");
            SetupInfiniteListview();
        }


        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = ViewModel;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                var salesOrderMonthCell = new SalesOrderSubmissionMonthCell();
                return salesOrderMonthCell;
            });

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
        }

        public void SetBindingFromParent(SalesOrderViewModel parentVM)
        {
            ViewModel.SetParentBinding(parentVM);
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            if (_canNavigate)
            {
                _canNavigate = false;
                // Every tapped item is expected to be a SalesOrderMonthModel; any other item type
                // makes this cast throw.
                var item = (SalesOrderMonthModel)e.Item;


                // The tapped item goes to the submission page together with the query model from
                // this page's view model.
                await Navigation.PushAsync(new SalesOrderSubmissionPage(item, ViewModel.GetQueryModel()));
                _canNavigate = true;
            }
        }
    }
}
