// Stand-in for ProgressRing.Forms.Plugin's ProgressRing: a ProgressBar that keeps the ring's
// thickness and colours; AnimatedProgress sets Progress straight away, since nothing here animates.
using Xamarin.Forms;

namespace ProgressRingControl.Forms.Plugin
{
    /// <summary>
    /// This is drawn as a plain ProgressBar. The ring's thickness and colours are held as bindable
    /// values but are not drawn by this class, unlike the plugin, whose renderer paints a ring with
    /// them.
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly BindableProperty AnimatedProgressProperty =
            BindableProperty.Create(nameof(AnimatedProgress), typeof(double), typeof(ProgressRing), 0d,
                propertyChanged: (bindable, oldValue, newValue) => ((ProgressRing)bindable).Progress = (double)newValue);

        public static readonly BindableProperty RingThicknessProperty =
            BindableProperty.Create(nameof(RingThickness), typeof(double), typeof(ProgressRing), 5d);

        public static readonly BindableProperty RingBaseColorProperty =
            BindableProperty.Create(nameof(RingBaseColor), typeof(Color), typeof(ProgressRing), Color.Gray);

        public static readonly BindableProperty RingProgressColorProperty =
            BindableProperty.Create(nameof(RingProgressColor), typeof(Color), typeof(ProgressRing), Color.Default);

        public double AnimatedProgress
        {
            get => (double)GetValue(AnimatedProgressProperty);
            set => SetValue(AnimatedProgressProperty, value);
        }

        public double RingThickness
        {
            get => (double)GetValue(RingThicknessProperty);
            set => SetValue(RingThicknessProperty, value);
        }

        public Color RingBaseColor
        {
            get => (Color)GetValue(RingBaseColorProperty);
            set => SetValue(RingBaseColorProperty, value);
        }

        public Color RingProgressColor
        {
            get => (Color)GetValue(RingProgressColorProperty);
            set => SetValue(RingProgressColorProperty, value);
        }
    }
}
