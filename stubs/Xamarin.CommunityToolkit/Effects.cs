// Stand-in for Xamarin.CommunityToolkit's effects: CornerRadiusEffect.CornerRadius and
// IconTintColorEffect.TintColor are kept as attached properties, since nothing here draws them.
// LifecycleEffect carries the Loaded and Unloaded events; a platform raises them when it attaches
// the effect to a native view, and there is no platform here, so they never fire.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public static class CornerRadiusEffect
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(CornerRadius), typeof(CornerRadiusEffect), default(CornerRadius));

        public static CornerRadius GetCornerRadius(BindableObject bindable)
        {
            return (CornerRadius)bindable.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(BindableObject bindable, CornerRadius value)
        {
            bindable.SetValue(CornerRadiusProperty, value);
        }
    }

    public static class IconTintColorEffect
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), Color.Default);

        public static Color GetTintColor(BindableObject bindable)
        {
            return (Color)bindable.GetValue(TintColorProperty);
        }

        public static void SetTintColor(BindableObject bindable, Color value)
        {
            bindable.SetValue(TintColorProperty, value);
        }
    }

    public class LifecycleEffect : RoutingEffect
    {
        public LifecycleEffect()
            : base("Xamarin.CommunityToolkit.LifecycleEffect")
        {
        }

        public event EventHandler Loaded;

        public event EventHandler Unloaded;
    }
}
