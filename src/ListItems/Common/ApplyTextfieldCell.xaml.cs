/*
 * A list cell whose properties feed a titled row that shows either a text entry or a picker. Each
 * property is backed by a static BindableProperty with a default value, and its wrapper reads and
 * writes through GetValue and SetValue so that bindings and styles see every change. When the
 * picker selection changes, the handler copies the chosen string into TextfieldPickerSelectedItem,
 * and from there a binding can carry it out of the cell.
 */
using DaltaLio.Helpers;
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyTextfieldCell : ViewCell
    {
        /// <summary>
        /// BindableProperty.Create registers the name, value type, owning type and default. The
        /// string properties default to "", so a reader gets an empty string rather than null until
        /// a binding assigns a value.
        /// </summary>
        public static readonly BindableProperty BindingValueProperty =
          BindableProperty.Create("BindingValue", typeof(string), typeof(ApplyTextfieldCell), "");

        public static readonly BindableProperty TextfieldIdProperty =
          BindableProperty.Create("TextfieldId", typeof(string), typeof(ApplyTextfieldCell), "");

        public static readonly BindableProperty TextfieldImageProperty =
          BindableProperty.Create("TextfieldImage", typeof(string), typeof(ApplyTextfieldCell), "");

        public static readonly BindableProperty TextfieldTitleProperty =
          BindableProperty.Create("TextfieldTitle", typeof(string), typeof(ApplyTextfieldCell), "");

        public static readonly BindableProperty TextfieldPlaceholderProperty =
          BindableProperty.Create("TextfieldPlaceholder", typeof(string), typeof(ApplyTextfieldCell), "");

        public static readonly BindableProperty TextfieldIsPickerProperty =
         BindableProperty.Create("TextfieldIsPicker", typeof(bool), typeof(ApplyTextfieldCell), false);

        /// <summary>
        /// This is the only property here whose default is null, so a picker bound to it has no
        /// items until a data source is supplied.
        /// </summary>
        public static readonly BindableProperty TextfieldPickerDataSourceProperty =
          BindableProperty.Create("TextfieldPickerDataSource", typeof(string[]), typeof(ApplyTextfieldCell), null);

        public static readonly BindableProperty TextfieldPickerTitleProperty =
          BindableProperty.Create("TextfieldPickerTitle", typeof(string), typeof(ApplyTextfieldCell), "");

        public static readonly BindableProperty TextfieldPickerSelectedItemProperty =
          BindableProperty.Create("TextfieldPickerSelectedItem", typeof(string), typeof(ApplyTextfieldCell), "");


        /// <summary>
        /// InitializeComponent builds the element tree declared in the XAML. It has to run before
        /// any named element or event handler of this cell is used.
        /// </summary>
        public ApplyTextfieldCell()
        {
            InitializeComponent();
        }

        public string BindingValue
        {
            get { return (string)GetValue(BindingValueProperty); }
            set { SetValue(BindingValueProperty, value); }
        }

        public string TextfieldId
        {
            get { return (string)GetValue(TextfieldIdProperty); }
            set { SetValue(TextfieldIdProperty, value); }
        }

        public string TextfieldImage
        {
            get { return (string)GetValue(TextfieldImageProperty); }
            set { SetValue(TextfieldImageProperty, value); }
        }

        public string TextfieldTitle
        {
            get { return (string)GetValue(TextfieldTitleProperty); }
            set { SetValue(TextfieldTitleProperty, value); }
        }

        public string TextfieldPlaceholder
        {
            get { return (string)GetValue(TextfieldPlaceholderProperty); }
            set { SetValue(TextfieldPlaceholderProperty, value); }
        }

        public bool TextfieldIsPicker
        {
            get { return (bool)GetValue(TextfieldIsPickerProperty); }
            set { SetValue(TextfieldIsPickerProperty, value); }
        }

        public string[] TextfieldPickerDataSource
        {
            get { return (string[])GetValue(TextfieldPickerDataSourceProperty); }
            set { SetValue(TextfieldPickerDataSourceProperty, value); }
        }

        public string TextfieldPickerTitle
        {
            get { return (string)GetValue(TextfieldPickerTitleProperty); }
            set { SetValue(TextfieldPickerTitleProperty, value); }
        }

        public string TextfieldPickerSelectedItem
        {
            get { return (string)GetValue(TextfieldPickerSelectedItemProperty); }
            set { 
                // SetValue stores the value in the bindable property and raises the change
                // notification for it, so bindings on TextfieldPickerSelectedItem pick up the new
                // selection.
                SetValue(TextfieldPickerSelectedItemProperty, value);
                OnPropertyChanged(value);
            }
        }

        /// <summary>
        /// The picker reports an index of -1 when nothing is selected, for example after its items
        /// are replaced. In that case nothing is written, and the previous
        /// TextfieldPickerSelectedItem stays in place.
        /// </summary>
        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            Console.WriteLine("Test Debug");

            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                // The items are cast to string, to match the string[] data source. With items
                // {"A", "B"} and index 1, the setter receives "B".
                string selectedItem = (string)picker.ItemsSource[selectedIndex];
                TextfieldPickerSelectedItem = selectedItem;
            }
        }
    }
}
