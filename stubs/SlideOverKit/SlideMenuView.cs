// Stand-in for SlideOverKit (SlideMenuView, IMenuContainerPage, MenuOrientation): a slide-in panel
// is a ContentView; whoever shows or hides it (the host, through the page's actions) sets IsShown.
using System;
using Xamarin.Forms;

namespace SlideOverKit
{
    public enum MenuOrientation
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    }

    public class SlideMenuView : ContentView
    {
        /// <summary>The side the panel slides in from.</summary>
        public MenuOrientation MenuOrientations { get; set; }

        public bool IsFullScreen { get; set; }

        /// <summary>Whether the panel is currently shown.</summary>
        public bool IsShown { get; set; }
    }

    /// <summary>A page that hosts a slide-in panel; the platform fills in the show/hide actions.</summary>
    public interface IMenuContainerPage
    {
        SlideMenuView SlideMenu { get; set; }

        Action ShowMenuAction { get; set; }

        Action HideMenuAction { get; set; }
    }
}
