/*
 * Renders one labelled detail row with a title, a value label with an expand icon, an optional
 * picture built from raw bytes, and an add button. Each bindable property has a static change
 * callback that casts the bindable back to this view and shows, hides or fills the matching child
 * controls, so the layout follows whatever values a page binds in. The add button is driven either
 * by AddCommand, which is assigned straight to the button, or by AddClickedCommand, which is run
 * from the Add_Clicked handler. Taps on the value raise the Tapped event, guarded by a busy flag.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using DaltaLio.Views.Items;
using Xamarin.Essentials;
using DaltaLio.Helpers;
using MvvmHelpers.Commands;
using MvvmHelpers.Interfaces;
using DaltaLio.ViewModels;

namespace DaltaLio.Controls.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesDetailsItemView : ContentView
    {
        /// <summary>
        /// Raised from LblValue_TappedAsync with EventArgs.Empty, so subscribers must read any
        /// bound values from the sender themselves.
        /// </summary>
        public event EventHandler Tapped;
        /// <summary>
        /// A byte array here becomes the picture, and null hides both the picture and its border
        /// (see OnSourcePropertyChanged).
        /// </summary>
        public static readonly BindableProperty DetailSourceProperty = BindableProperty.Create(nameof(DetailSource), typeof(byte[]), typeof(SalesDetailsItemView), null, propertyChanged: OnSourcePropertyChanged);
        public static readonly BindableProperty DetailTitleProperty = BindableProperty.Create(nameof(DetailTitle), typeof(string), typeof(SalesDetailsItemView), null, propertyChanged: OnTitlePropertyChanged);
        public static readonly BindableProperty DetailValueProperty = BindableProperty.Create(nameof(DetailValue), typeof(object), typeof(SalesDetailsItemView), null, propertyChanged: OnValuePropertyChanged);
        public static readonly BindableProperty IsThirdPartProperty = BindableProperty.Create(nameof(IsThirdPart), typeof(bool), typeof(SalesDetailsItemView), false, propertyChanged: OnValuePropertyChanged);
        /// <summary>
        /// AddCommand and AddClickedCommand both set the add button's visibility, so whichever
        /// changed last decides it. Setting one of them to null hides the button even while the
        /// other is still set.
        /// </summary>
        public static readonly BindableProperty AddCommandProperty = BindableProperty.Create(nameof(AddCommand), typeof(IAsyncCommand), typeof(SalesDetailsItemView), null, propertyChanged: OnCommandPropertyChanged);
        public static readonly BindableProperty AddClickedCommandProperty = BindableProperty.Create(nameof(AddClickedCommand), typeof(IAsyncCommand), typeof(SalesDetailsItemView), null, propertyChanged: OnClickedCommandPropertyChanged);

        /// <summary>
        /// True disables the add button and the machine entry and greys the entry text; false
        /// enables both and sets the text to black.
        /// </summary>
        public static readonly BindableProperty IncludeTaxProperty = BindableProperty.Create(nameof(IncludeTax), typeof(bool), typeof(SalesDetailsItemView), false, propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The callback is static, so the instance has to come from the bindable argument, and
            // any other bindable is ignored.
            if (bindable is SalesDetailsItemView view)
            {
                if (newValue is bool _value)
                {
                 if (_value)
                    {
                        view.btnAddMachine.IsEnabled = false;
                        view.entryMachine.IsEnabled = false;
                        view.entryMachine.TextColor = (Color)App.Current.Resources["EntryHeaderColor"];
                    }
                    else
                    {
                        view.btnAddMachine.IsEnabled = true;
                        view.entryMachine.IsEnabled = true;
                        view.entryMachine.TextColor = Color.Black;
                    }
                }
            }
        });

       
        /// <summary>
        /// No change callback is registered, so setting DetailImage updates no child control from
        /// this class. The type converter lets XAML supply it as a string.
        /// </summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public static readonly BindableProperty DetailImageProperty = BindableProperty.Create(nameof(DetailImage), typeof(ImageSource), typeof(SalesDetailsItemView), default(ImageSource));

        /// <summary>
        /// Re-entry guard for LblValue_TappedAsync. Because Tapped is invoked synchronously, the
        /// flag is cleared as soon as every handler has returned.
        /// </summary>
        bool IsBusy;

        public byte[] DetailSource
        {
            get { return (byte[])GetValue(DetailSourceProperty); }
            set { SetValue(DetailSourceProperty, value); }
        }

        public string DetailTitle
        {
            get { return (string)GetValue(DetailTitleProperty); }
            set { SetValue(DetailTitleProperty, value); }
        }

        public object DetailValue
        {
            get { return (object)GetValue(DetailValueProperty); }
            set { SetValue(DetailValueProperty, value); }
        }

        public bool IsThirdPart
        {
            get { return (bool)GetValue(IsThirdPartProperty); }
            set { SetValue(IsThirdPartProperty, value); }
        }
        
        public bool IncludeTax
        {
            get { return (bool)GetValue(IncludeTaxProperty); }
            set { SetValue(IncludeTaxProperty, value); }
        }

        public ImageSource DetailImage
        {
            get { return (ImageSource)GetValue(DetailImageProperty); }
            set { SetValue(DetailImageProperty, value); }
        }

        public IAsyncCommand AddCommand
        {
            get { return (IAsyncCommand)GetValue(AddCommandProperty); }
            set { SetValue(AddCommandProperty, value); }
        }

        public IAsyncCommand AddClickedCommand
        {
            get { return (IAsyncCommand)GetValue(AddClickedCommandProperty); }
            set { SetValue(AddClickedCommandProperty, value); }
        }

        /// <summary>
        /// InitializeComponent creates the named child controls (border, profilePic, lblTitle,
        /// lblValue, btnAddMachine and others) that every change callback writes to.
        /// </summary>
        public SalesDetailsItemView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs AddClickedCommand only when it is set and CanExecute with a null parameter returns
        /// true. A missing or disabled command makes the click do nothing.
        /// </summary>
        private void Add_Clicked(object sender, EventArgs e)
        {
            if (AddClickedCommand != null && AddClickedCommand.CanExecute(null))
            {
                AddClickedCommand.ExecuteAsync();
            }
        }
        /// <summary>
        /// The only test is whether the new value is a byte array. Anything else, including null,
        /// hides the border and the picture and leaves the old Source in place.
        /// </summary>
        static void OnSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SalesDetailsItemView view)
            {
                if (newValue is byte[] _value)
                {
                    view.border.IsVisible = true;
                    view.profilePic.IsVisible = true;
                    // The factory wraps the captured array in a new MemoryStream each time the
                    // image source opens it, so the bytes are read from that array whenever the
                    // image loads.
                    view.profilePic.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(_value));
                }
                else
                {
                    view.border.IsVisible = false;
                    view.profilePic.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Any string, even an empty one, shows the title. Null or a non-string value hides it and
        /// leaves the old text in place.
        /// </summary>
        static void OnTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SalesDetailsItemView view)
            {
                if (newValue is string _value)
                {
                    view.lblTitle.IsVisible = true;
                    view.lblTitle.Text = _value;
                }
                else
                {
                    view.lblTitle.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// `newValue is object` matches every non-null value, so the split is simply null versus
        /// not null. A value shows the label and expand icon and uses the compact heights 45 and
        /// 24. Null hides them and grows the icon stack to 80 and the expander to 55.
        /// </summary>
        static void OnValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SalesDetailsItemView view)
            {
                if (newValue is object _value)
                {
                    view.stckIcon.HeightRequest = 45;
                    view.expanderMachine.HeightRequest = 24;
                    view.imgExpand.IsVisible = true;
                        view.lblValue.IsVisible = true;
                        // Convert.ToString turns any value type into the label text, so an int 12
                        // becomes "12".
                        view.lblValue.Text = Convert.ToString(_value);
                    
        
                    // Placeholder texts such as "Select Machine" or "Jump to Page.." are drawn in
                    // the EntryHeaderColor resource, and any other text, such as "12", is drawn
                    // black. The comparison is exact and case-sensitive, so "select machine"
                    // counts as real text.
                    if(Convert.ToString(_value) == "Select Machine" || Convert.ToString(_value) == "Select Location" || Convert.ToString(_value) == "Select..." || Convert.ToString(_value) == "Add CustomField" || Convert.ToString(_value) == "Select Fitment" || Convert.ToString(_value) == "Select Finishing" || Convert.ToString(_value) == "Select Category" || Convert.ToString(_value) == "Select Preference" || Convert.ToString(_value) == "Jump to Page..")
                        view.lblValue.TextColor = (Color)App.Current.Resources["EntryHeaderColor"];
                    else
                        view.lblValue.TextColor = Color.Black;
                }
                else
                {
                    // The previous text stays in the label; it is only hidden.
                    view.lblValue.IsVisible = false;
                    view.stckIcon.HeightRequest = 80;
                    view.expanderMachine.HeightRequest = 55;
                    view.imgExpand.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// The command is assigned to the button's Command, so a press runs it through the button
        /// itself rather than through Add_Clicked.
        /// </summary>
        static void OnCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SalesDetailsItemView view)
            {
                if (newValue is IAsyncCommand command)
                {
                    view.btnAddMachine.IsVisible = true;
                    view.btnAddMachine.Command = command;
                }
                else
                {
                    view.btnAddMachine.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Unlike OnCommandPropertyChanged, this leaves the button's Command untouched; the command
        /// is run from Add_Clicked instead. It also shows the expander, and a later null value
        /// hides the button but not the expander.
        /// </summary>
        static void OnClickedCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SalesDetailsItemView view)
            {
                if (newValue is IAsyncCommand command)
                {
                    view.btnAddMachine.IsVisible = true;
                    view.expanderMachine.IsVisible = true; ;
                }
                else
                {
                    view.btnAddMachine.IsVisible = false;
                }
            }
        }

   

        /// <summary>
        /// Raises Tapped for the value tap, skipping the event while an earlier invocation is still
        /// running.
        /// </summary>
        private async void LblValue_TappedAsync(object sender, EventArgs e)
        {
            if (!IsBusy)
            {
                IsBusy = true;
                Tapped?.Invoke(this, EventArgs.Empty);
                IsBusy = false;
            }
        }
    }
}
