using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderDetailsPage : BaseViewPage<DeliveryOrderDetailsViewModel>
    {

    }
}
