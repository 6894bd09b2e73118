/*
 * Pans its content by dragging, keeping each offset between zero and minus the gap between content
 * size and screen size, so the content shifts only left or up from its origin.
 */
using System;

using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class PanContainer : ContentView
    {
        public PanContainer()
        {
            PanGestureRecognizer panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(panGesture);
        }
        /// <summary>
        /// Holds the offset from the last finished pan. TotalX restarts with each gesture, so
        /// adding x resumes from there. Example: width 1500 and ScreenWidth 1000 give TranslationX
        /// -500..0.
        /// </summary>
        double x, y;

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Translate and ensure we don't pan beyond the wrapped user interface element bounds.
                    Content.TranslationX = Math.Max(Math.Min(0, x + e.TotalX), -Math.Abs(Content.Width - App.ScreenWidth));
                    Content.TranslationY = Math.Max(Math.Min(0, y + e.TotalY), -Math.Abs(Content.Height - App.ScreenHeight));
                    break;

                case GestureStatus.Completed:
                    // Store the translation applied during the pan
                    x = Content.TranslationX;
                    y = Content.TranslationY;
                    break;
            }
        }
    }
}
