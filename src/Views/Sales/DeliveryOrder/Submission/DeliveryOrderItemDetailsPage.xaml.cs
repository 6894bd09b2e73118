/*
 * Shows one delivery order item on a XAML page, binding both the page and its header's frame to
 * the item it is given.
 */
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderItemDetailsPage : ContentPage
    {
        public DeliveryOrderItemDetailsPage(DeliveryOrderItemModel deliveryOrderItemModel)
        {
            InitializeComponent();
            BindingContext = deliveryOrderItemModel;
            // This must follow InitializeComponent, because HeaderView is only assigned when the
            // XAML loads.
            HeaderView.CustomFrame.BindingContext = deliveryOrderItemModel;
        }
    }
}
