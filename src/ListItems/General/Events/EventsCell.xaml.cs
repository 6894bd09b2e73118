/*
 * Builds this list cell from its compiled XAML layout, with no further logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsCell : ViewCell
    {
        public EventsCell()
        {
            InitializeComponent();
        }
    }
}
