/*
 * Builds an appointments page entirely in code. It has a title view and a two-way segmented switch
 * between appointments and services. A collection of appointment cards swaps places with an
 * empty-state panel, driven by the view model's ShowEmptyView flag. Each card comes from
 * LoadAppointmentTemplate, whose labels bind to the card's own appointment. Its taps and its
 * buttons, made through CreateAppointmentButton, bind to the page itself to reach commands on
 * AppointmentDetaliViewModel. Styles, colors and converters are all looked up by key in
 * application resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Plugin.Maui.SegmentedControl;
using SyveRio.Resources;
using SyveRio.ViewModels;
using SyveRio.Views;

namespace SyveRio.Views;


public partial class AppointmentDetailPage : BasePage

{
    public AppointmentDetailPage()
    {
        // Runs the private builder below, so the page's layout and BindingContext exist as soon as
        // construction ends.
        InitializeComponent();
    }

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
    /// One appointment card: doctor, specialty, patient, date and time, branch (a tap opens its
    /// map), and the buttons that the appointment allows. The commands are the page view model's,
    /// with the card's appointment as parameter.
    /// </summary>
    private View LoadAppointmentTemplate()
    {
        // The CollectionView calls this factory for each card it creates, and sets that card's
        // BindingContext to one appointment item.
        var frame = new Frame
        {
            Style = (Style)FindResource("FrameHorizontalFill"),
            Margin = new Thickness(5)
        };
        var cardLayout = new StackLayout { Spacing = 3 };

        var doctorLabel = new Label
        {
            Style = (Style)FindResource("LabelInFrame"),
            FontAttributes = FontAttributes.Bold
        };
        doctorLabel.SetBinding(Label.TextProperty, new Binding("Doctor"));
        cardLayout.Children.Add(doctorLabel);

        var specialtyLabel = new Label { Style = (Style)FindResource("LabelContent") };
        specialtyLabel.SetBinding(Label.TextProperty, new Binding("Specialty"));
        cardLayout.Children.Add(specialtyLabel);

        var patientLabel = new Label { Style = (Style)FindResource("LabelContent") };
        patientLabel.SetBinding(Label.TextProperty, new Binding("Patient"));
        cardLayout.Children.Add(patientLabel);

        var dateLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
        var dateLabel = new Label { Style = (Style)FindResource("LabelContent") };
        // Formats the date as day, month and year, each part zero-padded.
        dateLabel.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:dd/MM/yyyy}"));
        dateLayout.Children.Add(dateLabel);
        var timeLabel = new Label { Style = (Style)FindResource("LabelContent") };
        // Uses a 12-hour clock with a designator, so 14:05 shows as 02:05 followed by the
        // afternoon designator.
        timeLabel.SetBinding(Label.TextProperty, new Binding("Time", stringFormat: "{0:hh:mm tt}"));
        dateLayout.Children.Add(timeLabel);
        cardLayout.Children.Add(dateLayout);

        var branchLabel = new Label { Style = (Style)FindResource("LabelContent") };
        branchLabel.SetBinding(Label.TextProperty, new Binding("Branch.Title"));
        var mapTap = new TapGestureRecognizer();
        // The card's own context is the appointment, so the command is taken from the page's
        // BindingContext instead. The tap passes the appointment's Map value as the parameter.
        mapTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SearchLocation", source: this));
        mapTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Map"));
        branchLabel.GestureRecognizers.Add(mapTap);
        cardLayout.Children.Add(branchLabel);

        // Check in and joining the meeting run the same command: the server's check-in status
        // says which one it is.
        cardLayout.Children.Add(CreateAppointmentButton(Display.CheckIn, "CheckInCommand", new Binding("AllowCheckIn")));
        cardLayout.Children.Add(CreateAppointmentButton(Display.JoinMeeting, "CheckInCommand", new Binding("AllowVirtualMeeting")));
        // Change and cancel share the AllowCancel flag, so the two buttons always appear and hide
        // together.
        cardLayout.Children.Add(CreateAppointmentButton(Display.Change, "RescheduleAppointment", new Binding("AllowCancel")));
        cardLayout.Children.Add(CreateAppointmentButton(Display.CancelAppointment, "CancelCommand", new Binding("AllowCancel")));
        // A null binding leaves the button at its default visibility, so it shows on every card.
        cardLayout.Children.Add(CreateAppointmentButton(Display.AddToCalendar, "CalendarEventReminderCommand", null));
        // The resource named NumberToBoolConverter turns CaseVisitId into this button's
        // visibility.
        cardLayout.Children.Add(CreateAppointmentButton(Display.Services, "ViewServicesCommnad",
            new Binding("CaseVisitId", converter: (IValueConverter)FindResource("NumberToBoolConverter"))));

        frame.Content = cardLayout;
        return frame;
    }

    /// <summary>
    /// A card button running the page view model's command on the card's appointment; shown only
    /// when <paramref name="isVisible"/> is true for it, or always when there is no binding.
    /// </summary>
    private Button CreateAppointmentButton(string text, string command, Binding isVisible)
    {
        var button = new Button
        {
            Text = text,
            Style = (Style)FindResource("ButtonGreen"),
            CornerRadius = 5,
            TextColor = Colors.White,
            HeightRequest = 40
        };
        // For example, "CancelCommand" becomes the path "BindingContext.CancelCommand" on the
        // page, which resolves against the page's view model.
        button.SetBinding(Button.CommandProperty, new Binding("BindingContext." + command, source: this));
        // The "." path passes the card's whole appointment item as the command parameter.
        button.SetBinding(Button.CommandParameterProperty, new Binding("."));
        if (isVisible != null)
        {
            button.SetBinding(VisualElement.IsVisibleProperty, isVisible);
        }
        return button;
    }

    /// <summary>
    /// Throws if the key is missing from application resources.
    /// </summary>
    private static object FindResource(string key) => Application.Current.Resources[key];
}
