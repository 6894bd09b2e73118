/*
 * A frame with two dropdowns, each backed by a picker. Tapping a dropdown grid focuses its picker.
 * Choosing an option shows the chosen FilterModel's title in that dropdown's label and sends the
 * selected index through MessagingCenter, with a separate message name for each dropdown.
 */
using DaltaLio.Models.Filter;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleDropdownFilterView : Frame
    {
        public MultipleDropdownFilterView()
        {
            InitializeComponent();
        }

        private void OnFilterTapped(object sender, EventArgs e)
        {
            var dropdown = (sender as Grid);

            // Any sender whose ClassId differs from FirstDropdown's opens the second picker.
            if(dropdown.ClassId == FirstDropdown.ClassId)
            {
                FirstFilterPicker.Focus();
            }
            else
            {
                SecondFilterPicker.Focus();
            }
        }

        private void Picker_OptionSelected(object sender, EventArgs e)
        {
            var picker = (sender as Picker);

            if(picker.ClassId == FirstFilterPicker.ClassId)
            {
                // SelectedIndex is -1 when nothing is selected; returning here avoids casting a
                // missing SelectedItem.
                if (FirstFilterPicker.SelectedIndex == -1)
                {
                    return;
                }

                var selectedOption = (FilterModel)FirstFilterPicker.SelectedItem;

                DropdownValueLabel.Text = selectedOption.FilterTitle;

                // Only the index is sent, so receivers must map it back to their own item list.
                MessagingCenter.Send(this, "FirstDropdownFilterChanged", FirstFilterPicker.SelectedIndex);
            }
            else
            {
                if (SecondFilterPicker.SelectedIndex == -1)
                {
                    return;
                }

                var selectedOption = (FilterModel)SecondFilterPicker.SelectedItem;

                SecondDropdownValueLabel.Text = selectedOption.FilterTitle;

                MessagingCenter.Send(this, "SecondDropdownFilterChanged", SecondFilterPicker.SelectedIndex);
            }
        }
    }
}
