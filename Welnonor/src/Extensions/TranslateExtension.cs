/*
 * XAML markup extension that gives the translated form of its Text key, or an empty string when
 * Text is null.
 */
using System;
using Welnonor.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Welnonor.Extensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            return Text.Translate();
        }
    }
}
