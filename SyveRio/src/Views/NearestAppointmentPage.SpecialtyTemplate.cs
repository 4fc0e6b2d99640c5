/*
 * Builds, in code, the item template for a list of specialties: each item is a fixed-size framed
 * image button above a name label, bound to the item's Image and Name. Tapping the frame or the
 * button sends the item to the SelectedSpecialtyCommand on the binding context of the page element
 * named "nearestAppointment". Colors come from resources that are looked up on the page first and
 * then application-wide, with light and dark theme variants. Nested loader classes turn templates
 * into view content for their root page.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SyveRio.Behaviors;
using SyveRio.ViewModels;

namespace SyveRio.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NearestAppointmentPage : BasePage
{
	/// <summary>
	/// Returns null when the key is in neither dictionary, so the caller gets no value instead of
	/// an exception.
	/// </summary>
	private object GetResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;
		if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}

	private DataTemplate CreateSpecialtyTemplate()
	{
		return new DataTemplate(() =>
		{
			// This lookup runs each time an item view is created. The command bindings use the
			// element as their source, so the command comes from its binding context and not from
			// the list item.
			var commandSource = FindByName("nearestAppointment");

			var layout = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};

			var frame = new Frame
			{
				Padding = new Thickness(0),
				HeightRequest = 61.26,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 65.26
			};
			// SetAppTheme takes the light-theme value first and the dark-theme value second.
			frame.SetAppTheme(Microsoft.Maui.Controls.Frame.BorderColorProperty, GetResource("TextColor"), GetResource("FrameBackgroundDark"));
			frame.SetAppTheme(VisualElement.BackgroundColorProperty, GetResource("TextColor"), GetResource("FrameBackgroundDark"));

			var tapGesture = new TapGestureRecognizer();
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedSpecialtyCommand", source: commandSource));
			// The "." path passes the whole bound item as the command parameter.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			frame.GestureRecognizers.Add(tapGesture);

			var imageButton = new ImageButton
			{
				HeightRequest = 60,
				WidthRequest = 60
			};
			imageButton.SetBinding(ImageButton.SourceProperty, new Binding("Image", converter: (IValueConverter)GetResource("EmbeddedToImageSourceConverter")));

			// Fires the same command with the same parameter as the frame's tap gesture, and adds
			// a scale animation.
			var tappedBehavior = new ViewTappedButtonBehavior();
			tappedBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BindingContext.SelectedSpecialtyCommand", source: commandSource));
			tappedBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
			tappedBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
			imageButton.Behaviors.Add(tappedBehavior);

			frame.Content = imageButton;
			layout.Children.Add(frame);

			var nameLabel = new Label
			{
				FontSize = 10,
				WidthRequest = 90,
				Margin = new Thickness(-1, -5, -1, 0),
				FontAutoScalingEnabled = false,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
			nameLabel.SetAppTheme(Label.TextColorProperty, GetResource("DarkBackgroundFrame"), GetResource("OfWhiteColor"));
			nameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppFontFamily");
			layout.Children.Add(nameLabel);

			return layout;
		});
	}

	private partial class SpecialtyTemplateLoader
	{
		/// <summary>
		/// Each call builds a new template and creates its content, so every call returns its own
		/// view tree.
		/// </summary>
		internal object LoadDataTemplate() => root.CreateSpecialtyTemplate().CreateContent();
	}

	/// <summary>
	/// The doctors list's template: a NearestAppointmentDoctorCard whose commands come from the page.
	/// </summary>
	private sealed class DoctorCardTemplateLoader : SpecialtyTemplateLoader
	{
		/// <summary>
		/// Because this method hides the base method instead of overriding it, a call through a
		/// SpecialtyTemplateLoader reference still returns the specialty layout.
		/// </summary>
		internal new object LoadDataTemplate() => new NearestAppointmentDoctorCard(root);
	}
}
