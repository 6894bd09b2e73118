/*
 * A Frame-based control that shows a payroll breakdown: a title, an amount, an optional plus
 * image, and a list of payroll items whose visibility a command can toggle. Each value is a
 * bindable property that the XAML content reads. The constructor points the content's bindings at
 * the control itself, so a page sets these properties and the inner elements follow.
 */
using DaltaLio.Models.HR.Payroll;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.HR.Payroll
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayoutBreakdownView : Frame
    {
        public PayoutBreakdownView()
        {
            InitializeComponent();
            // This runs after InitializeComponent because Content only exists once the XAML is
            // loaded. Only Content's context is set, not the frame's, so bindings a page places on
            // this control's properties still resolve against the page's own context.
            this.Content.BindingContext = this;
        }

        /// <summary>
        /// Both visibility flags default to false, so the plus image and the item list start hidden
        /// until a caller sets them.
        /// </summary>
        public static readonly BindableProperty IsPlusImageVisibleProperty = BindableProperty.Create(nameof(IsPlusImageVisible), typeof(bool), typeof(PayoutBreakdownView), default(bool), BindingMode.OneWay);

        public static readonly BindableProperty BreakdownTitleProperty = BindableProperty.Create(nameof(BreakdownTitle), typeof(string), typeof(PayoutBreakdownView), string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty BreakdownAmountProperty = BindableProperty.Create(nameof(BreakdownAmount), typeof(string), typeof(PayoutBreakdownView), string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty IsListBreakdownVisibleProperty = BindableProperty.Create(nameof(IsListBreakdownVisible), typeof(bool), typeof(PayoutBreakdownView), default(bool), BindingMode.OneWay);

        /// <summary>
        /// The default collection is created once, when this static field is initialized, so every
        /// view that never sets BreakdownItemSource shares that same instance.
        /// </summary>
        public static readonly BindableProperty BreakdownItemSourceProperty = BindableProperty.Create(nameof(BreakdownItemSource), typeof(ObservableCollection<PayrollItemModel>), typeof(PayoutBreakdownView), new ObservableCollection<PayrollItemModel>(), BindingMode.OneWay);

        /// <summary>
        /// The default is null, so the property holds no command until a caller supplies one.
        /// </summary>
        public static readonly BindableProperty ToggleListVisibilityCommandProperty = BindableProperty.Create(nameof(ToggleListVisibilityCommand), typeof(ICommand), typeof(PayoutBreakdownView), default(ICommand), BindingMode.OneWay);

        public bool IsPlusImageVisible
        {
            get => (bool)GetValue(IsPlusImageVisibleProperty);
            set => SetValue(IsPlusImageVisibleProperty, value);
        }

        public string BreakdownTitle
        {
            get => (string)GetValue(BreakdownTitleProperty);
            set => SetValue(BreakdownTitleProperty, value);
        }

        public string BreakdownAmount
        {
            get => (string)GetValue(BreakdownAmountProperty);
            set => SetValue(BreakdownAmountProperty, value);
        }

        public bool IsListBreakdownVisible
        {
            get => (bool)GetValue(IsListBreakdownVisibleProperty);
            set => SetValue(IsListBreakdownVisibleProperty, value);
        }

        private static void OnSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var payoutView = bindable as PayoutBreakdownView;

            if (payoutView != null)
            {
                var parent = payoutView.Parent;
            }
        }

        public ObservableCollection<PayrollItemModel> BreakdownItemSource
        {
            get => (ObservableCollection<PayrollItemModel>)GetValue(BreakdownItemSourceProperty);
            set => SetValue(BreakdownItemSourceProperty, value);
        }

        public ICommand ToggleListVisibilityCommand
        {
            get => (ICommand)GetValue(ToggleListVisibilityCommandProperty);
            set => SetValue(ToggleListVisibilityCommandProperty, value);
        }
    }
}
