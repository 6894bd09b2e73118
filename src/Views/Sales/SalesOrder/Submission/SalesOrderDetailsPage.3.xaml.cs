/*
 * Declares the sales order details page as a Xamarin.Forms ContentPage whose XAML is compiled at
 * build time, with a constructor that only loads that markup.
 */
using DaltaLio.Enums.Sales.SalesOrder;
using Plugin.Messaging;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.PriceList;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Lookup;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using static DaltaLio.Utility.LocalizationHelpers.LocalizationResourceManager;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderDetailsPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent builds the XAML layout and assigns named elements, so it must run
        /// before they are used.
        /// </summary>
        public SalesOrderDetailsPage() => InitializeComponent();
    }
}
