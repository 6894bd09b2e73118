/*
 * A list cell whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.Sales.SalesOrder;

namespace DaltaLio.ListItems.Sales.SalesOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderSubmissionMonthCell : ViewCell
    {
        public SalesOrderSubmissionMonthCell()
        {
            // Builds the XAML-declared views; without it the cell renders empty.
            InitializeComponent();
        }
    }
}
