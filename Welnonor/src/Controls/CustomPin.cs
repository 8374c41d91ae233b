using Xamarin.Forms.Maps;

namespace Welnonor.Controls
{
    /// <summary>
    /// Plain holder pairing a Forms map pin with the place details shown for it. Nothing here keeps
    /// Pin, Entity and EntityGuid consistent, so whoever fills one must set them together.
    /// </summary>
    public class CustomPin
    {
        /// <summary>
        /// Gets or sets the pin
        /// </summary>
        public Pin Pin { get; set; }

        /// <summary>
        /// Gets or sets the entity
        /// </summary>
		public object Entity { get; set; }

        public string EntityGuid { get; set; }

        /// <summary>
        /// Gets or sets the show info window
        /// </summary>
		public bool ShowInfoWindow { get; set; }

        /// <summary>
        /// Gets or sets the thumb image uri
        /// </summary>
		public string ThumbImageUri { get; set; }

        /// <summary>
        /// Gets or sets the marker
        /// </summary>
        public string Marker { get; set; }

        /// <summary>
        /// Gets or sets the is online
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Gets or sets the last view online
        /// </summary>
        public string LastViewOnline { get; set; }

        public string Url { get; set; }
   }
}
