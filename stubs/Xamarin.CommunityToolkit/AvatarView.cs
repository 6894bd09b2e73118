// Stand-in for Xamarin.CommunityToolkit's AvatarView: a plain view that keeps its image, aspect
// and colour; Size sets its requested width and height.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Unlike the toolkit's AvatarView, which falls back to drawing initials from its Text when no
    /// image is set, this stub has no Text property and shows no initials.
    /// </summary>
    public class AvatarView : View
    {
        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(double), typeof(AvatarView), -1d,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var view = (AvatarView)bindable;
                    view.WidthRequest = view.HeightRequest = (double)newValue;
                });

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(AvatarView));

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(AvatarView), Aspect.AspectFill);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(AvatarView), Color.Default);

        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
