/*
 * Builds a floating button from a StackLayout whose look and tap behavior follow bindable
 * properties. Each property change lands in OnPropertyChanged, which copies the new value onto the
 * layout's own background or onto the XAML children Img, Txt and txt_frame. Setting either command
 * rebuilds the command of one shared tap recognizer, so that a tap runs OnClickCommand and then
 * ExtraCommand. The constructor calls InitializeComponent first, so those named children exist
 * before any property change touches them.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.CustomRenderer.Fab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloatingButton : StackLayout
    {
        /// <summary>
        /// All six properties bind TwoWay by default. A default value does not raise a property
        /// change, so txt_frame keeps its XAML visibility until TxtVisible is actually set, even
        /// though TxtVisible defaults to true.
        /// </summary>
        public static readonly BindableProperty BGColorProperty = BindableProperty.Create(nameof(BGColor), typeof(Color), typeof(FloatingButton), default(Color), BindingMode.TwoWay);
        public static readonly BindableProperty IconSrcProperty = BindableProperty.Create(nameof(IconSrc), typeof(string), typeof(FloatingButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty TxtVisibleProperty = BindableProperty.Create(nameof(TxtVisible), typeof(bool), typeof(FloatingButton), true, BindingMode.TwoWay);
        public static readonly BindableProperty TxtSourceProperty = BindableProperty.Create(nameof(TxtSource), typeof(string), typeof(FloatingButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty OnClickCommandProperty = BindableProperty.Create(nameof(OnClickCommand), typeof(ICommand), typeof(FloatingButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty ExtraCommandProperty = BindableProperty.Create(nameof(ExtraCommand), typeof(ICommand), typeof(FloatingButton), null, BindingMode.TwoWay);

        public Color BGColor
        {
            get
            {
                return (Color)GetValue(BGColorProperty);
            }
            set
            {
                SetValue(BGColorProperty, value);
            }
        }

        public string IconSrc
        {
            get
            {
                return (string)GetValue(IconSrcProperty);
            }
            set
            {
                SetValue(IconSrcProperty, value);
            }
        }

        public bool TxtVisible
        {
            get
            {
                return (bool)GetValue(TxtVisibleProperty);
            }
            set
            {
                SetValue(TxtVisibleProperty, value);
            }
        }

        public string TxtSource
        {
            get
            {
                return (string)GetValue(TxtSourceProperty);
            }
            set
            {
                SetValue(TxtSourceProperty, value);
            }
        }

        public ICommand OnClickCommand
        {
            get
            {
                return (ICommand)GetValue(OnClickCommandProperty);
            }
            set
            {
                SetValue(OnClickCommandProperty, value);
            }
        }

        public ICommand ExtraCommand
        {
            get
            {
                return (ICommand)GetValue(ExtraCommandProperty);
            }
            set
            {
                SetValue(ExtraCommandProperty, value);
            }
        }

        /// <summary>
        /// One recognizer instance serves the whole control; a command change replaces only its
        /// Command, never the recognizer.
        /// </summary>
        TapGestureRecognizer onTap = new TapGestureRecognizer();
        public FloatingButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call comes first so bindable change notifications still reach other listeners.
        /// Each branch then pushes one property's value to its visual target.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == BGColorProperty.PropertyName)
            {
                BackgroundColor = BGColor;
            }
            else if (propertyName == IconSrcProperty.PropertyName)
            {
                // The string becomes an ImageSource through the implicit conversion from string.
                Img.Source = IconSrc;
            }
            else if (propertyName == TxtVisibleProperty.PropertyName)
            {
                txt_frame.IsVisible = TxtVisible;
            }
            else if (propertyName == TxtSourceProperty.PropertyName)
            {
                Txt.Text = TxtSource;
            }
            else if (propertyName == OnClickCommandProperty.PropertyName || propertyName == ExtraCommandProperty.PropertyName)
            {
                // The lambda reads both properties when a tap happens, not when it is built, so it
                // always runs the current commands. Each one is executed with a null parameter,
                // and a null command is simply skipped.
                onTap.Command = new Command(() =>
                {
                    if (OnClickCommand != null)
                    {
                        OnClickCommand.Execute(null);
                    }
                    if (ExtraCommand != null)
                    {
                        ExtraCommand.Execute(null);
                    }
                });

                // Both command properties reach this branch, so without the Contains check a
                // second command change would attach the same recognizer again.
                if (!this.GestureRecognizers.Contains(onTap))
                {
                    this.GestureRecognizers.Add(onTap);
                }
            }
        }
    }
}
