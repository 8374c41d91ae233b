using System;
using Welnonor.Core.Extensions;
using Xamarin.Forms;

namespace Welnonor.Controls
{
    /// <summary>
    /// Picker of the values of an enum, each shown through its translated key, for example
    /// GenderEnum_M; SelectedItem binds to the enum value.
    /// </summary>
    public class BindableEnumPickerView<T> : Picker where T : struct
    {
        public static new readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(T), typeof(BindableEnumPickerView<T>), default(T), BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        readonly T[] _values = (T[])Enum.GetValues(typeof(T));

        public BindableEnumPickerView()
        {
            foreach (var value in _values)
                Items.Add("{0}_{1}".Fmt(typeof(T).Name, value).Translate());
            SelectedIndexChanged += (sender, e) =>
            {
                if (SelectedIndex >= 0)
                    SelectedItem = _values[SelectedIndex];
            };
            // A bound value equal to the default raises no change, so the default is shown here.
            SelectedIndex = Array.IndexOf(_values, SelectedItem);
        }

        public new T SelectedItem
        {
            get { return (T)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (BindableEnumPickerView<T>)bindable;
            picker.SelectedIndex = Array.IndexOf(picker._values, (T)newValue);
        }
    }
}
