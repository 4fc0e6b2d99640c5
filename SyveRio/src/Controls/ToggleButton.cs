/*
 * Label with a two-way IsToggled property whose changes swap between two application styles and
 * push the new background color to the parent view.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace SyveRio.Controls
{
    public class ToggleButton : Microsoft.Maui.Controls.Label
    {
        public ToggleButton() : base()
        {

            // Fill and center so the label covers its whole layout slot.
            VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill;
            HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill;
            VerticalTextAlignment = TextAlignment.Center;
            HorizontalTextAlignment = TextAlignment.Center;
        }

        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        /// <summary>
        /// Defaults to false, and the callback fires only on real changes, so no style is applied
        /// until the first toggle.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create("IsToggled", typeof(bool), typeof(ToggleButton), default(bool),
                BindingMode.TwoWay, null, propertyChanged: (sender, old, current) =>
                {
                    var control = (ToggleButton)sender;
                    if (current is bool toggled)
                    {
                        // Both style keys must exist in the application resources, or the lookup
                        // throws.
                        if (toggled)
                            control.Style = (Style)Microsoft.Maui.Controls.Application.Current.Resources["ToggledLabel"];
                        else
                            control.Style = (Style)Microsoft.Maui.Controls.Application.Current.Resources["UnToggledLabel"];

                        // Runs after the style is set, so the parent receives the new background;
                        // parents that are not a View are skipped.
                        if (control.Parent is View parentView)
                            parentView.BackgroundColor = control.BackgroundColor;
                    }
                });
    }
}
