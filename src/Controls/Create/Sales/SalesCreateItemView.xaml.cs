/*
 * Serves as one row of a sales creation form: a Frame whose bindable properties choose what the
 * row shows (a read-only label, a picker host, a date picker or a text entry) and carry its title,
 * required flag, values and keyboard. The constructor builds the XAML tree and then makes the
 * inner content bind to this control's own properties. EntryValue and DatePickerDate bind two-way,
 * so what the user types or picks flows back to whatever the consumer bound them to. The remaining
 * properties bind one-way and only push settings into the row. A private handler opens the date
 * picker on demand.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Create.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesCreateItemView : Frame
    {
        public SalesCreateItemView()
        {
            // Must run first: it creates Content and CustomEntry, which are null until the XAML is
            // loaded, so the next two lines would fail before it.
            InitializeComponent();

            // The context is set on Content, not on the Frame. Inner elements then resolve
            // bindings against this control's properties. The Frame keeps its inherited context,
            // so a consumer's binding such as EntryValue set to a path on the page's model still
            // reads the page's model.
            Content.BindingContext = this;

            // Only the top margin changes by platform: 5 on iOS and 0 elsewhere, so the entry sits
            // slightly lower there.
            CustomEntry.Margin = new Thickness(0, Device.RuntimePlatform == Device.iOS ? 5 : 0, 0, 0);
        }

        public static readonly BindableProperty ItemTitleProperty = BindableProperty.Create(
            propertyName: "ItemTitle",
            returnType: typeof(string),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to an empty string rather than null, so a row with no title set still has a
        /// string to bind.
        /// </summary>
        public string ItemTitle
        {
            get => (string)GetValue(ItemTitleProperty);
            set => SetValue(ItemTitleProperty, value);
        }

        public static readonly BindableProperty IsRequiredProperty = BindableProperty.Create(
            propertyName: "IsRequired",
            returnType: typeof(bool),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to false; the row is only marked required when a consumer sets it.
        /// </summary>
        public bool IsRequired
        {
            get => (bool)GetValue(IsRequiredProperty);
            set => SetValue(IsRequiredProperty, value);
        }

        public static readonly BindableProperty IsLabelProperty = BindableProperty.Create(
            propertyName: "IsLabel",
            returnType: typeof(bool),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public bool IsLabel
        {
            get => (bool)GetValue(IsLabelProperty);
            set => SetValue(IsLabelProperty, value);
        }

        public static readonly BindableProperty LabelValueProperty = BindableProperty.Create(
            propertyName: "LabelValue",
            returnType: typeof(string),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay);

        public string LabelValue
        {
            get => (string)GetValue(LabelValueProperty);
            set => SetValue(LabelValueProperty, value);
        }

        public static readonly BindableProperty IsPickerProperty = BindableProperty.Create(
            propertyName: "IsPicker",
            returnType: typeof(bool),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public bool IsPicker
        {
            get => (bool)GetValue(IsPickerProperty);
            set => SetValue(IsPickerProperty, value);
        }

        /// <summary>
        /// Each instance that never sets PickerView gets its own default collection, so views
        /// added to it on one row stay in that row.
        /// </summary>
        public static readonly BindableProperty PickerViewProperty = BindableProperty.Create(
            propertyName: "PickerView",
            returnType: typeof(ObservableCollection<View>),
            declaringType: typeof(SalesCreateItemView),
            defaultValueCreator: bindable => new ObservableCollection<View>(),
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Assigning a collection replaces the per-instance default described above. Whatever
        /// instance is assigned is then the one this row exposes.
        /// </summary>
        public ObservableCollection<View> PickerView
        {
            get => (ObservableCollection<View>)GetValue(PickerViewProperty);
            set => SetValue(PickerViewProperty, value);
        }

        public static readonly BindableProperty IsDatePickerProperty = BindableProperty.Create(
            propertyName: "IsDatePicker",
            returnType: typeof(bool),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public bool IsDatePicker
        {
            get => (bool)GetValue(IsDatePickerProperty);
            set => SetValue(IsDatePickerProperty, value);
        }

        /// <summary>
        /// No default is given, so a value type property falls back to default(DateTime). Because
        /// of TwoWay mode, a date chosen in the picker is written back to the consumer's bound
        /// source.
        /// </summary>
        public static readonly BindableProperty DatePickerDateProperty = BindableProperty.Create(
            propertyName: "DatePickerDate",
            returnType: typeof(DateTime),
            declaringType: typeof(SalesCreateItemView),
            defaultBindingMode: BindingMode.TwoWay);

        public DateTime DatePickerDate
        {
            get => (DateTime)GetValue(DatePickerDateProperty);
            set => SetValue(DatePickerDateProperty, value);
        }

        /// <summary>
        /// The text is parsed with the invariant culture, so the MM/dd/yyyy pattern reads the same
        /// under any device culture. The field is static, so this parse happens once, when the
        /// class is initialized.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(
            propertyName: "MaximumDate",
            returnType: typeof(DateTime),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: DateTime.ParseExact("12/31/2099", "MM/dd/yyyy", CultureInfo.InvariantCulture),
            defaultBindingMode: BindingMode.OneWay);

        public DateTime MaximumDate
        {
            get => (DateTime)GetValue(MaximumDateProperty);
            set => SetValue(MaximumDateProperty, value);
        }

        public static readonly BindableProperty IsEntryProperty = BindableProperty.Create(
            propertyName: "IsEntry",
            returnType: typeof(bool),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public bool IsEntry
        {
            get => (bool)GetValue(IsEntryProperty);
            set => SetValue(IsEntryProperty, value);
        }

        /// <summary>
        /// TwoWay mode, so text typed into the entry updates the consumer's bound source. The
        /// default is an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty EntryValueProperty = BindableProperty.Create(
            propertyName: "EntryValue",
            returnType: typeof(string),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay);

        public string EntryValue
        {
            get => (string)GetValue(EntryValueProperty);
            set => SetValue(EntryValueProperty, value);
        }

        public static readonly BindableProperty EntryPlaceholderProperty = BindableProperty.Create(
            propertyName: "EntryPlaceholder",
            returnType: typeof(string),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay);

        public string EntryPlaceholder
        {
            get => (string)GetValue(EntryPlaceholderProperty);
            set => SetValue(EntryPlaceholderProperty, value);
        }

        /// <summary>
        /// Plain is used unless a consumer picks another keyboard, such as a numeric one for
        /// amounts.
        /// </summary>
        public static readonly BindableProperty KeyboardTypeProperty = BindableProperty.Create(
            propertyName: "KeyboardType",
            returnType: typeof(Keyboard),
            declaringType: typeof(SalesCreateItemView),
            defaultValue: Keyboard.Plain,
            defaultBindingMode: BindingMode.OneWay);

        public Keyboard KeyboardType
        {
            get => (Keyboard)GetValue(KeyboardTypeProperty);
            set => SetValue(KeyboardTypeProperty, value);
        }

        /// <summary>
        /// Focusing CustomDatePicker is how a Xamarin.Forms DatePicker is opened from code, so
        /// another tapped element can bring up date selection. Nothing in this class's C# calls the
        /// method, so it only runs when wired as an event handler.
        /// </summary>
        void OnOpenCustomDatePicker(object sender, EventArgs e)
        {
            CustomDatePicker.Focus();
        }
    }
}
