/*
 * Builds the visit detail page in code and binds it to a new VisitDetailViewModel. A header frame
 * shows the visit's doctor, service, date, branch and patient. An AI frame, shown when ShowAI is
 * true, holds two tappable frames that send "1" or "2" to ConvertURLtoTextCommand. Two web views
 * share space: the vision view shows when IsShowVision is true, while the report view and share
 * button show when it is false. Styles, colors and converters come from application resources.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SyveRio.Behaviors;
using SyveRio.Controls;
using SyveRio.Helpers;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class VisitDetailPage : BasePage
    {
        /// <summary>
        /// The view model is set before the views are built, and Content is assigned last, once the
        /// whole tree exists.
        /// </summary>
        private void InitializeComponent()
        {
            Shell.SetFlyoutItemIsVisible(this, true);
            Shell.SetNavBarIsVisible(this, true);

            var titleLabel = new Label
            {
                FontAutoScalingEnabled = false,
                Style = (Style)FindResource("ShellTitle")
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title", BindingMode.TwoWay));
            var titleLayout = new StackLayout
            {
                Style = (Style)FindResource("StackLayoutTitle")
            };
            titleLayout.Children.Add(titleLabel);
            Shell.SetTitleView(this, titleLayout);

            BindingContext = new VisitDetailViewModel();

            var root = new StackLayout
            {
                Padding = new Thickness(5, 0)
            };

            // Visit header
            var avatar = new AvatarView
            {
                HeightRequest = 70,
                WidthRequest = 70,
                CornerRadius = new CornerRadius(50),
                TextColor = Color.FromArgb("#085E59"),
                FontSize = 20,
                BackgroundColor = Colors.White
            };
            avatar.SetBinding(AvatarView.ImageSourceProperty, new Binding("Visit.DoctorImageUrl", BindingMode.TwoWay));

            var doctorNameLabel = new Label
            {
                FontSize = 15,
                FontAutoScalingEnabled = false,
                Style = (Style)FindResource("LabelInFrame"),
                HorizontalOptions = LayoutOptions.Start
            };
            doctorNameLabel.SetBinding(Label.TextProperty, new Binding("Visit.DoctorName"));

            var serviceLabel = new Label
            {
                FontSize = 13,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Style = (Style)FindResource("LabelInFrame")
            };
            serviceLabel.SetBinding(Label.TextProperty, new Binding("Visit.Service"));

            var doctorLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(4, 0, 2, 0)
            };
            doctorLayout.Children.Add(doctorNameLabel);
            doctorLayout.Children.Add(serviceLabel);

            var shareButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.Start,
                FontAutoScalingEnabled = false,
                FontFamily = "fonticons",
                Text = "\uE80D"
            };
            shareButton.SetAppThemeColor(Button.TextColorProperty, (Color)FindResource("TextColor"), (Color)FindResource("DarkEntryBorderColor"));
            shareButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowVision", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            shareButton.SetBinding(Button.CommandProperty, new Binding("ShareCommand"));

            var doctorRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            doctorRow.Children.Add(avatar);
            doctorRow.Children.Add(doctorLayout);
            doctorRow.Children.Add(shareButton);

            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAutoScalingEnabled = false,
                Style = (Style)FindResource("LabelInFrame"),
                VerticalTextAlignment = TextAlignment.Center
            };
            var dateFormat = new DateTimeFormat
            {
                ShowDate = true,
                ShowDayName = true,
                ShowMonthName = true,
                ShowTime = false
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("Visit.VisitDate", converter: (IValueConverter)FindResource("DateTimeFormatConverter"), converterParameter: dateFormat));

            var dateRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 3)
            };
            dateRow.Children.Add(CreateIconLabel("\uE902"));
            dateRow.Children.Add(CreateSpacerLabel());
            dateRow.Children.Add(dateLabel);

            var branchLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontAutoScalingEnabled = false,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("LabelInFrame")
            };
            branchLabel.SetBinding(Label.TextProperty, new Binding("Visit.Branch"));

            var branchRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 3)
            };
            branchRow.Children.Add(CreateIconLabel("\uE90B"));
            branchRow.Children.Add(CreateSpacerLabel());
            branchRow.Children.Add(branchLabel);

            var patientLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontAutoScalingEnabled = false,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource("LabelInFrame")
            };
            patientLabel.SetBinding(Label.TextProperty, new Binding("Visit.Patient"));

            var patientRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 3)
            };
            patientRow.Children.Add(CreateIconLabel("\uE912"));
            patientRow.Children.Add(CreateSpacerLabel());
            patientRow.Children.Add(patientLabel);

            var headerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            headerLayout.Children.Add(doctorRow);
            headerLayout.Children.Add(dateRow);
            headerLayout.Children.Add(branchRow);
            headerLayout.Children.Add(patientRow);

            var headerFrame = new Frame
            {
                Style = (Style)FindResource("FrameHorizontalFill"),
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(2, 2),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 170,
                Content = headerLayout
            };
            root.Children.Add(headerFrame);

            // AI section
            var explainLabel = new Label
            {
                Text = Display.ExplainAI,
                FontAutoScalingEnabled = false,
                Style = (Style)FindResource("LabelContent"),
                TextColor = (Color)FindResource("TextColorDarkSec"),
                FontSize = 11
            };

            var readLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)
            };
            readLayout.Children.Add(new Image
            {
                Source = ImageSource.FromFile("logowithoutbackground"),
                HeightRequest = 28,
                WidthRequest = 28
            });
            readLayout.Children.Add(new Label
            {
                Text = "قراءة بواسطة الذكاء الإصطناعي",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0),
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.White
            });

            var readFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4),
                Content = readLayout
            };
            readFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("TextColor"), (Color)FindResource("TextColorSecond"));
            readFrame.Behaviors.Add(CreateTappedBehavior("2"));

            var explainLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            explainLayout.Children.Add(new Label
            {
                Text = "Explain Using AI",
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(6, 0),
                FontAutoScalingEnabled = false,
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.White
            });
            explainLayout.Children.Add(new Image
            {
                Source = ImageSource.FromFile("logowithoutbackground"),
                HeightRequest = 28,
                WidthRequest = 28
            });

            var explainFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4),
                Content = explainLayout
            };
            explainFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("TextColor"), (Color)FindResource("TextColorSecond"));
            explainFrame.Behaviors.Add(CreateTappedBehavior("1"));

            var aiButtonsRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            aiButtonsRow.Children.Add(readFrame);
            aiButtonsRow.Children.Add(explainFrame);

            var aiLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            aiLayout.Children.Add(explainLabel);
            aiLayout.Children.Add(aiButtonsRow);

            var aiFrame = new Frame
            {
                Style = (Style)FindResource("FrameHorizontalFill"),
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10),
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = aiLayout
            };
            aiFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAI"));
            root.Children.Add(aiFrame);

            // AI reading of the report
            var visionWebView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 10, 0, 0)
            };
            visionWebView.SetBinding(WebView.SourceProperty, new Binding("NavigationUrlVision"));
            visionWebView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowVision"));
            visionWebView.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromArgb("#fcfefe"), (Color)FindResource("DarkBackgroundFrame"));
            AddNavigationBehaviors(visionWebView);
            root.Children.Add(visionWebView);

            // Report
            var reportWebView = new WebView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            reportWebView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowVision", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            reportWebView.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromArgb("#fcfefe"), (Color)FindResource("DarkBackgroundFrame"));
            reportWebView.SetBinding(WebView.SourceProperty, new Binding("NavigationUrl", BindingMode.TwoWay));
            AddNavigationBehaviors(reportWebView);
            root.Children.Add(reportWebView);

            Content = root;
        }

        /// <summary>
        /// Builds the icon shown at the start of the date, branch and patient rows, with one color
        /// for the light theme and another for the dark theme.
        /// </summary>
        private static Label CreateIconLabel(string glyph)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontFamily = "buttons",
                FontAutoScalingEnabled = false,
                Style = (Style)FindResource("ShellTitle"),
                Text = glyph,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetAppThemeColor(Label.TextColorProperty, (Color)FindResource("TextColor"), (Color)FindResource("TextColorDarkSec"));
            return label;
        }

        /// <summary>
        /// Holds a fixed two-space text that separates each row's icon from its text.
        /// </summary>
        private static Label CreateSpacerLabel()
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "  ",
                FontAutoScalingEnabled = false,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// The explain frame passes "1" and the read frame passes "2", so the command can tell
        /// which frame was tapped.
        /// </summary>
        private static ViewTappedButtonBehavior CreateTappedBehavior(string parameter)
        {
            var behavior = new ViewTappedButtonBehavior();
            behavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("ConvertURLtoTextCommand"));
            behavior.SetValue(ViewTappedButtonBehavior.CommandParameterProperty, parameter);
            behavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            return behavior;
        }

        /// <summary>
        /// Forwards the web view's Navigating event to OnNavigationStartedCommand and its Navigated
        /// event to OnNavigationCompletedCommand.
        /// </summary>
        private static void AddNavigationBehaviors(WebView webView)
        {
            var navigatingBehavior = new EventToCommandBehavior();
            navigatingBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Navigating");
            navigatingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("OnNavigationStartedCommand"));
            webView.Behaviors.Add(navigatingBehavior);

            var navigatedBehavior = new EventToCommandBehavior();
            navigatedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Navigated");
            navigatedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("OnNavigationCompletedCommand"));
            webView.Behaviors.Add(navigatedBehavior);
        }

        /// <summary>
        /// Returns null when there is no current Application or the key is missing, so the casts at
        /// call sites give null instead of throwing.
        /// </summary>
        private static object FindResource(string key)
        {
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
        }
    }
}
