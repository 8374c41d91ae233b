// Stand-in for Xamarin.Forms.Maps (Map): a view that keeps its pins and the region shown. There is
// no renderer, so MoveToRegion sets VisibleRegion at once and raises its change, as a renderer does
// once the native map has moved.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        MapSpan _visibleRegion;

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>The region on screen; null until the map has been moved once.</summary>
        public MapSpan VisibleRegion
        {
            get { return _visibleRegion; }
            private set
            {
                _visibleRegion = value;
                OnPropertyChanged(nameof(VisibleRegion));
            }
        }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}
