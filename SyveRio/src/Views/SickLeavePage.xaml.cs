/*
 * Builds, in code, the card shown for each sick leave in the page's list: a frame around a
 * fixed-row grid with the doctor's avatar and name, the service, the from and to dates, the day
 * count, the patient, the branch and a request button. The constructor loads the XAML and then
 * installs the template, whose factory binds each value to the item's own properties. Commands
 * come from elsewhere: sharing from the element named sickleaveViewModel, requesting from the
 * binding context of the element named sickleavepage, and the arrow text from the ArrowViewModel
 * resource. Styles, colours and the date converter are fetched by key through GetResource, which
 * tries the page's resources before the application's.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using SyveRio.Models;
using SyveRio.Behaviors;
using SyveRio.Helpers;
using SyveRio.Resources;
using CommunityToolkit.Maui.Views;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class SickLeavePage : BasePage
{
	public SickLeavePage()
	{
		InitializeComponent();
		// InitializeComponent must run first because it assigns the sickLeavesList field from the
		// XAML; setting the template before it would dereference a null field.
		sickLeavesList.ItemTemplate = CreateSickLeaveTemplate();
	}

    /// <summary>
    /// Returns a template rather than a view, so the list can call the factory lambda again for
    /// every card it creates; no view is shared between cards.
    /// </summary>
    private DataTemplate CreateSickLeaveTemplate()
    {
        // Everything inside runs once per created card, and bindings given only a path resolve
        // against that card's item as binding context.
        return new DataTemplate(() =>
        {
            var frame = new Frame
            {
                Padding = new Thickness(2, 5),
                Style = (Style)GetResource("FrameHorizontalFill"),
                Margin = new Thickness(5)
            };

            // Children are placed by row and column index below, so renumbering these definitions
            // shifts every view that refers to them.
            var grid = new Grid
            {
                Padding = new Thickness(5)
            };
            // The rows have fixed heights that sum to 28 + 8 × 25 = 228 units, so the grid is 238
            // units tall with its 5-unit padding above and below, whatever the bound text holds or
            // which rows are hidden.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(28) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            // The first three columns size to their content, so the widest title label in any row
            // sets the column width for every row of the card; the last column takes the remaining
            // width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var doctorImage = new AvatarView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 65,
                WidthRequest = 65,
                CornerRadius = new CornerRadius(40)
            };
            // ImageSource is bound by path, so the item's DoctorImageUrl value is converted to an
            // image source by the binding.
            doctorImage.SetBinding(AvatarView.ImageSourceProperty, "DoctorImageUrl");
            Grid.SetRow(doctorImage, 0);
            Grid.SetColumn(doctorImage, 0);
            grid.Children.Add(doctorImage);

            var doctorNameLabel = new Label
            {
                FontSize = 16,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                Style = (Style)GetResource("LabelInFrame"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // The name spans from column 2, leaving columns 0 and 1 of the top row to the avatar.
            doctorNameLabel.SetBinding(Label.TextProperty, "DoctorName");
            Grid.SetRow(doctorNameLabel, 0);
            Grid.SetColumnSpan(doctorNameLabel, 3);
            Grid.SetColumn(doctorNameLabel, 2);
            grid.Children.Add(doctorNameLabel);

            // The glyph is given as a character code and shown as the share control; taps reach it
            // through the behavior attached below, not through a button.
            var shareLabel = new Label
            {
                FontAutoScalingEnabled = false,
                Text = "\uE80D",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(shareLabel, 0);
            Grid.SetColumn(shareLabel, 4);
            // The first colour applies under the light theme and the resource colour under the
            // dark theme.
            shareLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromArgb("#777777"), (Color)GetResource("ErrorTextColorDark"));
            shareLabel.Style = (Style)GetResource("LableBorder");
            var shareBehavior = new ViewTappedButtonBehavior();
            // The command source is looked up by name when the card is built, so the sharing
            // command comes from that named element rather than from the item.
            shareBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("ShareCommand", source: FindByName("sickleaveViewModel")));
            // The path "." passes the whole sick leave item as the command parameter, so the
            // command knows which card was tapped.
            shareBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
            shareLabel.Behaviors.Add(shareBehavior);
            grid.Children.Add(shareLabel);

            // Fixed font sizes with auto scaling turned off keep text at its set size under system
            // font scaling, which keeps it within the fixed row heights.
            var serviceLabel = new Label
            {
                FontSize = 15,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                Style = (Style)GetResource("LabelInFrame"),
                HorizontalOptions = LayoutOptions.Start
            };
            serviceLabel.SetBinding(Label.TextProperty, "Service");
            Grid.SetRow(serviceLabel, 1);
            Grid.SetColumnSpan(serviceLabel, 3);
            Grid.SetColumn(serviceLabel, 2);
            grid.Children.Add(serviceLabel);

            var forwardLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                FontAutoScalingEnabled = false
            };
            // This text comes from the ArrowViewModel resource, not from the item, so every card
            // shows the same value.
            forwardLabel.SetBinding(Label.TextProperty, new Binding("ForwardMessageText", source: GetResource("ArrowViewModel")));
            Grid.SetRow(forwardLabel, 3);
            Grid.SetColumn(forwardLabel, 4);
            forwardLabel.SetAppThemeColor(Label.TextColorProperty, (Color)GetResource("FrameBackgroundDark"), (Color)GetResource("TextColorDarkSec"));
            forwardLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            forwardLabel.Style = (Style)GetResource("LableBorder");
            forwardLabel.BackgroundColor = Colors.Transparent;
            grid.Children.Add(forwardLabel);

            // Display.From is a localised resource string; the title, a separate colon label and
            // the date label form one "title: value" line across columns 0, 1 and 2.
            var fromTitleLabel = new Label
            {
                Text = Display.From,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                Style = (Style)GetResource("ShellTitle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(fromTitleLabel, 3);
            Grid.SetColumnSpan(fromTitleLabel, 2);
            Grid.SetColumn(fromTitleLabel, 0);
            grid.Children.Add(fromTitleLabel);

            var fromColonLabel = new Label
            {
                Text = ": ",
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                Style = (Style)GetResource("ShellTitle"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(fromColonLabel, 3);
            Grid.SetColumn(fromColonLabel, 1);
            grid.Children.Add(fromColonLabel);

            var fromDateLabel = new Label
            {
                Style = (Style)GetResource("LabelInFrame"),
                FontAttributes = FontAttributes.Bold,
                FontAutoScalingEnabled = false,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(fromDateLabel, 3);
            Grid.SetColumnSpan(fromDateLabel, 4);
            Grid.SetColumn(fromDateLabel, 2);
            // Both dates go through the same converter resource with the same options, date, day
            // name and month name on and time off, so From and To render alike.
            fromDateLabel.SetBinding(Label.TextProperty, new Binding("FromDate",
                converter: (IValueConverter)GetResource("DateTimeFormatConverter"),
                converterParameter: new DateTimeFormat { ShowDate = true, ShowDayName = true, ShowMonthName = true, ShowTime = false }));
            grid.Children.Add(fromDateLabel);

            var toTitleLabel = new Label
            {
                Text = Display.To,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("ShellTitle")
            };
            Grid.SetRow(toTitleLabel, 4);
            Grid.SetColumnSpan(toTitleLabel, 2);
            Grid.SetColumn(toTitleLabel, 0);
            grid.Children.Add(toTitleLabel);

            var toColonLabel = new Label
            {
                Text = ": ",
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                Style = (Style)GetResource("ShellTitle")
            };
            Grid.SetRow(toColonLabel, 4);
            Grid.SetColumnSpan(toColonLabel, 2);
            Grid.SetColumn(toColonLabel, 1);
            grid.Children.Add(toColonLabel);

            var toDateLabel = new Label
            {
                Style = (Style)GetResource("LabelInFrame"),
                FontSize = 14,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(toDateLabel, 4);
            Grid.SetColumnSpan(toDateLabel, 4);
            Grid.SetColumn(toDateLabel, 2);
            // Uses the same converter and option set as the From date; changing one without the
            // other makes the two lines differ in format.
            toDateLabel.SetBinding(Label.TextProperty, new Binding("ToDate",
                converter: (IValueConverter)GetResource("DateTimeFormatConverter"),
                converterParameter: new DateTimeFormat { ShowDate = true, ShowDayName = true, ShowMonthName = true, ShowTime = false }));
            grid.Children.Add(toDateLabel);

            // Same title, colon, value pattern as the date rows, with the value in column 2 lining
            // up under the dates.
            var daysTitleLabel = new Label
            {
                Text = Display.Nodays,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("ShellTitle")
            };
            Grid.SetRow(daysTitleLabel, 5);
            Grid.SetColumn(daysTitleLabel, 0);
            grid.Children.Add(daysTitleLabel);

            var daysColonLabel = new Label
            {
                Text = ": ",
                FontAutoScalingEnabled = false,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("ShellTitle")
            };
            Grid.SetRow(daysColonLabel, 5);
            Grid.SetColumn(daysColonLabel, 1);
            grid.Children.Add(daysColonLabel);

            var daysLabel = new Label
            {
                FontSize = 14,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("LabelInFrame")
            };
            // Days is bound by path without a converter, so whatever the item holds is shown as
            // its string form.
            daysLabel.SetBinding(Label.TextProperty, "Days");
            Grid.SetRow(daysLabel, 5);
            Grid.SetColumn(daysLabel, 2);
            grid.Children.Add(daysLabel);

            // The patient row uses a horizontal stack spanning four columns so the icon, spacer
            // and name sit side by side without depending on the grid's auto-sized columns.
            var patientLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(patientLayout, 6);
            Grid.SetColumnSpan(patientLayout, 4);
            Grid.SetColumn(patientLayout, 0);

            // fonticons must be a registered font family for this character code to render as an
            // icon.
            var patientIconLabel = new Label
            {
                FontFamily = "fonticons",
                FontAutoScalingEnabled = false
            };
            Grid.SetRow(patientIconLabel, 6);
            Grid.SetColumn(patientIconLabel, 0);
            patientIconLabel.SetAppThemeColor(Label.TextColorProperty, (Color)GetResource("TextColor"), (Color)GetResource("TextColorDarkSec"));
            patientIconLabel.Style = (Style)GetResource("ShellTitle");
            patientIconLabel.Text = "\uE7FF";
            patientIconLabel.VerticalTextAlignment = TextAlignment.Center;
            patientIconLabel.HorizontalOptions = LayoutOptions.Start;
            patientLayout.Children.Add(patientIconLabel);

            // A single space separates the icon from the patient name inside the stack.
            var patientSpaceLabel = new Label
            {
                Text = " ",
                FontAutoScalingEnabled = false
            };
            Grid.SetRow(patientSpaceLabel, 6);
            Grid.SetColumn(patientSpaceLabel, 0);
            patientLayout.Children.Add(patientSpaceLabel);

            // Views inside a StackLayout are arranged by the stack in the order they are added, so
            // the icon, spacer and name appear in that order.
            var patientLabel = new Label
            {
                FontSize = 14,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("LabelInFrame")
            };
            patientLabel.SetBinding(Label.TextProperty, "Patient");
            Grid.SetRow(patientLabel, 6);
            Grid.SetColumn(patientLabel, 1);
            Grid.SetColumnSpan(patientLabel, 4);
            patientLayout.Children.Add(patientLabel);
            grid.Children.Add(patientLayout);

            // Built like the patient row: an icon label and the bound Branch text in a horizontal
            // stack placed in row 7.
            var branchLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(branchLayout, 7);
            Grid.SetColumnSpan(branchLayout, 4);
            Grid.SetColumn(branchLayout, 0);

            var branchIconLabel = new Label
            {
                FontFamily = "fonticons",
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                Text = "\uE0C8"
            };
            branchIconLabel.SetAppThemeColor(Label.TextColorProperty, (Color)GetResource("TextColor"), (Color)GetResource("TextColorDarkSec"));
            branchIconLabel.VerticalTextAlignment = TextAlignment.Center;
            branchIconLabel.Style = (Style)GetResource("LabelContentIcon");
            branchLayout.Children.Add(branchIconLabel);

            var branchLabel = new Label
            {
                FontSize = 14,
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetResource("LabelInFrame"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            branchLabel.SetBinding(Label.TextProperty, "Branch");
            branchLayout.Children.Add(branchLabel);
            grid.Children.Add(branchLayout);

            // The last row holds the request action; the trigger below can hide it, but its row
            // keeps its fixed 25-unit height, so the card does not shrink.
            var requestLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(requestLayout, 8);
            Grid.SetColumnSpan(requestLayout, 4);
            Grid.SetColumn(requestLayout, 0);
            // A submitted sick leave offers no request.
            requestLayout.Triggers.Add(new DataTrigger(typeof(StackLayout)) { Binding = new Binding("Submitted"), Value = (byte)1, Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } } });

            // Tapping anywhere in the row, not only the button, runs the same RequestReportCommand
            // with the same item parameter.
            var requestTap = new TapGestureRecognizer();
            // The path starts at BindingContext because the source is the page element found by
            // name, so the command is read from whatever view model that element has as context.
            requestTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RequestReportCommand", source: FindByName("sickleavepage")));
            requestTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            requestLayout.GestureRecognizers.Add(requestTap);

            // Display.RequestToSubmitSickLeave supplies the localised caption; the 35-unit request
            // height is larger than the 25-unit row it sits in.
            var requestButton = new Button
            {
                Text = Display.RequestToSubmitSickLeave,
                HeightRequest = 35,
                WidthRequest = 180,
                FontSize = 11,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)GetResource("ButtonGreen"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            requestButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // Bound to the same command as the gesture recognizer, so the button and the row
            // trigger one action with the item as parameter.
            requestButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.RequestReportCommand", source: FindByName("sickleavepage")));
            requestLayout.Children.Add(requestButton);
            grid.Children.Add(requestLayout);

            // The frame is the template's root, so its margin and padding set the spacing between
            // cards in the list.
            frame.Content = grid;
            return frame;
        });
    }

    /// <summary>
    /// Looks a key up in the page's own resources first, then in the application's; if neither has
    /// it, or there is no current application, it returns null, and the callers' casts then pass
    /// null on.
    /// </summary>
    private object GetResource(string key)
    {
        // Page resources win, so a key defined on the page overrides an application-wide resource
        // of the same name.
        if (this.Resources.TryGetValue(key, out var value))
            return value;
        // Reuses value as the out target; when TryGetValue fails it writes null, and when
        // Application.Current is null the call is skipped and value keeps the null from the failed
        // page lookup.
        Application.Current?.Resources.TryGetValue(key, out value);
        return value;
    }
}
