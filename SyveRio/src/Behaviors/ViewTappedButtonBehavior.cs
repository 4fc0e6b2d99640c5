/*
 * Turns a view into a tappable control. Buttons and image buttons are wired through their Clicked
 * event, and any other view gets a tap gesture recognizer. Both paths end in OnTapped, which runs
 * the command when it allows and then plays a short animation. The recognizer is kept in a field
 * so detaching can remove it.
 */
using System.Windows.Input;

namespace SyveRio.Behaviors
{
    /// <summary>
    /// Makes a view a button: a tap runs Command with CommandParameter, and the view scales or
    /// fades back as AnimationType says.
    /// </summary>
    public class ViewTappedButtonBehavior : BindableBehavior<View>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ViewTappedButtonBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ViewTappedButtonBehavior));

        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(ViewTappedButtonBehavior), AnimationType.Scale);

        /// <summary>
        /// Stays null when the behavior is attached to a Button or an ImageButton.
        /// </summary>
        TapGestureRecognizer tap;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public AnimationType AnimationType
        {
            get => (AnimationType)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // A button takes the touch itself, so its click is the tap (and no gesture runs it again).
            if (bindable is Button button)
                button.Clicked += OnClicked;
            else if (bindable is ImageButton imageButton)
                imageButton.Clicked += OnClicked;
            else
                bindable.GestureRecognizers.Add(tap = new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        /// <summary>
        /// Matches the Clicked event's signature and forwards to the same path a tap takes.
        /// </summary>
        void OnClicked(object sender, EventArgs e) => OnTapped();

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.GestureRecognizers.Remove(tap);
            if (bindable is Button button)
                button.Clicked -= OnClicked;
            if (bindable is ImageButton imageButton)
                imageButton.Clicked -= OnClicked;
            base.OnDetachingFrom(bindable);
        }

        void OnTapped()
        {
            // The animation starts after Execute returns, whether the command ran or not, so a
            // view whose command cannot run still gives tap feedback.
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
            Animate(AssociatedObject);
        }

        /// <summary>
        /// Declared async void so that OnTapped does not wait for it. Each step takes 100 ms, down
        /// to half opacity or 95% size and then back, about 200 ms in all.
        /// </summary>
        async void Animate(View view)
        {
            try
            {
                if (AnimationType == AnimationType.Fade)
                {
                    await view.FadeToAsync(0.5, 100);
                    await view.FadeToAsync(1, 100);
                }
                else
                {
                    await view.ScaleToAsync(0.95, 100);
                    await view.ScaleToAsync(1, 100);
                }
            }
            catch (Exception)
            {
                // A view with no animation support is left as it is.
            }
        }
    }
}
