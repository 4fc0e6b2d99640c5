/*
 * Builds, in code, the card that shows one visit: a frame holding a six-row, four-column grid with
 * the doctor's avatar, name and service, the visit date, the patient, the branch and a
 * new-appointment button. Text and images bind by path to the card's own binding context, while
 * commands are taken from elements found by name ("MyVisitViewModel", "visitPage") or from the
 * "ArrowViewModel" resource. Each call makes a fresh set of views, bindings and behaviors, so no
 * card shares controls with another. Styles, colors and converters come from FindResource, which
 * looks in page resources before application resources.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SyveRio.Behaviors;
using SyveRio.Helpers;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class MyVisitsPage : BasePage
{
    /// <summary>
    /// Returns the frame as an object. Grid children are placed with Grid.Add(view, column, row),
    /// so the first number is the column and the second is the row.
    /// </summary>
    private object LoadVisitTemplate()
    {
        var frame = new Frame
        {
            Padding = new Thickness(5),
            Style = FindStyle("FrameHorizontalFill"),
            Margin = new Thickness(5)
        };
        // Tapping anywhere on the card runs SelectedVisitCommand from the named element, with "."
        // so the parameter is the bound item itself, not a property of it.
        var selectBehavior = CreateTappedBehavior("SelectedVisitCommand", FindByName("MyVisitViewModel"), ".");
        selectBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
        frame.Behaviors.Add(selectBehavior);

        // Columns are 33, 33, star and 25 units wide, so the two fixed left columns give 66 units,
        // enough for the 65-unit avatar that spans them; the star column takes whatever width is
        // left for the text.
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(33)),
                new ColumnDefinition(new GridLength(33)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(25))
            }
        };

        var avatar = new AvatarView
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 65,
            WidthRequest = 65,
            CornerRadius = new CornerRadius(40)
        };
        avatar.SetBinding(AvatarView.ImageSourceProperty, new Binding("DoctorImageUrl"));
        // The avatar sits at column 0, row 0 and spans two columns and two rows, so it sits beside
        // both the doctor name and the service line.
        grid.Add(avatar, 0, 0);
        Grid.SetColumnSpan(avatar, 2);
        Grid.SetRowSpan(avatar, 2);

        var doctorLabel = new Label
        {
            FontSize = 15,
            FontAutoScalingEnabled = false,
            Style = FindStyle("LabelInFrame"),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start
        };
        doctorLabel.SetBinding(Label.TextProperty, new Binding("DoctorName"));
        grid.Add(doctorLabel, 2, 0);

        var shareLabel = new Label
        {
            Text = "\uE80D",
            HorizontalOptions = LayoutOptions.EndAndExpand,
            BackgroundColor = Colors.Transparent,
            FontAutoScalingEnabled = false,
            VerticalOptions = LayoutOptions.StartAndExpand,
            VerticalTextAlignment = TextAlignment.Start,
            Style = FindStyle("LableBorder")
        };
        // Light theme uses a fixed grey; dark theme uses the ErrorTextColorDark resource, which is
        // null if the key is missing or holds something other than a Color.
        shareLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromArgb("#777777"), FindResource("ErrorTextColorDark") as Color);
        // This tap behavior has no scale animation, unlike the card and forward taps; it runs
        // ShareCommand with the bound item as parameter.
        shareLabel.Behaviors.Add(CreateTappedBehavior("ShareCommand", FindByName("MyVisitViewModel"), "."));
        grid.Add(shareLabel, 3, 0);

        var serviceLabel = new Label
        {
            FontSize = 11,
            FontAutoScalingEnabled = false,
            Style = FindStyle("LabelInFrame"),
            HorizontalOptions = LayoutOptions.Start
        };
        serviceLabel.SetBinding(Label.TextProperty, new Binding("Service"));
        grid.Add(serviceLabel, 2, 1);

        var dateIcon = new Label
        {
            FontAutoScalingEnabled = false,
            FontFamily = "fonticons",
            VerticalTextAlignment = TextAlignment.Center,
            Text = "\uE935",
            Style = FindStyle("ShellTitle")
        };
        dateIcon.SetAppThemeColor(Label.TextColorProperty, FindResource("TextColor") as Color, FindResource("TextColorDarkSec") as Color);
        // The icon and the single-space label below are both placed in column 0, row 3, so they
        // overlap in the same cell.
        grid.Add(dateIcon, 0, 3);

        var dateSpacer = new Label
        {
            Text = " ",
            FontAutoScalingEnabled = false
        };
        grid.Add(dateSpacer, 0, 3);

        var dateLabel = new Label
        {
            Style = FindStyle("LabelInFrame"),
            HorizontalOptions = LayoutOptions.Start,
            FontAutoScalingEnabled = false,
            VerticalTextAlignment = TextAlignment.Center,
            FontAttributes = FontAttributes.None,
            FontSize = 12
        };
        // The converter gets a DateTimeFormat parameter asking for the date with day and month
        // names and no time; if the converter resource is missing, the binding has no converter.
        dateLabel.SetBinding(Label.TextProperty, new Binding(
            "VisitDate",
            converter: FindResource("DateTimeFormatConverter") as IValueConverter,
            converterParameter: new DateTimeFormat
            {
                ShowDate = true,
                ShowTime = false,
                ShowDayName = true,
                ShowMonthName = true
            }));
        grid.Add(dateLabel, 1, 3);
        // Starting at column 1 and spanning three columns, the date covers columns 1 to 3, so it
        // shares column 3 with the forward label in the same row.
        Grid.SetColumnSpan(dateLabel, 3);

        var forwardLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 13,
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            Style = FindStyle("LableBorder"),
            BackgroundColor = Colors.Transparent
        };
        // This text comes from the ArrowViewModel resource, not from the visit item, so every card
        // shows the same forward text.
        forwardLabel.SetBinding(Label.TextProperty, new Binding("ForwardMessageText", source: FindResource("ArrowViewModel")));
        // Uses the same command and parameter as the card's own tap, so tapping the forward text
        // selects the visit just as tapping the card does.
        var forwardBehavior = CreateTappedBehavior("SelectedVisitCommand", FindByName("MyVisitViewModel"), ".");
        forwardBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
        forwardLabel.Behaviors.Add(forwardBehavior);
        grid.Add(forwardLabel, 3, 3);

        var patientIcon = new Label
        {
            FontFamily = "fonticons",
            FontAutoScalingEnabled = false,
            Style = FindStyle("ShellTitle"),
            Text = "\uE7FF",
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Start
        };
        patientIcon.SetAppThemeColor(Label.TextColorProperty, FindResource("TextColor") as Color, FindResource("TextColorDarkSec") as Color);
        grid.Add(patientIcon, 0, 4);

        var patientSpacer = new Label
        {
            Text = " ",
            FontAutoScalingEnabled = false
        };
        grid.Add(patientSpacer, 0, 3);

        var patientLabel = new Label
        {
            FontSize = 12,
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontAttributes = FontAttributes.None,
            VerticalTextAlignment = TextAlignment.Center,
            Style = FindStyle("LabelInFrame")
        };
        patientLabel.SetBinding(Label.TextProperty, new Binding("Patient"));
        grid.Add(patientLabel, 1, 4);
        Grid.SetColumnSpan(patientLabel, 4);

        var branchIcon = new Label
        {
            FontFamily = "fonticons",
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.Start,
            Text = "\uE0C8",
            VerticalTextAlignment = TextAlignment.Center,
            Style = FindStyle("LabelContentIcon")
        };
        branchIcon.SetAppThemeColor(Label.TextColorProperty, FindResource("TextColor") as Color, FindResource("TextColorDarkSec") as Color);
        grid.Add(branchIcon, 0, 5);

        var branchLabel = new Label
        {
            FontAutoScalingEnabled = false,
            FontSize = 11,
            HorizontalTextAlignment = TextAlignment.Start,
            Style = FindStyle("LabelInFrame"),
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Start
        };
        branchLabel.SetBinding(Label.TextProperty, new Binding("Branch"));
        // Here the command path reaches through the visitPage element's BindingContext to
        // SearchLocation, and the parameter is the item's Branch value, not the whole item.
        branchLabel.Behaviors.Add(CreateTappedBehavior("BindingContext.SearchLocation", FindByName("visitPage"), "Branch"));
        grid.Add(branchLabel, 1, 5);
        Grid.SetColumnSpan(branchLabel, 3);

        var appointmentButton = new Button
        {
            Text = Display.NewAppointment,
            HeightRequest = 30,
            FontAutoScalingEnabled = false,
            CornerRadius = 6,
            FontSize = 10,
            TextColor = Colors.White,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        // In light theme the background is a fixed green; in dark theme it is the TextColorDarkSec
        // resource.
        appointmentButton.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromArgb("#006C39"), FindResource("TextColorDarkSec") as Color);
        // The command comes from the page's binding context via the named element, while
        // CommandParameter has no source, so it resolves against the card's item and passes its
        // DoctorId.
        appointmentButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.BookAppointmentCommand", source: FindByName("visitPage")));
        appointmentButton.SetBinding(Button.CommandParameterProperty, new Binding("DoctorId"));
        // The button shares row 5 with the branch label; it starts in column 2 and is pushed to
        // the end of its span by EndAndExpand.
        grid.Add(appointmentButton, 2, 5);
        Grid.SetColumnSpan(appointmentButton, 2);

        frame.Content = grid;
        return frame;
    }

    /// <summary>
    /// The command binding resolves against commandSource, but the parameter binding has no source,
    /// so it resolves against whatever binding context the behavior receives. With "." as
    /// parameterPath, that context object itself is passed.
    /// </summary>
    private static ViewTappedButtonBehavior CreateTappedBehavior(string commandPath, object commandSource, string parameterPath)
    {
        var behavior = new ViewTappedButtonBehavior();
        behavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding(commandPath, source: commandSource));
        behavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding(parameterPath));
        return behavior;
    }

    /// <summary>
    /// Returns null when the key is missing or its value is not a Style, so the control keeps its
    /// default look.
    /// </summary>
    private Style FindStyle(string key) => FindResource(key) as Style;

    /// <summary>
    /// A key found in the page's own resources shadows the same key in application resources.
    /// Application.Current is checked for null before use, and a key missing from both dictionaries
    /// gives null instead of an exception.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
