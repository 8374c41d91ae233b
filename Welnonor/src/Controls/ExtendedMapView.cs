/*
 * Adds to the Xamarin.Forms Map a bindable CustomPins list and a plain IsZoomControlVisible flag,
 * both for whatever renders the map to read.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Welnonor.Controls;

namespace Welnonor.Controls
{
    public class ExtendedMapView : Map
    {
        public List<CustomPin> CustomPins
        {
            get { return (List<CustomPin>)GetValue(CustomPinsProperty); }
            set { SetValue(CustomPinsProperty, value); }
        }

        /// <summary>
        /// One-way with a null default, so CustomPins reads null until set or bound; the change
        /// callback is empty, so assigning a new list triggers no work in this class.
        /// </summary>
        public static BindableProperty CustomPinsProperty =
           BindableProperty.Create(propertyName: "CustomPins",
                                   returnType: typeof(List<CustomPin>),
                                   declaringType: typeof(ExtendedMapView),
                                   defaultValue: null,
                                   defaultBindingMode: BindingMode.OneWay,
                                   validateValue: null,
                                   propertyChanged: HandleCustomPinsPropertyChanged
                                   );

        private static void HandleCustomPinsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        

        /// <summary>
        /// An ordinary property rather than a bindable one, so it cannot be bound in XAML and
        /// raises no change notification.
        /// </summary>
        public bool IsZoomControlVisible  { get; set; }

    }
}
