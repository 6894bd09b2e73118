// Stand-in for Xamarin.CommunityToolkit's MediaElement and MediaSource: nothing here decodes or
// plays media, so the element keeps its source, settings and position; setting a source opens it
// at once (MediaOpened is raised), and Stop rewinds the position to zero.
using System;
using Xamarin.CommunityToolkit.Core;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Core
{
    public abstract class MediaSource
    {
        public static implicit operator MediaSource(string source)
        {
            if (source == null)
            {
                return null;
            }
            return Uri.TryCreate(source, UriKind.Absolute, out var uri) && !uri.IsFile
                ? new UriMediaSource { Uri = uri }
                : (MediaSource)new FileMediaSource { File = source };
        }

        public static implicit operator MediaSource(Uri uri)
        {
            return uri == null ? null : new UriMediaSource { Uri = uri };
        }
    }

    public class UriMediaSource : MediaSource
    {
        public Uri Uri { get; set; }
    }

    public class FileMediaSource : MediaSource
    {
        public string File { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class MediaElement : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement),
                propertyChanged: (bindable, oldValue, newValue) => ((MediaElement)bindable).OnSourceChanged());

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(MediaElement), true);

        public static readonly BindableProperty ShowsPlaybackControlsProperty =
            BindableProperty.Create(nameof(ShowsPlaybackControls), typeof(bool), typeof(MediaElement), false);

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(MediaElement), Aspect.AspectFit);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(MediaElement), TimeSpan.Zero);

        public event EventHandler MediaOpened;

        public MediaSource Source
        {
            get => (MediaSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public bool ShowsPlaybackControls
        {
            get => (bool)GetValue(ShowsPlaybackControlsProperty);
            set => SetValue(ShowsPlaybackControlsProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public TimeSpan Position
        {
            get => (TimeSpan)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// Play and Pause do nothing in this stub and Position never advances; the toolkit's
        /// MediaElement starts and pauses real playback.
        /// </summary>
        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
            Position = TimeSpan.Zero;
        }

        private void OnSourceChanged()
        {
            Position = TimeSpan.Zero;
            if (Source != null)
            {
                MediaOpened?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
