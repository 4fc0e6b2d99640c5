/*
 * Builds, in code, the visual tree for one doctor card and for each duty entry inside it. The card
 * binds to two sources. Plain paths such as Name, Id or Duties resolve against the doctor item the
 * template is applied to. Paths that start with BindingContext take the page held in root as their
 * explicit source, so they reach the page's view model. Styles, converters and colours come from
 * FindResource, which checks the page's resources first and then the application's.
 * DoctorCardTemplate creates a DutyTemplate for the nested duties row and passes its own root on
 * to it.
 */
using System.Runtime.CompilerServices;
using SyveRio.ViewModels;

using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace SyveRio.Views;

public partial class MyDoctorPage : BasePage
{
    private sealed partial class DoctorCardTemplate
    {
        /// <summary>
        /// The page that owns the list. It must be assigned before LoadDataTemplate runs, because
        /// FindResource reads root.Resources and the page-level bindings use root as their source.
        /// </summary>
        internal MyDoctorPage root;

        /// <summary>
        /// Builds a new, unshared tree each time it is called and returns the outer Frame as
        /// object, which is the shape a DataTemplate factory delegate expects.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Kept as object so it can be passed straight as a binding source; every
            // BindingContext.* path below is evaluated against the page, not against the doctor
            // item.
            object myDoctor = root;

            // When FindResource finds no key, the as cast yields null and the Frame keeps its
            // default style.
            Frame frame = new Frame
            {
                Style = FindResource("FrameHorizontalFill") as Style,
                Padding = new Thickness(2, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                HeightRequest = 127
            };
            // The whole card selects the doctor when tapped; the same kind of behavior is attached
            // again to the bottom row and to the empty-duties view.
            frame.Behaviors.Add(CreateSelectDoctorBehavior(myDoctor));

            // Star columns split the width left after the Auto avatar column in the ratio 6:1:1;
            // for example, 320 units left gives 240, 40 and 40. Rows are 30 fixed, Auto, Star,
            // then 30 fixed.
            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(30)),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(new GridLength(30))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(6, GridUnitType.Star)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            AvatarView avatar = new AvatarView
            {
                Margin = new Thickness(5, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 65,
                WidthRequest = 65,
                CornerRadius = new CornerRadius(40)
            };
            // The image comes from each doctor item's DoctorImageUrl.
            avatar.SetBinding(AvatarView.ImageSourceProperty, "DoctorImageUrl");
            Grid.SetRow(avatar, 0);
            Grid.SetColumn(avatar, 0);
            grid.Children.Add(avatar);

            Label nameLabel = new Label
            {
                FontAutoScalingEnabled = false,
                FontSize = 15,
                Style = FindResource("ShellTitle") as Style,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetRow(nameLabel, 0);
            // The name spans columns 1 to 3, so it shares the first row with the favourite button
            // and flag placed in those columns.
            Grid.SetColumnSpan(nameLabel, 3);
            Grid.SetColumn(nameLabel, 1);
            grid.Children.Add(nameLabel);

            Button favoriteButton = new Button
            {
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.End,
                FontAutoScalingEnabled = false,
                FontSize = 16,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.Start,
                FontFamily = "buttons"
            };
            // Visibility and the command come from the page's view model, so the button only
            // appears when that model reports a logged-in user.
            favoriteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsLoggedIn", source: myDoctor));
            favoriteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.CheckCommand", source: myDoctor));
            // The command receives the doctor's Id, so the view model knows which doctor to
            // toggle.
            favoriteButton.SetBinding(Button.CommandParameterProperty, "Id");
            // The glyph text comes from IsFavorite through the BoolToHeartConverter resource,
            // drawn with the buttons icon font.
            favoriteButton.SetBinding(Button.TextProperty, new Binding("IsFavorite", converter: FindResource("BoolToHeartConverter") as IValueConverter));
            // The text is dark red in the light theme; in the dark theme it uses the
            // TextColorSecond resource.
            favoriteButton.SetAppThemeColor(Button.TextColorProperty, Colors.DarkRed, FindResource("TextColorSecond") as Color);
            Grid.SetRow(favoriteButton, 0);
            Grid.SetColumn(favoriteButton, 2);

            // A tap recognizer is bound to the same command and Id parameter as the button itself.
            TapGestureRecognizer favoriteTap = new TapGestureRecognizer();
            favoriteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CheckCommand", source: myDoctor));
            favoriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Id");
            favoriteButton.GestureRecognizers.Add(favoriteTap);

            SyveRio.Behaviors.ViewTappedButtonBehavior favoriteBehavior = new SyveRio.Behaviors.ViewTappedButtonBehavior();
            // The scale animation plays when the button is tapped.
            favoriteBehavior.SetValue(SyveRio.Behaviors.ViewTappedButtonBehavior.AnimationTypeProperty, SyveRio.Behaviors.AnimationType.Scale);
            favoriteButton.Behaviors.Add(favoriteBehavior);
            grid.Children.Add(favoriteButton);

            Image flagImage = new Image
            {
                HeightRequest = 28,
                WidthRequest = 28,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End
            };
            flagImage.SetBinding(Image.SourceProperty, "Flag");
            Grid.SetRow(flagImage, 0);
            Grid.SetColumn(flagImage, 6);
            grid.Children.Add(flagImage);

            Label positionLabel = new Label
            {
                FontAutoScalingEnabled = false,
                FontSize = 12,
                Style = FindResource("LabelInFrame") as Style,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            positionLabel.SetBinding(Label.TextProperty, "Position");
            Grid.SetRow(positionLabel, 1);
            Grid.SetColumnSpan(positionLabel, 1);
            Grid.SetColumn(positionLabel, 1);
            grid.Children.Add(positionLabel);

            SyveRio.Controls.SimpleRatingControl rating = new SyveRio.Controls.SimpleRatingControl();
            // The control shows five stars, and the item's Rate sets how many are filled.
            rating.SetValue(SyveRio.Controls.SimpleRatingControl.AmountProperty, 5);
            rating.SetValue(StackBase.SpacingProperty, 0d);
            rating.SetBinding(SyveRio.Controls.SimpleRatingControl.CurrentValueProperty, "Rate");
            // The accent colour is a fixed ARGB value in the light theme; in the dark theme it
            // uses the ErrorTextColorDark resource.
            rating.SetAppThemeColor(SyveRio.Controls.SimpleRatingControl.AccentColorProperty, Color.FromArgb("#FF8304"), FindResource("ErrorTextColorDark") as Color);
            rating.SetValue(SyveRio.Controls.SimpleRatingControl.StarSizeProperty, 13d);
            Grid.SetRow(rating, 1);
            Grid.SetColumn(rating, 2);
            grid.Children.Add(rating);

            // This holds the bottom strip: an icon, a spacer, the duties list or its empty view,
            // then the forward label.
            StackLayout bottomLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 5, 0, 0),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumnSpan(bottomLayout, 4);
            Grid.SetRow(bottomLayout, 4);
            Grid.SetColumn(bottomLayout, 0);
            bottomLayout.Behaviors.Add(CreateSelectDoctorBehavior(myDoctor));

            Label dutyIcon = new Label
            {
                FontFamily = "fonticons",
                FontAutoScalingEnabled = false,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "\uE935",
                Style = FindResource("ShellTitle") as Style
            };
            bottomLayout.Children.Add(dutyIcon);

            // A single-space label acts as a gap between the icon and the duties.
            bottomLayout.Children.Add(new Label
            {
                Text = " ",
                FontAutoScalingEnabled = false
            });

            StackLayout duties = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // Each element of the item's Duties collection becomes one child, built by
            // DutyTemplate.
            duties.SetBinding(BindableLayout.ItemsSourceProperty, "Duties");

            DutyTemplate dutyTemplate = new DutyTemplate();
            // The nested template shares this card's root page.
            dutyTemplate.root = root;
            BindableLayout.SetItemTemplate(duties, new DataTemplate(dutyTemplate.LoadDataTemplate));

            StackLayout emptyLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // This gets its own select behavior, so tapping the no-clinic message still opens the
            // doctor.
            emptyLayout.Behaviors.Add(CreateSelectDoctorBehavior(myDoctor));
            emptyLayout.Children.Add(new Label
            {
                Text = SyveRio.Resources.Display.NoClinic,
                VerticalTextAlignment = TextAlignment.End,
                FontAutoScalingEnabled = false,
                Style = FindResource("LabelInFrame") as Style,
                FontSize = 13
            });
            // BindableLayout shows this view when Duties is null or empty, in place of the duty
            // labels.
            BindableLayout.SetEmptyView(duties, new ContentView { Content = emptyLayout });
            bottomLayout.Children.Add(duties);

            Label forwardLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 13,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = FindResource("LableBorder") as Style,
                BackgroundColor = Colors.Transparent
            };
            // The text comes from the shared ArrowViewModel resource, not from the doctor item, so
            // every card shows the same value.
            forwardLabel.SetBinding(Label.TextProperty, new Binding("ForwardMessageText", source: FindResource("ArrowViewModel")));
            bottomLayout.Children.Add(forwardLabel);

            grid.Children.Add(bottomLayout);
            frame.Content = grid;
            return frame;
        }

