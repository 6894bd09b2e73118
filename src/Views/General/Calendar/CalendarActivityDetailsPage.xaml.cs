/*
 * Code-behind for a page showing one calendar activity's details, binding its compiled XAML to a
 * view model created from the given calendar id.
 */
using DaltaLio.Helpers;
using DaltaLio.ViewModels.General.Calendar;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CalendarActivityDetailsPage : ContentPage
    {
        private readonly CalendarActivityDetailViewModel vm;
        public CalendarActivityDetailsPage(string calendarId)
        {
            InitializeComponent();
            // The view model is stored in a field and also set as BindingContext, so the XAML
            // bindings and this class share the same instance.
            BindingContext = vm = new CalendarActivityDetailViewModel(calendarId);
        }
    }
}
