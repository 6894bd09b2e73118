/*
 * Code-behind for a Xamarin.Forms page that builds its XAML-defined layout, then binds it to a new
 * NewItemViewModel.
 */
namespace DaltaLio.Views
{
    using DaltaLio.ViewModels.Common;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class NewItemPage : ContentPage
    {
        public Models.Common.Item Item { get; set; }

        public NewItemPage()
        {
            InitializeComponent();

            this.BindingContext = new NewItemViewModel();
        }
    }
}
