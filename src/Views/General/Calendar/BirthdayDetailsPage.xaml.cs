/*
 * Shows one calendar birthday entry: the constructor builds the XAML-defined page, then binds it
 * to the given activity model.
 */
using DaltaLio.Controls.Details;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Models.General.Calendar;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BirthdayDetailsPage : ContentPage
    {
        public BirthdayDetailsPage(CalendarActivityModel birthday)
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML-created child views inherit this model for
            // their bindings.
            BindingContext = birthday;
        }
    }
}
