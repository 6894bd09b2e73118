using System;
using Xamarin.Forms;

namespace DaltaLio.Views.Common
{
    /// <summary>
    /// Lets the user pinch its content between its own size and four times that, scaled about the
    /// pinch point.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        private double _startScale = 1;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;

            if (e.Status == GestureStatus.Started)
            {
                _startScale = Content.Scale;
                Content.AnchorX = e.ScaleOrigin.X;
                Content.AnchorY = e.ScaleOrigin.Y;
            }
            else if (e.Status == GestureStatus.Running)
            {
                Content.Scale = Math.Min(4, Math.Max(1, _startScale * e.Scale));
                _startScale = Content.Scale / e.Scale;
            }
        }
    }
}