        /// <summary>
        /// Builds a fresh behavior on each call, one per element it is attached to. Its command
        /// comes from the page's view model, and its parameter is bound to "." so the tapped
        /// element's own binding context, the doctor item, is passed.
        /// </summary>
        private static SyveRio.Behaviors.ViewTappedButtonBehavior CreateSelectDoctorBehavior(object myDoctor)
        {
            SyveRio.Behaviors.ViewTappedButtonBehavior behavior = new SyveRio.Behaviors.ViewTappedButtonBehavior();
            behavior.SetBinding(SyveRio.Behaviors.ViewTappedButtonBehavior.CommandProperty, new Binding("BindingContext.SelectedDoctorCommand", source: myDoctor));
            behavior.SetBinding(SyveRio.Behaviors.ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
            behavior.SetValue(SyveRio.Behaviors.ViewTappedButtonBehavior.AnimationTypeProperty, SyveRio.Behaviors.AnimationType.Scale);
            return behavior;
        }

        /// <summary>
        /// Looks up the page's resources first, then the current application's. It returns null
        /// when neither has the key, or when Application.Current is null.
        /// </summary>
        private object FindResource(string key)
        {
            if (root.Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }

    /// <summary>
    /// One duty (a clinic's hours) in a doctor card's duties row.
    /// </summary>
    private sealed class DutyTemplate
    {
        internal MyDoctorPage root;

        /// <summary>
        /// Builds one label per duty item, showing that item's Duty text at a fixed size of 13 with
        /// font auto-scaling turned off.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var label = new Label { FontSize = 13, FontAutoScalingEnabled = false, VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, "Duty");
            return label;
        }
    }
}
