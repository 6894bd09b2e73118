/*
 * Switches the page between its shipping and billing tabs. The tapped tab's frame gets zero
 * padding and a size-15 label, while the other tab's frame gets 4 units of padding on one edge and
 * a size-13 label. The chosen tab name is then passed to TabChanged.
 */
using System;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms.Xaml;

using DaltaLio.Helpers.Constants;

using DaltaLio.ViewModels.Sales.BusinessPartner;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.BusinessPartner;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Helpers.Enums;

namespace DaltaLio.Views.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerDetails : BaseViewPage<BusinessPartnerDetailsViewModel>
    {
        #region EVENTS
        /// <summary>
        /// Any sender that is not frame_shipping is handled as the billing tab.
        /// </summary>
        public void OnTabChanged(object sender, EventArgs e)
        {
            if (sender.Equals(frame_shipping))
            {
                frame_shipping.Padding = new Xamarin.Forms.Thickness(0);
                // Both frames span three grid columns; in this branch shipping sits in row 0 and
                // billing in row 1.
                frame_shipping.SetValue(Xamarin.Forms.Grid.RowProperty, 0);
                frame_shipping.SetValue(Xamarin.Forms.Grid.ColumnSpanProperty, 3);

                label_shipping.FontSize = 15;

                frame_billing.Padding = new Xamarin.Forms.Thickness(0, 4, 0, 0);
                frame_billing.SetValue(Xamarin.Forms.Grid.RowProperty, 1);
                frame_billing.SetValue(Xamarin.Forms.Grid.ColumnSpanProperty, 3);

                label_billing.FontSize = 13;

                // The frames' layout is updated before TabChanged receives the lowercase tab key.
                TabChanged("shipping");
            }
            else
            {
                // Unselected shipping keeps 4 units of bottom padding, whereas unselected billing
                // above keeps 4 units of top padding.
                frame_shipping.Padding = new Xamarin.Forms.Thickness(0, 0, 0, 4);
                frame_shipping.SetValue(Xamarin.Forms.Grid.RowProperty, 0);
                frame_shipping.SetValue(Xamarin.Forms.Grid.ColumnSpanProperty, 3);

                label_shipping.FontSize = 13;

                frame_billing.Padding = new Xamarin.Forms.Thickness(0);
                // In this branch both frames are placed in row 0.
                frame_billing.SetValue(Xamarin.Forms.Grid.RowProperty, 0);
                frame_billing.SetValue(Xamarin.Forms.Grid.ColumnSpanProperty, 3);

                label_billing.FontSize = 15;

                TabChanged("billing");
            }
        }
        #endregion
    }
}
