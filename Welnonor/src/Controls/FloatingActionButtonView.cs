/*
 * Declares the bindable image name and three colours of a floating button, plus a Clicked event.
 * The view holds these values and has no touch handling of its own; SendClicked is the single way
 * a tap becomes a Clicked event.
 */
using System;
using Xamarin.Forms;

namespace Welnonor.Controls
{
    /// <summary>
    /// A round floating action button showing an image; its platform renderer draws it with the
    /// given colours and calls SendClicked when it is tapped.
    /// </summary>
    public class FloatingActionButtonView : View
    {
        public static readonly BindableProperty ImageNameProperty = BindableProperty.Create(nameof(ImageName), typeof(string), typeof(FloatingActionButtonView), string.Empty);
        /// <summary>
        /// All three colours default to white, so unless they are set, the button is white when
        /// normal, when pressed and in its ripple.
        /// </summary>
        public static readonly BindableProperty ColorNormalProperty = BindableProperty.Create(nameof(ColorNormal), typeof(Color), typeof(FloatingActionButtonView), Color.White);
        public static readonly BindableProperty ColorPressedProperty = BindableProperty.Create(nameof(ColorPressed), typeof(Color), typeof(FloatingActionButtonView), Color.White);
        public static readonly BindableProperty ColorRippleProperty = BindableProperty.Create(nameof(ColorRipple), typeof(Color), typeof(FloatingActionButtonView), Color.White);

        /// <summary>
        /// This event is raised only from SendClicked.
        /// </summary>
        public event EventHandler Clicked;

        public string ImageName
        {
            get { return (string)GetValue(ImageNameProperty); }
            set { SetValue(ImageNameProperty, value); }
        }

        public Color ColorNormal
        {
            get { return (Color)GetValue(ColorNormalProperty); }
            set { SetValue(ColorNormalProperty, value); }
        }

        public Color ColorPressed
        {
            get { return (Color)GetValue(ColorPressedProperty); }
            set { SetValue(ColorPressedProperty, value); }
        }

        public Color ColorRipple
        {
            get { return (Color)GetValue(ColorRippleProperty); }
            set { SetValue(ColorRippleProperty, value); }
        }

        public void SendClicked()
        {
            // With no subscribers the call does nothing; handlers receive this view as the sender
            // and EventArgs.Empty as the args.
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
