/*
 * Wraps one content view so the user can zoom it by pinching and move it by panning, with both
 * handlers sharing the offset and scale fields. Each gesture moves the anchor to the top-left
 * corner so scale and translation share one origin, and each clamps translation between zero and
 * minus the scaled overflow, which keeps the content's edges from pulling inside the container.
 * When a gesture completes, its translation is saved as the offset that the next pan or pinch
 * builds on.
 */
namespace Welnonor.Controls
{
    using System;

    using Xamarin.Forms;

    /// <summary>
    /// Use to implement pinch zoom in your app
    /// </summary>
    public class PinchToZoomContainerView : ContentView
    {
        private double _startScale;
        /// <summary>
        /// Starts at 1 and is never let below 1 during a pinch, so content never shrinks under its
        /// laid-out size.
        /// </summary>
        private double _currentScale = 1;
        private double _offsetX;
        private double _offsetY;
        private double _startX;
        private double _startY;

        public PinchToZoomContainerView()
                            {
            var pinch = new PinchGestureRecognizer();

            pinch.PinchUpdated += OnPinchUpdated;
            this.GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();

            pan.PanUpdated += OnPanUpdated;
            this.GestureRecognizers.Add(pan);
        }

        public void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Subtracting the starting totals later makes movement relative to where this
                    // pan began.
                    this._startX = e.TotalX;
                    this._startY = e.TotalY;
                    this.Content.AnchorX = 0;
                    this.Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    // Overflow of the scaled content beyond its own width: at scale 2 and width
                    // 300, maxXOffset is 300, so TranslationX stays within -300 to 0.
                    var maxXOffset = this.Content.Scale * this.Content.Width - this.Content.Width;
                    this.Content.TranslationX = Math.Min(
                        0,
                        Math.Max(
                            -maxXOffset,
                            this._offsetX + e.TotalX - this._startX));

                    var maxYOffset = this.Content.Scale * this.Content.Height - this.Content.Height;
                    this.Content.TranslationY = Math.Min(
                        0,
                        Math.Max(
                            -maxYOffset,
                            this._offsetY + e.TotalY - this._startY));
                    break;
                case GestureStatus.Completed:
                    this._offsetX = this.Content.TranslationX;
                    this._offsetY = this.Content.TranslationY;
                    break;
            }
        }

        public void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    this._startScale = this.Content.Scale;
                    this.Content.AnchorX = 0;
                    this.Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    // Calculate the scale factor to be applied.
                    this._currentScale += (e.Scale - 1) * this._startScale;
                    // Clamped to 1 so pinching in cannot shrink the content smaller than the
                    // container.
                    this._currentScale = Math.Max(1, this._currentScale);

                    // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                    // so we need to do some math to translate it to theScrollView's coordinate system.
                    var renderedX = this.Content.X + this._offsetX;
                    // Converts the pinch origin, given as a fraction of the container, into a
                    // fraction of the content by removing its rendered offset and dividing out the
                    // start scale.
                    var deltaX = renderedX / Width;
                    var deltaWidth = Width / (this.Content.Width * this._startScale);
                    var originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                    var renderedY = this.Content.Y + this._offsetY;
                    var deltaY = renderedY / Height;
                    var deltaHeight = Height / (this.Content.Height * this._startScale);
                    var originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                    // Calculate the transformed element pixel coordinates.
                    var targetX = this._offsetX - (originX * this.Content.Width) * (this._currentScale - this._startScale);
                    var targetY = this._offsetY - (originY * this.Content.Height) * (this._currentScale - this._startScale);

                    // Apply translation based on the change in origin.
                    this.Content.TranslationX = Math.Min(
                        0,
                        Math.Max(
                            targetX,
                            -this.Content.Width * (this._currentScale - 1)));
                    this.Content.TranslationY = Math.Min(
                        0,
                        Math.Max(
                            targetY,
                            -this.Content.Height * (this._currentScale - 1)));

                    // Apply scale factor
                    this.Content.Scale = this._currentScale;
                    break;
                case GestureStatus.Completed:
                    // Only translation is saved; the next pinch rereads the start scale from
                    // Content.Scale.
                    this._offsetX = this.Content.TranslationX;
                    this._offsetY = this.Content.TranslationY;
                    break;
            }
        }
    }
}
