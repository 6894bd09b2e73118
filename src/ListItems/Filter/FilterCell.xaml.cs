/*
 * Loads this list cell's layout from its compiled XAML and adds no other behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterCell : ViewCell
    {
        public FilterCell()
        {
            InitializeComponent();
        }
    }
}
