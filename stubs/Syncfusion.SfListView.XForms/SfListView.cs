// Stand-in for Syncfusion.SfListView.XForms (SfListView): a StackLayout that shows one child per
// item of ItemsSource, built from ItemTemplate with the item as BindingContext. The platform's tap
// is replaced by RaiseItemTapped, which the host calls when the user taps a row.
using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView),
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView),
                propertyChanged: (b, o, n) => ((SfListView)b).Populate());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>A DataTemplate or DataTemplateSelector; a template may give a View or a ViewCell.</summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>How items are arranged (kept only; children stack in item order).</summary>
        public LayoutBase LayoutManager { get; set; }

        double _itemSize = -1;
        Thickness _itemSpacing;

        /// <summary>Height requested for each item view.</summary>
        public double ItemSize
        {
            get { return _itemSize; }
            set { _itemSize = value; Populate(); }
        }

        /// <summary>Margin around each item view.</summary>
        public Thickness ItemSpacing
        {
            get { return _itemSpacing; }
            set { _itemSpacing = value; Populate(); }
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>Raises ItemTapped for the given item, as the platform does on a tap.</summary>
        public void RaiseItemTapped(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= list.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += list.OnCollectionChanged;
            list.Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Populate();

        /// <summary>Rebuilds every item view from the current items and template.</summary>
        void Populate()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;

            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                View view;
                if (content is ViewCell cell)
                {
                    cell.BindingContext = item;
                    view = cell.View;
                }
                else
                    view = content as View;
                if (view == null)
                    continue;

                view.BindingContext = item;
                view.Margin = ItemSpacing;
                if (ItemSize >= 0)
                    view.HeightRequest = ItemSize;
                Children.Add(view);
            }
        }
    }

    /// <summary>Arguments of SfListView.ItemTapped: the tapped item.</summary>
    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    /// <summary>Base of the list's layout managers.</summary>
    public abstract class LayoutBase
    {
    }

    /// <summary>A grid of SpanCount columns.</summary>
    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 2;
    }
}
