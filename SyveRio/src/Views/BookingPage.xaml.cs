/*
 * Builds, in code, the item views for the booking page's carousels: specialty tiles and doctor
 * cards. Each view reads its own fields from the item it shows. Its commands come from the page's
 * BindingContext, so each tap goes to the page-level view model.
 */
namespace SyveRio.Views;

public partial class BookingPage : BasePage
{
    private BookingPage BookingView;

    public BookingPage()
    {
        InitializeComponent();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    /// <summary>
    /// A specialty tile of the carousel: its image over its name; a tap selects the specialty.
    /// </summary>
    private object CreateSpecialtyItem()
    {
        var tap = new TapGestureRecognizer();
        // The source is the page itself, so this path reaches the page view model's command even
        // though the tile's own BindingContext is the specialty item.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedSpecialtyCommand", source: this));
        // "." binds the whole item, so the command receives the tapped specialty object.
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        var image = new Image { HeightRequest = 60, WidthRequest = 60 };
        // The `as` cast gives null if the resource is not an IValueConverter, and the Image value
        // is then bound without conversion.
        image.SetBinding(Image.SourceProperty, new Binding("Image", converter: GetResource("EmbeddedToImageSourceConverter") as IValueConverter));
        var name = new Label { FontSize = 10, WidthRequest = 90, FontAutoScalingEnabled = false, HorizontalTextAlignment = TextAlignment.Center };
        name.SetBinding(Label.TextProperty, "Name");
        var layout = new StackLayout { Children = { image, name } };
        layout.GestureRecognizers.Add(tap);
        return layout;
    }

    /// <summary>
    /// A doctor's card: name, favourite heart (signed in only) and position; a tap picks the doctor.
    /// </summary>
    private object CreateDoctorItem()
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedDoctorCommand", source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        var name = new Label { FontSize = 15, FontAutoScalingEnabled = false, Style = GetStyle("ShellTitle") };
        name.SetBinding(Label.TextProperty, "Name");
        var favorite = new Button { FontFamily = "buttons", FontSize = 16, BackgroundColor = Colors.Transparent, HorizontalOptions = LayoutOptions.End };
        // The heart is shown only while the page view model's IsLoggedIn is true.
        favorite.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsLoggedIn", source: this));
        favorite.SetBinding(Button.CommandProperty, new Binding("BindingContext.CheckCommand", source: this));
        // Unlike the card's tap, which passes the whole doctor, this passes only the doctor's Id.
        favorite.SetBinding(Button.CommandParameterProperty, "Id");
        // IsFavorite is turned into the heart text, which is drawn with the "buttons" font family
        // set above.
        favorite.SetBinding(Button.TextProperty, new Binding("IsFavorite", converter: GetResource("BoolToHeartConverter") as IValueConverter));
        var position = new Label { FontSize = 12, FontAutoScalingEnabled = false, Style = GetStyle("LabelInFrame") };
        position.SetBinding(Label.TextProperty, "Position");
        var frame = new Frame { Style = GetStyle("FrameHorizontalFill"), Padding = new Thickness(5), Content = new StackLayout { Children = { name, favorite, position } } };
        frame.GestureRecognizers.Add(tap);
        return frame;
    }
}
