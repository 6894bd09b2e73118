/*
 * Shows a Frame with an image and a create button as an empty-state view. Its content binds to the
 * control itself so the layout can read CreateBtnTitle and HideImage. On narrow screens it shrinks
 * the image, and CreateNewClicked passes clicks on to CreateButtonClicked.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.EmptyView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyViewWithButton : Frame
    {
        public static readonly BindableProperty CreateBtnTitleProperty =
            BindableProperty.Create("CreateBtnTitle", typeof(string), typeof(EmptyViewWithButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty HideImageProperty =
            BindableProperty.Create("HideImage", typeof(bool), typeof(EmptyViewWithButton), null, BindingMode.TwoWay);
        public string ButtonTitle { get; set; } = "";
        /// <summary>
        /// The host page assigns this handler. It is a plain field, so assigning it replaces any
        /// earlier handler.
        /// </summary>
        public System.Action<object, System.EventArgs> CreateButtonClicked;

        public EmptyViewWithButton()
        {
            InitializeComponent();
            // Without this, bindings inside the layout would resolve against the inherited page
            // context instead of this control's properties.
            Content.BindingContext = this;

            // Below 250 units the image becomes a square 60% of the width. For example, a width of
            // 200 gives 120 by 120.
            if (App.ScreenWidth < 250)
            {
                EmptyImage.HeightRequest = App.ScreenWidth * 0.6;
                EmptyImage.WidthRequest = App.ScreenWidth * 0.6;
            }
        }

        private void CreateNewClicked(object sender, System.EventArgs args)
        {
            // When no handler is assigned, the click is dropped.
            if (CreateButtonClicked != null)
            {
                CreateButtonClicked(sender, args);
            }
        }

        public string CreateBtnTitle
        {
            get { return (string)GetValue(CreateBtnTitleProperty); }
            set { SetValue(CreateBtnTitleProperty, value); }
        }
        public bool HideImage
        {
            get { return (bool)GetValue(HideImageProperty); }
            set { SetValue(HideImageProperty, value); }
        }
    }
}
