/*
 * Shows a list of decimal versions, a selected version and an optional arrow, all as two-way
 * bindable properties on a Frame. The inner content binds to the control itself, and taps from the
 * markup go to three callback fields set by the owner: one toggles the list, one picks a version
 * and one starts a comparison. The callbacks only report taps; the owner changes the bound
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionComparisonView : Frame
    {
        public static readonly BindableProperty SelectedVersionProperty =
           BindableProperty.Create(nameof(SelectedVersion), typeof(decimal), typeof(VersionComparisonView), null, BindingMode.TwoWay);

        public static readonly BindableProperty VersionsListProperty =
            BindableProperty.Create(nameof(VersionsList), typeof(ObservableCollection<decimal>), typeof(VersionComparisonView),
            new ObservableCollection<decimal>(), BindingMode.TwoWay);

        /// <summary>
        /// To display VersionArrow image as visible
        /// </summary>
        public static readonly BindableProperty ShowArrowInVersionProperty =
            BindableProperty.Create(nameof(ShowArrowInVersion), typeof(bool), typeof(VersionComparisonView), false, BindingMode.TwoWay);

        public static readonly BindableProperty ShowVersionListProperty =
            BindableProperty.Create(nameof(ShowVersionList), typeof(bool), typeof(VersionComparisonView), false, BindingMode.TwoWay);

        /// <summary>
        /// Callback fields, null until the owner assigns them; each tap handler calls its callback
        /// with a null check, so an unset callback makes the tap do nothing.
        /// </summary>
        public Action<decimal> VersionSelected = null;
        public Action ToggleVersionVisibility = null;
        public Action ComparisonClicked = null;
        public VersionComparisonView()
        {
            InitializeComponent();
            // Binding the inner Content rather than the Frame lets the markup bind to this
            // control's properties, while the Frame keeps the BindingContext inherited from its
            // parent for outside bindings.
            Content.BindingContext = this;
        }


        public decimal SelectedVersion
        {
            get { return (decimal)GetValue(SelectedVersionProperty); }
            set
            {
                SetValue(SelectedVersionProperty, value);
            }
        }

        public ObservableCollection<decimal> VersionsList
        {
            get { return (ObservableCollection<decimal>)GetValue(VersionsListProperty); }
            set { SetValue(VersionsListProperty, value); }
        }
        public bool ShowArrowInVersion
        {
            get { return (bool)GetValue(ShowArrowInVersionProperty); }
            set { SetValue(ShowArrowInVersionProperty, value); }
        }
        public bool ShowVersionList
        {
            get { return (bool)GetValue(ShowVersionListProperty); }
            set { SetValue(ShowVersionListProperty, value); }
        }

        private void ShowVersion_Tapped(object sender, EventArgs e)
        {
            // The list's visibility does not change here; the owner decides whether to set
            // ShowVersionList.
            ToggleVersionVisibility?.Invoke();
        }

        private void Version_Tapped(object sender, EventArgs e)
        {
            // The tapped element must be a StackLayout whose BindingContext is a decimal item, or
            // the casts throw.
            var version = (decimal)((StackLayout)sender).BindingContext;
            VersionSelected?.Invoke(version);
        }

        private void Comparison_Tapped(object sender, EventArgs e)
        {
            ComparisonClicked?.Invoke();
        }
    }
}
