/*
 * Shows a set of tappable option items and reports which one was tapped. MenuMargin, MenuOptions
 * and ColumnCount are bindable properties. The view points its content's bindings at itself, so
 * the markup reads these properties. A tap on a Frame passes the option bound to that Frame to the
 * OnClickOption callback.
 */
using DaltaLio.Models.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptionCollectionView : ContentView
    {
        public static readonly BindableProperty MenuMarginProperty =
             BindableProperty.Create(nameof(MenuMargin), typeof(Thickness), typeof(OptionCollectionView), new Thickness(0, 20), BindingMode.OneWay);

        public static readonly BindableProperty MenuOptionsProperty =
             BindableProperty.Create(nameof(MenuOptions), typeof(ObservableCollection<ButtonOptionModel>), typeof(OptionCollectionView), new ObservableCollection<ButtonOptionModel>(), BindingMode.OneWay);

        public static readonly BindableProperty ColumnCountProperty =
             BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(OptionCollectionView), 3, BindingMode.OneWay);


        public OptionCollectionView()
        {
            InitializeComponent();

            // The markup inside the content resolves bindings against this control's properties.
            // The control's own BindingContext is left as the parent's, so callers can still bind
            // these properties from outside.
            Content.BindingContext = this;
        }

        public Thickness MenuMargin
        {
            get => (Thickness)GetValue(MenuMarginProperty);
            set => SetValue(MenuMarginProperty, value);
        }

        public ObservableCollection<ButtonOptionModel> MenuOptions
        {
            get => (ObservableCollection<ButtonOptionModel>)GetValue(MenuOptionsProperty);
            set => SetValue(MenuOptionsProperty, value);
        }

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            set => SetValue(ColumnCountProperty, value);
        }

        /// <summary>
        /// This is a plain field rather than an event, so it holds one assigned handler. While it
        /// is null, taps are ignored.
        /// </summary>
        public Action<ButtonOptionModel> OnClickOption;

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // This is a direct cast, so a sender that is not a Frame throws here. The null check
            // only guards against a null sender.
            var frame = (Frame)sender;
            if (frame != null)
            {
                // Inside the item template, each Frame's BindingContext is the option it renders.
                var optionSelected = (ButtonOptionModel)frame.BindingContext;
                if (OnClickOption != null)
                {
                    OnClickOption(optionSelected);
                }
            }
        }
    }
}
