/*
 * Draws a 20-by-20 bordered frame with a gray inner box that shows whenever IsSelected is true.
 * The property's change callback is the one place that flips the box, and this view handles no
 * taps.
 */
using Xamarin.Forms;

namespace DaltaLio.Controls.Buttons
{
    /// <summary>
    /// A square box that shows IsSelected; the tap that toggles it belongs to its owner.
    /// </summary>
    public class CustomCheckboxView : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(CustomCheckboxView), false, propertyChanged: OnIsSelectedChanged);

        private readonly BoxView _mark;

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public CustomCheckboxView() : this(0)
        {
        }

        /// <summary>
        /// The radius rounds the frame, and half of it rounds the mark inside. 0 gives square
        /// corners, while CustomRadioButtonView passes 10, which rounds the 20-wide frame fully and
        /// gives the mark corners of 5.
        /// </summary>
        protected CustomCheckboxView(float cornerRadius)
        {
            // The mark starts hidden to match the property's default of false, because the
            // callback runs only when the value changes.
            _mark = new BoxView { Color = Color.Gray, CornerRadius = cornerRadius / 2, Margin = 4, IsVisible = false };
            Content = new Frame
            {
                Padding = 0,
                HasShadow = false,
                CornerRadius = cornerRadius,
                BorderColor = Color.Gray,
                WidthRequest = 20,
                HeightRequest = 20,
                Content = _mark
            };
        }

        private static void OnIsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CustomCheckboxView)bindable)._mark.IsVisible = (bool)newValue;
        }
    }
}
