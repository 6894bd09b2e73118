/*
 * Shows an item's details, bound to a new ItemDetailViewModel created with no arguments.
 */
namespace DaltaLio.Views
{
    using DaltaLio.ViewModels.Common;
    using Xamarin.Forms;

    public partial class ItemDetailPage : ContentPage
    {
        public ItemDetailPage()
        {
            InitializeComponent();
            BindingContext = new ItemDetailViewModel();
        }
    }
}
