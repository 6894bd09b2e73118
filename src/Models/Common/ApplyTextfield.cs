/*
 * Describes one form input row: its id, title, placeholder, keyboard, image, bound value, and a
 * Type that picks text entry, picker or date picker.
 */
using Xamarin.Forms;
 
namespace DaltaLio.Models.Common
{
    public class ApplyTextfield
    {
        /// <summary>
        /// Public field rather than a property, defaulting to Entry; the three Textfield flags
        /// below are computed from it.
        /// </summary>
        public InputType Type = InputType.Entry;
        public string TextfieldId { get; set; }
        public string TextfieldTitle { get; set; }
        public string TextfieldPlaceholder { get; set; }
        public Keyboard KeyboardType { get; set; } = Keyboard.Default;
        public string TextfieldImage { get; set; }
        public object BindingValue { get; set; }
        public enum InputType
        {
            Entry,
            Picker,
            DatePicker,
        }

        /// <summary>
        /// At most one of these three flags is true, since each compares Type to a different
        /// member.
        /// </summary>
        public bool TextfieldIsPicker { get { return this.Type == ApplyTextfield.InputType.Picker; } }
        public bool TextfieldIsEntry { get { return this.Type == ApplyTextfield.InputType.Entry; } }
        public bool TextfieldIsDatePicker { get { return this.Type == ApplyTextfield.InputType.DatePicker; } }

        public string TextfieldPickerTitle { get; set; }
        public string[] TextfieldPickerDataSource { get; set; }
        public string TextfieldPickerSelectedItem { get; set; }
    }
}
