/*
 * A message list cell that passes taps on its checkbox to the view model it was given, and that
 * view model toggles the row's selection.
 */
using System;
using DaltaLio.Models.General.Messages;
using DaltaLio.ViewModels.General.Messages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesCell : ViewCell
    {
        private readonly MessagesViewModel _viewModel;

        public MessagesCell(MessagesViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        private void OnCheckboxTapped(object sender, EventArgs e)
        {
            // The cell's BindingContext must be a MessagesModel, or this cast throws.
            _viewModel.ToggleItemSelection((MessagesModel)BindingContext);
        }
    }
}
