/*
 * Attaches to one bindable object and copies its binding context into the behavior, on attach and
 * again whenever that context changes, so bindings set on the behavior resolve against the same
 * view model as the view.
 */
namespace SyveRio.Behaviors
{
    /// <summary>
    /// A behavior whose bindings read the binding context of the view it is attached to.
    /// </summary>
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            // Subscribed here and removed in OnDetachingFrom, so a detached behavior stops
            // following the view's context.
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
