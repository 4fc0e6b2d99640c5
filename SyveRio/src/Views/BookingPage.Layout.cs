/*
 * Builds the booking page in code: a title bar, a horizontal specialties list, a doctor search box
 * whose text changes run the view model's search command, and a doctors list.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SyveRio.Behaviors;
using SyveRio.Controls.EntryControl;
using SyveRio.Resources;
using SyveRio.ViewModels;
using System.Linq;

namespace SyveRio.Views;

public partial class BookingPage : BasePage
{
    private void InitializeComponent()
    {
        BookingView = this;
        if (StyleId == null)
        {
            StyleId = "BookingView";
        }

        Shell.SetFlyoutItemIsVisible(this, true);
        Shell.SetNavBarIsVisible(this, true);
        BindingContext = new BookingViewModel();

        // Title bar
        var titleLayout = new StackLayout
        {
            Style = GetStyle("StackLayoutTitle")
        };
        var titleLabel = new Label
        {
            Text = Display.BookAppointment,
            FontAutoScalingEnabled = false,
            Style = GetStyle("ShellTitle")
        };
        titleLayout.Children.Add(titleLabel);
        Shell.SetTitleView(this, titleLayout);

        var mainLayout = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Padding = new Thickness(10, 8, 10, 0),
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        // Specialties carousel
        var specialtiesView = new CollectionView
        {
            SelectionMode = SelectionMode.Single,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 120,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 3,
                SnapPointsAlignment = SnapPointsAlignment.Start,
                SnapPointsType = SnapPointsType.Mandatory
            },
            ItemTemplate = new DataTemplate(CreateSpecialtyItem)
        };
        specialtiesView.SetBinding(ItemsView.ItemsSourceProperty, "Specialties");
        specialtiesView.SetBinding(VisualElement.FlowDirectionProperty, "FlowDirections");
        mainLayout.Children.Add(specialtiesView);

        // Doctor search
        var searchGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 20, 0, 10),
            HeightRequest = 30
        };
        searchGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowSearchEntry");

        var searchBorder = new Border
        {
            HeightRequest = 60,
            Style = GetStyle("BorderStyle"),
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(searchBorder, 0);
        searchBorder.SetAppTheme(Border.StrokeProperty, GetResource("BackgroundBorderFrame"), GetResource("DarkBackgroundFrame"));

        var searchLayout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        var iconFrame = new Frame
        {
            Style = GetStyle("FrameBorder")
        };
        iconFrame.SetAppTheme(VisualElement.BackgroundColorProperty, Color.FromArgb("#f7fdfd"), GetResource("DarkBackgroundFrame"));

        var iconLabel = new Label
        {
            Text = "\uE8B6",
            Style = GetStyle("LableBorder"),
            FontAutoScalingEnabled = false
        };
        iconLabel.SetAppTheme(Label.TextColorProperty, GetResource("Gray300"), GetResource("OfWhiteColor"));
        iconFrame.Content = iconLabel;
        searchLayout.Children.Add(iconFrame);

        var searchEntry = new CustomEntry
        {
            FontAutoScalingEnabled = false,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.Transparent,
            Placeholder = Display.FindDoctor
        };
        searchEntry.SetBinding(Entry.TextProperty, "DoctorSearch", BindingMode.TwoWay);
        searchEntry.SetValue(CustomEntry.CornerRadiusProperty, 15);
        searchEntry.SetDynamicResource(Entry.FontFamilyProperty, "AppFontFamily");
        searchEntry.SetAppTheme(Entry.PlaceholderColorProperty, GetResource("TextColor"), GetResource("ErrorTextColorDark"));
        searchEntry.SetAppTheme(Entry.TextColorProperty, GetResource("Black"), GetResource("OfWhiteColor"));

        var searchBehavior = new EventToCommandBehavior();
        searchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SearchDoctorCommand", source: this));
        searchBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "TextChanged");
        searchEntry.Behaviors.Add(searchBehavior);
        searchLayout.Children.Add(searchEntry);

        searchBorder.Content = searchLayout;
        searchGrid.Children.Add(searchBorder);
        mainLayout.Children.Add(searchGrid);

        // Doctors list
        var doctorsView = new CollectionView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 10, 0, 0),
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.None,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 10,
                SnapPointsAlignment = SnapPointsAlignment.Start,
                SnapPointsType = SnapPointsType.Mandatory
            },
            ItemTemplate = new DataTemplate(CreateDoctorItem)
        };
        doctorsView.SetBinding(ItemsView.ItemsSourceProperty, "Doctors");
        mainLayout.Children.Add(doctorsView);

        Content = mainLayout;
    }

    private static object GetResource(string key)
    {
        // Returns null when no application is running or the key is missing; GetStyle then yields
        // null too, and that null is assigned to the control.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        return null;
    }

    private static Style GetStyle(string key)
    {
        return GetResource(key) as Style;
    }
}
