using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Plugin.Maui.SegmentedControl;
using SyveRio.Resources;
using SyveRio.ViewModels;
using SyveRio.Views;

namespace SyveRio.Views;


public partial class AppointmentDetailPage : BasePage

{
    /// <summary>
    /// Builds the page in code; binding context must be set before bindings below resolve against
    /// it.
    /// </summary>
    private void InitializeComponent()
    {
        if (StyleId == null)
        {
            StyleId = "AppointmentDetail";
        }

        Shell.SetFlyoutItemIsVisible(this, true);
        Shell.SetNavBarIsVisible(this, true);

        var titleLayout = new StackLayout
        {
            Style = (Style)FindResource("StackLayoutTitle")
        };
        var titleLabel = new Label
        {
            Text = Display.MyAppointments,
            FontAutoScalingEnabled = false,
            Style = (Style)FindResource("ShellTitle")
        };
        titleLayout.Children.Add(titleLabel);
        Shell.SetTitleView(this, titleLayout);

        BindingContext = new AppointmentDetaliViewModel();

        var mainLayout = new StackLayout
        {
            Padding = new Thickness(5, 10)
        };

        var segmentedControl = new SegmentedControl
        {
            HeightRequest = 55,
            BackgroundColor = Colors.Transparent,
            WidthRequest = 380,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            SelectedTextColor = Colors.White
        };
        segmentedControl.SetAppThemeColor(SegmentedControl.TintColorProperty,
            (Color)FindResource("TextColor"), (Color)FindResource("TextColorDark"));
        segmentedControl.SetBinding(SegmentedControl.SelectedSegmentProperty,
            new Binding("SelectedSegmentIndex", BindingMode.TwoWay));
        segmentedControl.SetAppThemeColor(SegmentedControl.TextColorProperty,
            (Color)FindResource("TextColor"), (Color)FindResource("White"));
        segmentedControl.Children.Add(new SegmentedControlOption { Text = Display.MyAppointments });
        segmentedControl.Children.Add(new SegmentedControlOption { Text = Display.MyServices });
        mainLayout.Children.Add(segmentedControl);

        var appointmentsView = new CollectionView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            ItemTemplate = new DataTemplate(LoadAppointmentTemplate)
        };
        appointmentsView.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("ShowEmptyView", converter: (IValueConverter)FindResource("InverseBoolConverter")));
        appointmentsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Appointments"));
        mainLayout.Children.Add(appointmentsView);

        var emptyLayout = new StackLayout
        {
            Padding = new Thickness(15),
            Orientation = StackOrientation.Vertical,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 20
        };
        emptyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowEmptyView"));

        var emptyImage = new Image
        {
            HeightRequest = 150
        };
        emptyImage.SetAppTheme<ImageSource>(Image.SourceProperty, "lightdata.png", "darkdata.png");
        emptyLayout.Children.Add(emptyImage);

        var noDataLabel = new Label
        {
            Style = (Style)FindResource("LabelContent"),
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        noDataLabel.SetBinding(Label.TextProperty, new Binding("NoData"));
        emptyLayout.Children.Add(noDataLabel);

        var bookButton = new Button
        {
            Text = Display.Appointment,
            VerticalOptions = LayoutOptions.EndAndExpand,
            HorizontalOptions = LayoutOptions.Center,
            Style = (Style)FindResource("ButtonGreen"),
            CornerRadius = 5,
            TextColor = Colors.White,
            WidthRequest = 230,
            HeightRequest = 50
        };
        bookButton.SetBinding(Button.CommandProperty,
            new Binding("BindingContext.BookAppointment", source: this));
        bookButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowBookAppointment"));
        emptyLayout.Children.Add(bookButton);

        mainLayout.Children.Add(emptyLayout);

        Content = mainLayout;
    }

    /// <summary>
    /// Throws if the key is missing from application resources.
    /// </summary>
    private static object FindResource(string key) => Application.Current.Resources[key];
}
