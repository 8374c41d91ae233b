// Stand-in for Xamarin.Forms.Maps (Pin, PinType): a marker; SendTap raises Clicked as a tap on the
// native marker does.
using System;

namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public class Pin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public PinType Type { get; set; }

        public event EventHandler Clicked;

        /// <summary>Raises Clicked, as the platform does when the user taps the pin.</summary>
        public void SendTap()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
