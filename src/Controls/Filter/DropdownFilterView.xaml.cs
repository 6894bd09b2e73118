/*
 * Opens its picker when the frame is tapped, and broadcasts the picker's selected index through
 * MessagingCenter whenever an option is chosen.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropdownFilterView : Frame
    {
        public DaltaLio.ViewModels.Filter.DropdownFilterViewModel vm;

        public DropdownFilterView()
        {
            InitializeComponent();
        }

        void OnFilterTapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its option list.
            FilterPicker.Focus();
        }

        void Picker_OptionSelected(object sender, EventArgs e)
        {
            // Subscribers get this view as sender and the index as argument, which is -1 when
            // nothing is selected.
            MessagingCenter.Send(this, "DropdownFilterChanged", FilterPicker.SelectedIndex);
        }
    }
}
