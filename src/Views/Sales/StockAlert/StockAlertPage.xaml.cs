/*
 * Shows stock alerts in an infinite-scrolling list, drawing each row as a StockAlertCell and
 * opening a details page for a tapped alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Sales.StockAlert;
using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.ListItems.Sales.StockAlert;


namespace DaltaLio.Views.Sales.StockAlert
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockAlertPage : BaseListViewPage<StockAlertViewModel>
    {
        public StockAlertPage() : base(new StockAlertViewModel())
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named refresh view exists only after
            // the XAML is loaded.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

		
		public override DataTemplate GetDataTemplate()
		{
			return new DataTemplate(() =>
			{
				return new StockAlertCell();
			});
		}

		public async override void ActionOnTapped(object sender, ItemTappedEventArgs e)
		{
			// A null item casts to null, which the check below skips.
			var item = (StockAlertModel)e.Item;
			if (item != null)
				await Navigation.PushAsync(new StockAlertDetailsPage(item));
		}
	}
}
