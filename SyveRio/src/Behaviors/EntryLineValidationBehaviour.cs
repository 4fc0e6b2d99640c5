/*
 * Turns the attached entry's text red when IsValid becomes false and puts back the color it had
 * before when IsValid becomes true again; the two fields hold that saved color and which state is
 * shown now.
 */
namespace SyveRio.Behaviors
{
    /// <summary>
    /// Shows the entry's text in red while IsValid is false.
    /// </summary>
    public class EntryLineValidationBehaviour : BindableBehavior<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EntryLineValidationBehaviour), true, propertyChanged: OnIsValidChanged);

        Color validColor;
        bool showsInvalid;

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        static void OnIsValidChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EntryLineValidationBehaviour)bindable;
            var entry = behavior.AssociatedObject;
            if (entry is null)
                return;

            // Acts only when the new value differs from the state shown: false while showsInvalid
            // is false, or true while it is true. A repeated value changes nothing, so the saved
            // color is never overwritten with red.
            if ((bool)newValue == behavior.showsInvalid)
            {
                if (behavior.showsInvalid)
                {
                    entry.TextColor = behavior.validColor;
                }
                else
                {
                    behavior.validColor = entry.TextColor;
                    entry.TextColor = Colors.Red;
                }
                behavior.showsInvalid = !behavior.showsInvalid;
            }
        }
    }
}
