/*
 * Hooks a command to any event of a visual element, found by name through reflection. Register
 * looks up the event, builds a delegate of that event's own handler type pointing at OnEvent, and
 * adds it; Unregister removes it. Registration runs on attach and on every EventName change, each
 * time after the previous handler is removed. The event's arguments go to the command as its
 * parameter.
 */
using System.Reflection;
using System.Windows.Input;

namespace SyveRio.Behaviors
{
    /// <summary>
    /// Runs Command when the attached element raises the event named EventName; the event's
    /// arguments are the command's parameter.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null, propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        EventInfo eventInfo;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            Register();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unregister();
            base.OnDetachingFrom(bindable);
        }

        static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            behavior.Unregister();
            behavior.Register();
        }

        void Register()
        {
            // When EventName is set in XAML before the behavior is attached, this returns without
            // doing anything, and OnAttachedTo registers the handler later.
            if (AssociatedObject is null || string.IsNullOrEmpty(EventName))
                return;

            eventInfo = AssociatedObject.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{AssociatedObject.GetType().Name} has no event {EventName}");
            // OnEvent's (object, EventArgs) signature lets one method become a delegate for any
            // handler type whose argument type derives from EventArgs; an incompatible handler
            // type makes CreateDelegate throw.
            handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        void Unregister()
        {
            // Removes the same delegate instance that was added. Both fields are cleared in every
            // case, so a second call does nothing.
            if (eventInfo is not null && AssociatedObject is not null)
                eventInfo.RemoveEventHandler(AssociatedObject, handler);
            eventInfo = null;
            handler = null;
        }

        void OnEvent(object sender, EventArgs eventArgs)
        {
            if (Command?.CanExecute(eventArgs) == true)
                Command.Execute(eventArgs);
        }
    }
}
