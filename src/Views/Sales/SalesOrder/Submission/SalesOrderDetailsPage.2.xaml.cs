using Xamarin.Forms;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    public partial class SalesOrderDetailsPage : ContentPage
    {
    }  
}
