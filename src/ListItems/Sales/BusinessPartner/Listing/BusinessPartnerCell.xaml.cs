/*
 * A list cell for business partners whose two tap handlers take the partner model from the tap's
 * parameter and open a direction page or a contact page modally, without animation, on the app's
 * current main page.
 */
using DaltaLio.Views.Sales.BusinessPartner;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner.Listing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BusinessPartnerCell : ViewCell
	{
		public ViewModels.Sales.BusinessPartner.Listing.BusinessPartnerViewModel vm;
		public BusinessPartnerCell()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var vm = BindingContext as ViewModels.Sales.BusinessPartner.Listing.BusinessPartnerViewModel;
		}

		async void DirectionTapped(object sender, EventArgs e)
		{
			// The cast to TappedEventArgs throws if another event type arrives, while the as cast
			// yields null when the parameter isn't a partner model, and that null reaches the
			// page.
			var models = ((TappedEventArgs)e).Parameter as Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel;
			await Application.Current.MainPage.Navigation.PushModalAsync(new BusinessPartnerDirection(models), false);
		}

		async void ContactTapped(object sender, EventArgs e)
		{
			var models = ((TappedEventArgs)e).Parameter as Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel;
			await Application.Current.MainPage.Navigation.PushModalAsync(new BusinessPartnerContact(models), false);
		}
	}
}
