using InspireHR.X7.Views;
using DaltaLio.FontIcon;
using DaltaLio.Models.Common;
using DaltaLio.Utils;
using DaltaLio.ViewModels.HR.Leave.Create;
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Leave.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyLeavePage : ContentPage
    {
    }
}
