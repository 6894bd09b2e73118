/*
 * List cell whose constructor flag shows either an item-count label or a customer section, never
 * both; the default false shows the customer section.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Sales;
using DaltaLio.Models;
using DaltaLio.Helpers.Amount;
using Plugin.LocalNotification;

namespace DaltaLio.ListItems.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesSubmissionCell : ViewCell
    {
        public SalesSubmissionCell(bool HasItemCount = false)
        {
            // Must run first, because the named XAML elements set below are only created here.
            InitializeComponent();
            ItemCountLabel.IsVisible = HasItemCount;
            CustomerStack.IsVisible = !HasItemCount;
        }
    }
}
