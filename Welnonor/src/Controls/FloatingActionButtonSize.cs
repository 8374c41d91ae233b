/*
 * Two size options for a floating action button, Normal and Mini.
 */
using Xamarin.Forms;

namespace Welnonor.Controls
{
    public enum FloatingActionButtonSize { Normal, Mini }
}
