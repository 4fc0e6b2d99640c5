using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SyveRio.Behaviors;
using SyveRio.Helpers;

namespace SyveRio.Views;

public partial class VisitPage : BasePage
{
    /// <summary>
    /// Looks up a resource by key, first in the page's own resource dictionary and then in the
    /// application's. A key found in both resolves to the page's value. A key found in neither
    /// returns null, and the reference-type casts at the call sites pass that null on without
    /// throwing.
    /// </summary>
    private object GetTemplateResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    /// <summary>
    /// Applies a light/dark pair to a bindable property through SetAppThemeColor. The light color
    /// is given directly and the dark color is resolved by resource key.
    /// </summary>
    private void SetThemeColor(BindableObject target, BindableProperty property, Color light, string darkKey)
    {
        target.SetAppThemeColor(property, light, (Color)GetTemplateResource(darkKey));
    }

    /// <summary>
    /// Resolves the light color by key as well, then delegates to the overload above.
    /// </summary>
    private void SetThemeColor(BindableObject target, BindableProperty property, string lightKey, string darkKey)
    {
        SetThemeColor(target, property, (Color)GetTemplateResource(lightKey), darkKey);
    }

    /// <summary>
    /// Builds one visit card as a new control tree on every call. Bindings without an explicit
    /// source resolve against the card's BindingContext, the visit item itself. Bindings with an
    /// explicit source reach the page's VisitViewModel or a resource object instead.
    /// </summary>
    private Frame LoadVisitTemplate()
    {
        var frame = new Frame
        {
            Padding = new Thickness(5),
            Style = (Style)GetTemplateResource("FrameHorizontalFill"),
            Margin = new Thickness(5)
        };

        // Tapping anywhere on the card sends SelectedVisitCommand to the page's view model. The
        // "." binding hands it the whole visit item as the command parameter.
        var selectBehavior = new ViewTappedButtonBehavior();
        selectBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("SelectedVisitCommand", source: VisitViewModel));
        selectBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
        frame.Behaviors.Add(selectBehavior);

