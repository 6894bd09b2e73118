/*
 * A reusable view that lists ButtonOptionModel entries and reports taps on them to its host. The
 * host supplies the entries and the column count through bindable properties and sets
 * OnClickOption to receive taps. The tap handler takes the entry from the tapped grid's binding
 * context and passes it to that callback.
 */
using DaltaLio.Models.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeOptionCollectionView : ContentView
    {
        public static readonly BindableProperty MenuOptionsProperty = BindableProperty.Create(
          propertyName: "MenuOptions",
          returnType: typeof(ObservableCollection<ButtonOptionModel>),
          declaringType: typeof(OptionCollectionView),
          defaultValue: new ObservableCollection<ButtonOptionModel>(),
          defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create(
        propertyName: "ColumnCount",
        returnType: typeof(int),
        declaringType: typeof(OptionCollectionView),
        defaultValue: 2,
        defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Called with the tapped entry; while it is null, taps do nothing.
        /// </summary>
        public System.Action<ButtonOptionModel> OnClickOption;

        public HomeOptionCollectionView()
        {
            InitializeComponent();
            // Points the inner content at this control so its XAML reads MenuOptions and
            // ColumnCount, leaving the view's own binding context to the host's bindings.
            Content.BindingContext = this;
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

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var grid = (Grid)sender;
            if(grid != null)
            {
                // The grid's binding context is the entry it displays, so no lookup in MenuOptions
                // is needed.
                var item = (ButtonOptionModel)grid.BindingContext;
                if (OnClickOption != null)
                {
                    OnClickOption(item);
                }

            }
        }
    }
}
