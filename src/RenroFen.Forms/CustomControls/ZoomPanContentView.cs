/*
 * Two gesture handlers share the content's Scale and translation, and the start fields keep each
 * gesture's starting state so updates apply totals rather than increments. A pinch scales from the
 * scale it started with, clamped to 1 through 4. A pan moves the content only while it is zoomed
 * past 1, clamped so that, with the default centre anchor, the zoomed edges never come inside the
 * view.
 */
using System;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// Lets its content be pinched from 1 to 4 times its size and, once zoomed, panned within its
    /// bounds.
    /// </summary>
    public class ZoomPanContentView : ContentView
    {
        private const double ConstantMaximumScale = 4;
        private double _startScale = 1;
        private Point _startTranslation;

        public ZoomPanContentView()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            // Running multiplies the scale saved at Started by e.Scale. Example: start 2 and
            // e.Scale 1.5 give 3; start 2 and e.Scale 3 give 6, which is clamped to 4.
            if (e.Status == GestureStatus.Started)
                _startScale = Content.Scale;
            else if (e.Status == GestureStatus.Running)
                Content.Scale = Math.Max(1, Math.Min(ConstantMaximumScale, _startScale * e.Scale));
            // Back at scale 1, any pan offset is cleared, because pans at scale 1 are ignored and
            // could no longer move the content back.
            if (Content.Scale == 1)
                Content.TranslationX = Content.TranslationY = 0;
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null || Content.Scale <= 1)
                return;
            if (e.StatusType == GestureStatus.Started)
                _startTranslation = new Point(Content.TranslationX, Content.TranslationY);
            if (e.StatusType != GestureStatus.Running)
                return;
            // The content may move by half of what its zoom adds on each side, no further.
            var maxX = Width * (Content.Scale - 1) / 2;
            var maxY = Height * (Content.Scale - 1) / 2;
            // Example: a 300-wide view at scale 3 gives maxX 300, so a pan totalling 400 from a
            // start of 0 stops at 300.
            Content.TranslationX = Math.Max(-maxX, Math.Min(maxX, _startTranslation.X + e.TotalX));
            Content.TranslationY = Math.Max(-maxY, Math.Min(maxY, _startTranslation.Y + e.TotalY));
        }
    }
}
