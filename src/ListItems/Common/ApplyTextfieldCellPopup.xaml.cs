/*
 * A list cell that exposes its text field settings as bindable properties, and its layout comes
 * from the compiled XAML loaded in the constructor. Every property is registered with two-way
 * binding, so values can flow into the cell from a bound item and changes made inside it flow
 * back. When a picker raises its selection-changed event into this cell's handler, the handler
 * reads the chosen string from the picker's items and stores it in TextfieldPickerSelectedItem,
 * which pushes the selection back to the bound source.
 */
namespace DaltaLio.ListItems.Common
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyTextfieldCellPopup : ViewCell
    {
        /// <summary>
        /// The string properties default to an empty string, so an unbound cell reads "" rather
        /// than null.
        /// </summary>
        public static readonly BindableProperty TextfieldIdProperty =
        BindableProperty.Create("TextfieldId", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        public static readonly BindableProperty TextfieldImageProperty =
        BindableProperty.Create("TextfieldImage", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        public static readonly BindableProperty TextfieldTitleProperty =
        BindableProperty.Create("TextfieldTitle", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        public static readonly BindableProperty TextfieldTitleNameProperty =
        BindableProperty.Create("TextfieldTitleName", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        public static readonly BindableProperty TextfieldPlaceholderProperty =
        BindableProperty.Create("TextfieldPlaceholder", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        public static readonly BindableProperty TextfieldIsPickerProperty =
        BindableProperty.Create("TextfieldIsPicker", typeof(bool), typeof(ApplyTextfieldCell), false, BindingMode.TwoWay);

        /// <summary>
        /// Unlike the string properties, this defaults to null rather than an empty array, so code
        /// reading it before a binding applies must handle null.
        /// </summary>
        public static readonly BindableProperty TextfieldPickerDataSourceProperty =
        BindableProperty.Create("TextfieldPickerDataSource", typeof(string[]), typeof(ApplyTextfieldCell), null, BindingMode.TwoWay);

        public static readonly BindableProperty TextfieldPickerTitleProperty =
        BindableProperty.Create("TextfieldPickerTitle", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        /// <summary>
        /// This holds the string last chosen in the picker and is written by
        /// OnPickerSelectedIndexChanged.
        /// </summary>
        public static readonly BindableProperty TextfieldPickerSelectedItemProperty =
        BindableProperty.Create("TextfieldPickerSelectedItem", typeof(string), typeof(ApplyTextfieldCell), "", BindingMode.TwoWay);

        public ApplyTextfieldCellPopup()
        {
            // This builds the XAML-defined content, and it must run before any named element of
            // the cell is used.
            InitializeComponent();
        }

        /// <summary>
        /// Each wrapper forwards to GetValue or SetValue, so code and XAML bindings share one
        /// stored value, and the getter's cast relies on the property's registered type.
        /// </summary>
        public string TextfieldId
        {
            set
            {
                SetValue(TextfieldIdProperty, value);
            }
            get
            {
                return (string)GetValue(TextfieldIdProperty);
            }
        }

        public string TextfieldImage
        {
            set
            {
                SetValue(TextfieldImageProperty, value);
            }
            get
            {
                return (string)GetValue(TextfieldImageProperty);
            }
        }

        public string TextfieldTitle
        {
            set
            {
                SetValue(TextfieldTitleProperty, value);
            }
            get
            {
                return (string)GetValue(TextfieldTitleProperty);
            }
        }

        public string TextfieldTitleName
        {
            set
            {
                SetValue(TextfieldTitleNameProperty, value);
            }
            get
            {
                return (string)GetValue(TextfieldTitleNameProperty);
            }
        }

        public string TextfieldPlaceholder
        {
            set
            {
                SetValue(TextfieldPlaceholderProperty, value);
            }
            get
            {
                return (string)GetValue(TextfieldPlaceholderProperty);
            }
        }

        public bool TextfieldIsPicker
        {
            set
            {
                SetValue(TextfieldIsPickerProperty, value);
            }
            get
            {
                return (bool)GetValue(TextfieldIsPickerProperty);
            }
        }

        public string[] TextfieldPickerDataSource
        {
            set
            {
                SetValue(TextfieldPickerDataSourceProperty, value);
            }
            get
            {
                return (string[])GetValue(TextfieldPickerDataSourceProperty);
            }
        }

        public string TextfieldPickerTitle
        {
            set
            {
                SetValue(TextfieldPickerTitleProperty, value);
            }
            get
            {
                return (string)GetValue(TextfieldPickerTitleProperty);
            }
        }

        public string TextfieldPickerSelectedItem
        {
            set
            {
                // Because the property is two-way, storing the value through SetValue also updates
                // the bound source.
                SetValue(TextfieldPickerSelectedItemProperty, value);
                OnPropertyChanged(value);
            }
            get
            {
                return (string)GetValue(TextfieldPickerSelectedItemProperty);
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when the picker has no selection, and that case is skipped so the
        /// last stored item is kept.
        /// </summary>
        private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            System.Console.WriteLine("Test Debug");
            // The cast assumes this handler is only attached to a Picker, and any other sender
            // would throw.
            var textfieldPickerSelectedItem = (Picker)sender;
            var selectedIndex = textfieldPickerSelectedItem.SelectedIndex;
            if (selectedIndex != -1)
            {
                // The picker's item at the selected index is cast to string. For example, items
                // ["A","B"] with index 1 store "B", and a non-string item would make the cast
                // throw.
                string item = (string)textfieldPickerSelectedItem.ItemsSource[selectedIndex];
                //save your selected item for future use
                TextfieldPickerSelectedItem = item;
            }
        }

    }
}
