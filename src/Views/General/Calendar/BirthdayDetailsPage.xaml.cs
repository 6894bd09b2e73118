using DaltaLio.Controls.Details;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BirthdayDetailsPage : ContentPage
    {
        public BirthdayDetailsPage()
        {
            // Builds the page from its compiled XAML; this constructor sets no BindingContext, so
            // the refresh and avatar bindings stay unresolved until one is assigned.
            InitializeComponent();
        }
    }
}