        // Grid layout: six rows, the first fixed at 28 and the rest sized to content. Four
        // columns: 33, 33, the remaining width, and 30. Every child is placed by explicit row and
        // column numbers set below.
        var grid = new Grid();
        grid.RowDefinitions.Add(new RowDefinition(new GridLength(28)));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(33)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(33)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(30)));

        // Doctor photo
        var avatar = new AvatarView
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = 65,
            WidthRequest = 65,
            CornerRadius = new CornerRadius(40)
        };
        // The avatar spans rows 0–1 and columns 0–1. The two 33-wide columns give 66 units, enough
        // for the 65-unit request.
        avatar.SetBinding(AvatarView.ImageSourceProperty, new Binding("DoctorImageUrl"));
        Grid.SetRow(avatar, 0);
        Grid.SetColumnSpan(avatar, 2);
        Grid.SetRowSpan(avatar, 2);
        Grid.SetColumn(avatar, 0);
        grid.Children.Add(avatar);

        // Doctor name
        var doctorLabel = new Label
        {
            FontAutoScalingEnabled = false,
            FontSize = 15,
            FontAttributes = FontAttributes.Bold,
            Style = (Style)GetTemplateResource("LabelInFrame"),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start
        };
        // The doctor name sits in the wide column of the fixed 28-high first row, beside the
        // avatar.
        doctorLabel.SetBinding(Label.TextProperty, new Binding("DoctorName"));
        // Light color from the "TextColor" resource, dark color from "TextColorDarkSec".
        SetThemeColor(doctorLabel, Label.TextColorProperty, "TextColor", "TextColorDarkSec");
        Grid.SetRow(doctorLabel, 0);
        Grid.SetColumn(doctorLabel, 2);
        grid.Children.Add(doctorLabel);

        // Share icon
        var shareLabel = new Label
        {
            FontAutoScalingEnabled = false,
            Text = "\uE80D",
            HorizontalOptions = LayoutOptions.EndAndExpand,
            FontSize = 20,
            Padding = new Thickness(4),
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.StartAndExpand,
            VerticalTextAlignment = TextAlignment.Start
        };
        Grid.SetRow(shareLabel, 0);
        Grid.SetColumn(shareLabel, 3);
        // Uses a fixed hex color in light theme and a resource color in dark theme. The style is
        // assigned on the next line. Values set directly on the label outrank style setters, so
        // the style cannot override this color.
        SetThemeColor(shareLabel, Label.TextColorProperty, Color.FromArgb("#777777"), "ErrorTextColorDark");
        shareLabel.Style = (Style)GetTemplateResource("LableBorder");
        // The share label has its own tap behavior, bound to ShareCommand on the page's view model
        // with the visit item as parameter. The card's select behavior is a separate instance on
        // the frame.
        var shareBehavior = new ViewTappedButtonBehavior();
        shareBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("ShareCommand", source: VisitViewModel));
        shareBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
        shareLabel.Behaviors.Add(shareBehavior);
        grid.Children.Add(shareLabel);

        // Service
        var serviceLabel = new Label
        {
            FontAutoScalingEnabled = false,
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            Style = (Style)GetTemplateResource("LabelInFrame"),
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start
        };
        // The service text spans rows 1–2 in the wide column, so it lines up with the lower half
        // of the avatar.
        serviceLabel.SetBinding(Label.TextProperty, new Binding("Service"));
        Grid.SetRow(serviceLabel, 1);
        Grid.SetRowSpan(serviceLabel, 2);
        Grid.SetColumn(serviceLabel, 2);
        grid.Children.Add(serviceLabel);

        // Date icon
        var dateIcon = new Label
        {
            FontAutoScalingEnabled = false,
            FontFamily = "fonticons",
            VerticalTextAlignment = TextAlignment.Center,
            Text = "\uE935",
            Style = (Style)GetTemplateResource("ShellTitle")
        };
        // The date icon's color follows the same light/dark resource pair as the doctor name.
        SetThemeColor(dateIcon, Label.TextColorProperty, "TextColor", "TextColorDarkSec");
        Grid.SetRow(dateIcon, 3);
        Grid.SetColumn(dateIcon, 0);
        grid.Children.Add(dateIcon);

        // A single-space label placed in the same row 3, column 0 cell as the date icon.
        var dateSpacer = new Label
        {
            Text = " ",
            FontAutoScalingEnabled = false
        };
        Grid.SetRow(dateSpacer, 3);
        Grid.SetColumn(dateSpacer, 0);
        grid.Children.Add(dateSpacer);

        // Visit date
        var dateLabel = new Label
        {
            Style = (Style)GetTemplateResource("LabelInFrame"),
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.Start,
            FontAttributes = FontAttributes.Bold,
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 13
        };
        // The date label starts in column 1 and spans three columns (1–3), taking the rest of the
        // row after the icon.
        Grid.SetRow(dateLabel, 3);
        Grid.SetColumn(dateLabel, 1);
        Grid.SetColumnSpan(dateLabel, 3);
        // The converter and its parameter are both resolved here. The DateTimeFormat parameter
        // sets ShowDate, ShowDayName and ShowMonthName and clears ShowTime before being handed to
        // the converter with the raw VisitDate value.
        dateLabel.SetBinding(Label.TextProperty, new Binding(
            "VisitDate",
            converter: (IValueConverter)GetTemplateResource("DateTimeFormatConverter"),
            converterParameter: new DateTimeFormat
            {
                ShowDate = true,
                ShowTime = false,
                ShowDayName = true,
                ShowMonthName = true
            }));
        grid.Children.Add(dateLabel);

        // Forward arrow
        var arrowLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            FontSize = 13,
            FontAutoScalingEnabled = false,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        // The arrow text comes from the "ArrowViewModel" resource object, not from the visit item.
        // It is therefore the same text on every card.
        arrowLabel.SetBinding(Label.TextProperty, new Binding("ForwardMessageText", source: GetTemplateResource("ArrowViewModel")));
        Grid.SetRow(arrowLabel, 3);
        Grid.SetColumn(arrowLabel, 4);
        // Uses resource keys for both themes; the light color is taken from the
        // "FrameBackgroundDark" entry.
        SetThemeColor(arrowLabel, Label.TextColorProperty, "FrameBackgroundDark", "TextColorDarkSec");
        arrowLabel.Style = (Style)GetTemplateResource("LableBorder");
        // Assigned after the style, so this local value wins over any background the style sets.
        arrowLabel.BackgroundColor = Colors.Transparent;
        grid.Children.Add(arrowLabel);

        // Patient icon
        var patientIcon = new Label
        {
            FontFamily = "fonticons",
            FontAutoScalingEnabled = false,
            Style = (Style)GetTemplateResource("ShellTitle"),
            Text = "\uE7FF",
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Start
        };
        // Row 4 holds the patient icon in column 0 and the patient name starting in column 1.
        Grid.SetRow(patientIcon, 4);
        Grid.SetColumn(patientIcon, 0);
        SetThemeColor(patientIcon, Label.TextColorProperty, "TextColor", "TextColorDarkSec");
        grid.Children.Add(patientIcon);

        var patientSpacer = new Label
        {
            Text = " ",
            FontAutoScalingEnabled = false
        };
        Grid.SetRow(patientSpacer, 3);
        Grid.SetColumn(patientSpacer, 0);
        grid.Children.Add(patientSpacer);

        // Patient
        var patientLabel = new Label
        {
            FontSize = 13,
            FontAttributes = FontAttributes.Bold,
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            VerticalTextAlignment = TextAlignment.Center,
            Style = (Style)GetTemplateResource("LabelInFrame")
        };
        // The Patient property of the visit item supplies the text.
        patientLabel.SetBinding(Label.TextProperty, new Binding("Patient"));
        Grid.SetRow(patientLabel, 4);
        Grid.SetColumn(patientLabel, 1);
        Grid.SetColumnSpan(patientLabel, 4);
        grid.Children.Add(patientLabel);

        // Branch icon
        var branchIcon = new Label
        {
            FontFamily = "fonticons",
            FontAutoScalingEnabled = false,
            HorizontalOptions = LayoutOptions.Start,
            Text = "\uE0C8",
            VerticalTextAlignment = TextAlignment.Center,
            Style = (Style)GetTemplateResource("LabelContentIcon")
        };
        // Row 5, the last row, mirrors rows 3 and 4: an icon in column 0 and its text from column
        // 1 onward.
        Grid.SetRow(branchIcon, 5);
        Grid.SetColumn(branchIcon, 0);
        SetThemeColor(branchIcon, Label.TextColorProperty, "TextColor", "TextColorDarkSec");
        grid.Children.Add(branchIcon);

        // Branch
        var branchLabel = new Label
        {
            FontAutoScalingEnabled = false,
            FontSize = 13,
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Start,
            Style = (Style)GetTemplateResource("LabelInFrame"),
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Start
        };
        // The Branch property of the visit item supplies the text.
        branchLabel.SetBinding(Label.TextProperty, new Binding("Branch"));
        Grid.SetRow(branchLabel, 5);
        Grid.SetColumn(branchLabel, 1);
        Grid.SetColumnSpan(branchLabel, 4);
        grid.Children.Add(branchLabel);

        // The grid becomes the frame's only content. The frame, carrying the select behavior, is
        // what the caller receives.
        frame.Content = grid;
        return frame;
    }
}
