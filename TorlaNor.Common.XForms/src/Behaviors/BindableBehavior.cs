/*
 * Lets a behavior's own bindings resolve against the binding context of the element it is attached
 * to. Attaching stores the element, copies its context if not null, and subscribes to the
 * element's context changes, which copy the context again; detaching unsubscribes.
 */
using System;
using Xamarin.Forms;

namespace TorlaNor.Common.XForms.Behaviors
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T visualElement)
        {
            base.OnAttachedTo(visualElement);
            // Stored before subscribing, because the context-change override reads this property
            // to fetch the new context.
            AssociatedObject = visualElement;

            if (visualElement.BindingContext != null)
                BindingContext = visualElement.BindingContext;

            visualElement.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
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
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
