/*
 * Tabbed container whose second constructor opens it on a chosen child tab.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Views.General.Dashboard.melranix;
using DaltaLio.Views.HR.Attendance;
using DaltaLio.Views.HR.Claim;
using DaltaLio.Views.HR.Leave;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        public MainTabbedPage()
        {
            InitializeComponent();
        }

        public MainTabbedPage(int selectedIndex)
        {
            InitializeComponent();
            // The index must fall within the XAML-declared children, or the list indexer throws.
            CurrentPage = Children[selectedIndex];
        }
    }
}
