/*
 * Builds, in code, the card that shows one doctor in the specialty search results, plus the label
 * for each of that doctor's duties. The card binds its own content to the doctor item it gets as
 * binding context. Its commands and login flag come from the binding context of
 * SearchSpecalityView, so taps reach the page-level view model. Styles, converters and colors are
 * found through GetStaticResource, which checks the page first and then the application.
 * CreateDutyView is the item template for the card's duties list.
 */
using CommunityToolkit.Maui.Views;
using SyveRio.Behaviors;
using SyveRio.Controls;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class SearchSpecialtyPage : BasePage
{
	/// <summary>
	/// Returns the value from the page's Resources when the key is there. Otherwise it looks in the
	/// application's Resources, and returns null when neither has the key or there is no current
	/// Application.
	/// </summary>
	private object GetStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
			return value;
		return Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>
	/// Builds a new Frame on each call. Only SearchSpecalityView is shared; the frame, grid and all
	/// children are created here.
	/// </summary>
	private object CreateDoctorCard()
	{
		var selectDoctorTap = new TapGestureRecognizer();
		// The card's BindingContext is the doctor item, so the page command is reached through
		// SearchSpecalityView's BindingContext. The "." path passes the doctor item itself as the
		// command parameter.
		selectDoctorTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedDoctorCommand", source: SearchSpecalityView));
		selectDoctorTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

		var frame = new Frame
		{
			Style = (Style)GetStaticResource("FrameHorizontalFill"),
			Padding = new Thickness(5),
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(0),
			HeightRequest = 135
		};
		frame.GestureRecognizers.Add(selectDoctorTap);

		// The grid has four rows (30, auto, star, 30) and four columns. Grid.Add takes the column
		// before the row, so the avatar below goes to column 0, row 0.
		var grid = new Grid
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = new Thickness(1),
			ColumnSpacing = 0,
			RowSpacing = 0,
			RowDefinitions =
			{
				new RowDefinition { Height = new GridLength(30) },
				new RowDefinition { Height = GridLength.Auto },
				new RowDefinition { Height = GridLength.Star },
				new RowDefinition { Height = new GridLength(30) }
			},
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Auto },
				new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Star }
			}
		};

		var avatar = new AvatarView
		{
			Margin = new Thickness(5, 0),
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			HeightRequest = 65,
			WidthRequest = 65,
			CornerRadius = new CornerRadius(40)
		};
		avatar.SetBinding(AvatarView.ImageSourceProperty, "DoctorImageUrl");
		grid.Add(avatar, 0, 0);

		var nameLabel = new Label
		{
			FontSize = 15,
			FontAutoScalingEnabled = false,
			Style = (Style)GetStaticResource("ShellTitle"),
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Start
		};
		nameLabel.SetBinding(Label.TextProperty, "Name");
		// The name spans columns 1 to 3 of row 0, so it shares space with the favorite button
		// placed at column 2.
		Grid.SetColumnSpan(nameLabel, 3);
		grid.Add(nameLabel, 1, 0);

		var favoriteButton = new Button
		{
			BackgroundColor = Colors.Transparent,
			HorizontalOptions = LayoutOptions.End,
			FontSize = 16,
			FontAutoScalingEnabled = false,
			Padding = new Thickness(5),
			VerticalOptions = LayoutOptions.Start,
			FontFamily = "buttons"
		};
		// The button is visible only while the page's view model reports IsLoggedIn. Both the
		// button command and the extra tap gesture send the doctor's Id to CheckCommand.
		favoriteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsLoggedIn", source: SearchSpecalityView));
		favoriteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.CheckCommand", source: SearchSpecalityView));
		favoriteButton.SetBinding(Button.CommandParameterProperty, "Id");
		// The button text comes from IsFavorite through BoolToHeartConverter. The text color is
		// DarkRed in the light theme and the TextColorSecond resource in the dark theme.
		favoriteButton.SetBinding(Button.TextProperty, new Binding("IsFavorite", converter: (IValueConverter)GetStaticResource("BoolToHeartConverter")));
		favoriteButton.SetAppThemeColor(Button.TextColorProperty, Colors.DarkRed, (Color)GetStaticResource("TextColorSecond"));

		var favoriteTap = new TapGestureRecognizer();
		favoriteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CheckCommand", source: SearchSpecalityView));
		favoriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Id");
		favoriteButton.GestureRecognizers.Add(favoriteTap);

		var favoriteBehavior = new ViewTappedButtonBehavior();
		favoriteBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
		favoriteButton.Behaviors.Add(favoriteBehavior);
		grid.Add(favoriteButton, 2, 0);

		var flagImage = new Image
		{
			HeightRequest = 28,
			WidthRequest = 28,
			VerticalOptions = LayoutOptions.Start,
			HorizontalOptions = LayoutOptions.End
		};
		flagImage.SetBinding(Image.SourceProperty, "Flag");
		grid.Add(flagImage, 6, 0);

		var positionLabel = new Label
		{
			FontAutoScalingEnabled = false,
			FontSize = 12,
			Style = (Style)GetStaticResource("LabelInFrame"),
			HorizontalOptions = LayoutOptions.Start,
			HorizontalTextAlignment = TextAlignment.Start
		};
		positionLabel.SetBinding(Label.TextProperty, "Position");
		Grid.SetRowSpan(positionLabel, 1);
		Grid.SetColumnSpan(positionLabel, 1);
		grid.Add(positionLabel, 1, 1);

		var rating = new SimpleRatingControl
		{
			Spacing = 1
		};
		// The control shows five stars, filled according to the item's Rate. The accent is orange
		// in the light theme and the ErrorTextColorDark resource in the dark theme.
		rating.SetValue(SimpleRatingControl.AmountProperty, 5);
		rating.SetBinding(SimpleRatingControl.CurrentValueProperty, "Rate");
		rating.SetAppTheme(SimpleRatingControl.AccentColorProperty, Color.FromArgb("#FF8304"), (Color)GetStaticResource("ErrorTextColorDark"));
		rating.SetValue(SimpleRatingControl.StarSizeProperty, 13d);
		grid.Add(rating, 2, 1);

		var dutiesRow = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			Margin = new Thickness(3),
			VerticalOptions = LayoutOptions.EndAndExpand
		};
		Grid.SetColumnSpan(dutiesRow, 4);

		// Tapping the duties row also selects the doctor, with the same command and parameter as
		// the frame's tap, and adds a scale animation.
		var selectDoctorBehavior = new ViewTappedButtonBehavior();
		selectDoctorBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BindingContext.SelectedDoctorCommand", source: SearchSpecalityView));
		selectDoctorBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, ".");
		selectDoctorBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
		dutiesRow.Behaviors.Add(selectDoctorBehavior);

		dutiesRow.Children.Add(new Label
		{
			FontFamily = "fonticons",
			VerticalTextAlignment = TextAlignment.Center,
			Text = "\uE935",
			Style = (Style)GetStaticResource("ShellTitle")
		});
		dutiesRow.Children.Add(new Label { Text = " " });

		var dutiesLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal
		};
		// The layout creates one child per element of Duties, each built by CreateDutyView. When
		// Duties has no items, the empty view shows Display.NoClinic instead.
		dutiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Duties");
		BindableLayout.SetItemTemplate(dutiesLayout, new DataTemplate(CreateDutyView));
		BindableLayout.SetEmptyView(dutiesLayout, new ContentView
		{
			Content = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Children =
				{
					new Label
					{
						Text = Display.NoClinic,
						VerticalTextAlignment = TextAlignment.End,
						Style = (Style)GetStaticResource("LabelInFrame"),
						FontSize = 14
					}
				}
			}
		});
		dutiesRow.Children.Add(dutiesLayout);

		var forwardLabel = new Label
		{
			VerticalTextAlignment = TextAlignment.Center,
			FontSize = 13,
			HorizontalOptions = LayoutOptions.EndAndExpand,
			Style = (Style)GetStaticResource("LableBorder"),
			BackgroundColor = Colors.Transparent
		};
		// The text comes from the ArrowViewModel resource, not from the doctor item, so every card
		// shows the same value. EndAndExpand pushes the label to the right end of the row.
		forwardLabel.SetBinding(Label.TextProperty, new Binding("ForwardMessageText", source: GetStaticResource("ArrowViewModel")));
		dutiesRow.Children.Add(forwardLabel);

		grid.Add(dutiesRow, 0, 4);

		frame.Content = grid;
		return frame;
	}

	/// <summary>
	/// One duty (a clinic's hours) in a doctor card's duties row.
	/// </summary>
	private object CreateDutyView()
	{
		// The DataTemplate calls this once per duty, so each duty gets its own label whose
		// BindingContext is that duty item.
		var label = new Label { FontSize = 13, FontAutoScalingEnabled = false, VerticalTextAlignment = TextAlignment.Center };
		label.SetBinding(Label.TextProperty, "Duty");
		return label;
	}
}
