/*
 * A Frame-based form row that exposes a title, an icon, a required flag and settings for a label,
 * a picker, a time picker, a date picker and a text entry as bindable properties. Each CLR
 * property reads and writes its BindableProperty, so XAML setters and bindings share one value
 * store. The constructor points the inner Content's BindingContext at the control itself, so the
 * inner XAML binds to these properties. A caller-supplied Picker arrives through PickerView, whose
 * change callback places it into PickerStack. Tapping the clear element then resets that picker's
 * selection.
 */
using System;
using System.Globalization;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace DaltaLio.Controls.Create.HR
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HRCreateItemView : Frame
    {
        /// <summary>
        /// Has no default value and no change callback, so the image is simply stored for bindings
        /// to read.
        /// </summary>
        public static readonly BindableProperty ItemImageSourceProperty =
        BindableProperty.Create(
            propertyName: "ItemImageSource",
            returnType: typeof(ImageSource),
            declaringType: typeof(HRCreateItemView),
            propertyChanged: null);

        /// <summary>
        /// Defaults to an empty string rather than null, so a bound label shows nothing until a
        /// title is set.
        /// </summary>
        public static readonly BindableProperty ItemTitleProperty =
          BindableProperty.Create(
              propertyName: "ItemTitle",
              returnType: typeof(string),
              declaringType: typeof(HRCreateItemView),
              defaultValue: string.Empty);

        /// <summary>
        /// Like the other Is* flags in this class, this defaults to false; the code-behind never
        /// reads these flags.
        /// </summary>
        public static readonly BindableProperty IsRequiredProperty =
          BindableProperty.Create(
              propertyName: "IsRequired",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        public static readonly BindableProperty IsLabelProperty =
          BindableProperty.Create(
              propertyName: "IsLabel",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        public static readonly BindableProperty LabelValueProperty =
            BindableProperty.Create(
              propertyName: "LabelValue",
              returnType: typeof(string),
              declaringType: typeof(HRCreateItemView),
              defaultValue: string.Empty);

        public static readonly BindableProperty IsPickerProperty =
          BindableProperty.Create(
              propertyName: "IsPicker",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        /// <summary>
        /// Defaults to an empty string; the code-behind neither reads nor writes this value.
        /// </summary>
        public static readonly BindableProperty PickerIdProperty =
        BindableProperty.Create(
            propertyName: "PickerId",
            returnType: typeof(string),
            declaringType: typeof(HRCreateItemView),
            defaultValue: "");

        /// <summary>
        /// Has no default; the propertyChanged callback is what moves an assigned Picker into the
        /// visual tree.
        /// </summary>
        public static readonly BindableProperty PickerViewProperty =
        BindableProperty.Create(
            propertyName: "PickerView",
            returnType: typeof(Picker),
            declaringType: typeof(HRCreateItemView),
            propertyChanged: OnPickerViewChanged);

        public static readonly BindableProperty IsTimePickerProperty =
          BindableProperty.Create(
              propertyName: "IsTimePicker",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        /// <summary>
        /// TwoWay is the default mode, so a binding declared without an explicit mode also pushes
        /// changes to TimePickerTime back to its source.
        /// </summary>
        public static readonly BindableProperty TimePickerTimeProperty =
          BindableProperty.Create(
              propertyName: "TimePickerTime",
              returnType: typeof(TimeSpan),
              declaringType: typeof(HRCreateItemView),
              defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsDatePickerProperty =
          BindableProperty.Create(
              propertyName: "IsDatePicker",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        /// <summary>
        /// As with TimePickerTime, this binds two-way by default, so date changes made on this
        /// property reach the bound source.
        /// </summary>
        public static readonly BindableProperty DatePickerDateProperty =
          BindableProperty.Create(
              propertyName: "DatePickerDate",
              returnType: typeof(DateTime),
              declaringType: typeof(HRCreateItemView),
              defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The date is parsed with an exact format and the invariant culture, so the default comes
        /// out as 31 December 2099 whatever the device culture is.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty =
          BindableProperty.Create(
              propertyName: "MaximumDate",
              returnType: typeof(DateTime),
              declaringType: typeof(HRCreateItemView),
              defaultValue: DateTime.ParseExact("12/31/2099", "MM/dd/yyyy", CultureInfo.InvariantCulture));

        public static readonly BindableProperty IsEntryProperty =
          BindableProperty.Create(
              propertyName: "IsEntry",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        /// <summary>
        /// Defaults to an empty string and binds two-way, so text written into EntryValue flows
        /// back to the bound source without an explicit mode.
        /// </summary>
        public static readonly BindableProperty EntryValueProperty =
          BindableProperty.Create(
              propertyName: "EntryValue",
              returnType: typeof(string),
              declaringType: typeof(HRCreateItemView),
              defaultValue: string.Empty,
              defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty EntryPlaceholderProperty =
          BindableProperty.Create(
              propertyName: "EntryPlaceholder",
              returnType: typeof(string),
              declaringType: typeof(HRCreateItemView),
              defaultValue: string.Empty);

        /// <summary>
        /// Defaults to Keyboard.Plain when no keyboard type is assigned.
        /// </summary>
        public static readonly BindableProperty KeyboardTypeProperty =
          BindableProperty.Create(
              propertyName: "KeyboardType",
              returnType: typeof(Keyboard),
              declaringType: typeof(HRCreateItemView),
              defaultValue: Keyboard.Plain);

        public static readonly BindableProperty IsReadOnlyProperty =
          BindableProperty.Create(
              propertyName: "IsReadOnly",
              returnType: typeof(bool),
              declaringType: typeof(HRCreateItemView),
              defaultValue: false);

        public ImageSource ItemImageSource
        {
            get { return (ImageSource)GetValue(ItemImageSourceProperty); }
            set { SetValue(ItemImageSourceProperty, value); }
        }

        public string ItemTitle
        {
            get { return (string)GetValue(ItemTitleProperty); }
            set { SetValue(ItemTitleProperty, value); }
        }

        public bool IsRequired
        {
            get { return (bool)GetValue(IsRequiredProperty); }
            set { SetValue(IsRequiredProperty, value); }
        }

        public bool IsLabel
        {
            get { return (bool)GetValue(IsLabelProperty); }
            set { SetValue(IsLabelProperty, value); }
        }

        public string LabelValue
        {
            get { return (string)GetValue(LabelValueProperty); }
            set { SetValue(LabelValueProperty, value); }
        }

        public bool IsPicker
        {
            get { return (bool)GetValue(IsPickerProperty); }
            set { SetValue(IsPickerProperty, value); }
        }

        public string PickerId
        {
            get { return (string)GetValue(PickerIdProperty); }
            set { SetValue(PickerIdProperty, value); }
        }

        /// <summary>
        /// Appends the new value to PickerStack on each change and ignores oldvalue. Assigning two
        /// pickers in turn therefore adds both to the stack.
        /// </summary>
        static void OnPickerViewChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // The cast yields null for any other BindableObject, and the method then returns
            // without changing anything.
            var pickerview = bindable as HRCreateItemView;
            if (pickerview == null)
                return;

            pickerview.PickerStack.Children.Add(newvalue as Picker);
        }

        public Picker PickerView
        {
            get { return (Picker)GetValue(PickerViewProperty); }
            set { SetValue(PickerViewProperty, value); }
        }

        /// <summary>
        /// Clears the current selection by setting SelectedItem to null. PickerView must already be
        /// assigned; if it is null, this line throws a NullReferenceException.
        /// </summary>
        void ClearPicker_Tapped(object sender, EventArgs e)
        {
            PickerView.SelectedItem = null;
        }

        public bool IsTimePicker
        {
            get { return (bool)GetValue(IsTimePickerProperty); }
            set { SetValue(IsTimePickerProperty, value); }
        }

        public TimeSpan TimePickerTime
        {
            get { return (TimeSpan)GetValue(TimePickerTimeProperty); }
            set { SetValue(TimePickerTimeProperty, value); }
        }

        public bool IsDatePicker
        {
            get { return (bool)GetValue(IsDatePickerProperty); }
            set { SetValue(IsDatePickerProperty, value); }
        }

        public DateTime DatePickerDate
        {
            get { return (DateTime)GetValue(DatePickerDateProperty); }
            set { SetValue(DatePickerDateProperty, value); }
        }

        public DateTime MaximumDate
        {
            get { return (DateTime)GetValue(MaximumDateProperty); }
            set { SetValue(MaximumDateProperty, value); }
        }

        public bool IsEntry
        {
            get { return (bool)GetValue(IsEntryProperty); }
            set { SetValue(IsEntryProperty, value); }
        }

        public string EntryValue
        {
            get { return (string)GetValue(EntryValueProperty); }
            set { SetValue(EntryValueProperty, value); }
        }

        public string EntryPlaceholder
        {
            get { return (string)GetValue(EntryPlaceholderProperty); }
            set { SetValue(EntryPlaceholderProperty, value); }
        }

        public Keyboard KeyboardType
        {
            get { return (Keyboard)GetValue(KeyboardTypeProperty); }
            set { SetValue(KeyboardTypeProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run first, because Content, EntryBorder and CustomEntry are not
        /// available until the XAML has been loaded.
        /// </summary>
        public HRCreateItemView()
        {
			InitializeComponent();

            // Only the inner Content gets this control as its BindingContext. The Frame's own
            // BindingContext can still be inherited from the parent, so external bindings on this
            // control's properties resolve against the page's data.
            Content.BindingContext = this;

            // Sets the top margin to 0 on iOS and to -2 on every other platform. That shifts
            // EntryBorder up by 2 units off iOS.
            EntryBorder.Margin = new Thickness(0, Device.RuntimePlatform == "iOS" ? 0 : -2, 0, 0);
            // Text is vertically centred on iOS and aligned to the bottom (End) on every other
            // platform.
            CustomEntry.VerticalTextAlignment = Device.RuntimePlatform == "iOS" ? TextAlignment.Center : TextAlignment.End;
        }
    }
}
