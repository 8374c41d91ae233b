/*
 * A generic Xamarin.Forms behavior that stores the element it is attached to and keeps its own
 * BindingContext equal to that element's, so bindings set on the behavior resolve against the same
 * context as the view.
 */
using Xamarin.Forms;

namespace Welnonor.Behaviors.Base
{
    public class BindableBehavior<T> : Behavior<T>
        where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T visualElement)
        {
            base.OnAttachedTo(visualElement);

            AssociatedObject = visualElement;

            // The context is copied at attach time because BindingContextChanged is raised only
            // for later changes.
            if (visualElement.BindingContext != null)
                BindingContext = visualElement.BindingContext;

            visualElement.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnDetachingFrom(T view)
        {
            view.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Depends on OnAttachedTo having set AssociatedObject first.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
