/*
 * Builds a doctor listing page in code: a horizontal strip of specialty tiles sits above a
 * vertical list of doctor cards, and both get their items from a MyDoctorViewModel through
 * bindings. Each specialty tile sends taps on its frame and on its image button to the view
 * model's SelectedSpecialtyCommand, passing the tapped specialty. Theme colors and the image
 * converter are looked up by key, first on the page and then on the application.
 */
using SyveRio.Behaviors;
using SyveRio.Controls;
using SyveRio.Helpers;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class MyDoctorPage : BasePage
{
    /// <summary>
    /// Points back at the page so that item templates, whose own binding context is the item, can
    /// still reach the page's view model.
    /// </summary>
    private MyDoctorPage myDoctor;

    /// <summary>
    /// Builds the page in code: the specialties carousel over the doctors list, as on the other
    /// doctor pages.
    /// </summary>
    public MyDoctorPage()
    {
        // Assigned before any template runs, because the template bindings use this field as their
        // source.
        myDoctor = this;
        Title = SyveRio.Resources.Display.MyDoctor;
        BindingContext = new MyDoctorViewModel();

        var specialtiesView = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            HeightRequest = 110,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal) { ItemSpacing = 3 },
            ItemTemplate = CreateSpecialtyTemplate()
        };
        specialtiesView.SetBinding(ItemsView.ItemsSourceProperty, "Specialties");
        specialtiesView.SetBinding(VisualElement.FlowDirectionProperty, "FlowDirections");

        var doctorsView = new CollectionView
        {
            Margin = new Thickness(0, 10, 0, 0),
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 },
            ItemTemplate = new DataTemplate(new DoctorCardTemplate { root = this }.LoadDataTemplate)
        };
        doctorsView.SetBinding(ItemsView.ItemsSourceProperty, "Doctors");

        Content = new StackLayout { Padding = new Thickness(10, 8, 10, 0), Children = { specialtiesView, doctorsView } };
    }

    private DataTemplate CreateSpecialtyTemplate()
    {
        // The factory runs for each realized item, so every tile gets its own frame, gesture,
        // behavior and label.
        return new DataTemplate(() =>
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var frame = new Frame
            {
                Padding = new Thickness(0),
                HeightRequest = 61.26,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Border and background share one theme-dependent color, so the frame looks filled;
            // the first value applies to the light theme and the second to the dark one.
            frame.SetAppTheme(Microsoft.Maui.Controls.Frame.BorderColorProperty, FindTemplateResource("TextColor"), FindTemplateResource("TextColorDarkSec"));
            frame.SetAppTheme(VisualElement.BackgroundColorProperty, FindTemplateResource("TextColor"), FindTemplateResource("TextColorDarkSec"));
            frame.WidthRequest = 65.26;

            var tapGesture = new TapGestureRecognizer();
            // Because the source is the page, the path resolves to the view model's command rather
            // than to a member of the specialty.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedSpecialtyCommand", source: myDoctor));
            // The "." path passes the specialty item itself as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tapGesture);

            var imageButton = new ImageButton();
            imageButton.SetBinding(ImageButton.SourceProperty, new Binding("Image", converter: (IValueConverter)FindTemplateResource("EmbeddedToImageSourceConverter")));
            imageButton.HeightRequest = 60;
            imageButton.WidthRequest = 60;

            // The button repeats the frame's command and parameter through this behavior, which
            // also adds a scale animation when tapped.
            var tappedBehavior = new ViewTappedButtonBehavior();
            tappedBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BindingContext.SelectedSpecialtyCommand", source: myDoctor));
            tappedBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
            tappedBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            imageButton.Behaviors.Add(tappedBehavior);

            frame.Content = imageButton;
            layout.Children.Add(frame);

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameLabel.SetAppTheme(Label.TextColorProperty, FindTemplateResource("DarkBackgroundFrame"), FindTemplateResource("OfWhiteColor"));
            nameLabel.FontSize = 9;
            // Keeps the 9-point name from growing with the system text size, so it stays within
            // the 80-unit label width.
            nameLabel.FontAutoScalingEnabled = false;
            nameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppFontFamily");
            nameLabel.WidthRequest = 80;
            nameLabel.VerticalTextAlignment = TextAlignment.Center;
            nameLabel.HorizontalTextAlignment = TextAlignment.Center;
            layout.Children.Add(nameLabel);

            return layout;
        });
    }

    /// <summary>
    /// Called each time a tile is built; a key found in the page's resources wins over one in the
    /// application's resources.
    /// </summary>
    private object FindTemplateResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current.Resources[key];
    }
}
