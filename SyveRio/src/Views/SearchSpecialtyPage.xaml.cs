/*
 * Builds the search page in code: a horizontal specialty list, a search box whose TextChanged runs
 * the view model's SearchDoctorCommand, and a doctor list, all bound to the view model.
 */
using SyveRio.ViewModels;
using SyveRio.Behaviors;
using SyveRio.Controls.EntryControl;
using SyveRio.Resources;

namespace SyveRio.Views;

public partial class SearchSpecialtyPage : BasePage
{
	private SearchSpecialtyPage SearchSpecalityView;

	public SearchSpecialtyPage(SearchSpecialtyViewModel vm)
	{
		InitializeComponent();
		// Must follow InitializeComponent, which sets its own view model; this replaces it with
		// the injected one.
		this.BindingContext = vm;
	}

	private void InitializeComponent()
	{
		SearchSpecalityView = this;
		Shell.SetFlyoutItemIsVisible(this, true);
		Shell.SetNavBarIsVisible(this, true);
		BindingContext = new SearchSpecialtyViewModel();

		// Shell title
		var titleLayout = new StackLayout
		{
			Style = (Style)GetResource("StackLayoutTitle")
		};
		var titleLabel = new Label
		{
			Text = Display.BookAppointment,
			Style = (Style)GetResource("ShellTitle")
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

		// Specialties
		var specialtiesView = new CollectionView
		{
			SelectionMode = SelectionMode.Single,
			VerticalOptions = LayoutOptions.Center,
			HeightRequest = 110,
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
			ItemTemplate = CreateSpecialtyItemTemplate()
		};
		specialtiesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Specialties"));
		specialtiesView.SetBinding(VisualElement.FlowDirectionProperty, new Binding("FlowDirections"));
		mainLayout.Children.Add(specialtiesView);

		// Search box
		var searchGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(0, 20, 0, 10),
			HeightRequest = 30,
			IsVisible = true
		};

		var searchBorder = new Border
		{
			HeightRequest = 60,
			Style = (Style)GetResource("BorderStyle"),
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(searchBorder, 0);
		searchBorder.SetAppTheme<object>(Border.StrokeProperty, GetResource("BackgroundBorderFrame"), GetResource("DarkBackgroundFrame"));

		var searchLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};

		var iconFrame = new Frame
		{
			Style = (Style)GetResource("FrameBorder")
		};
		iconFrame.SetAppTheme<object>(VisualElement.BackgroundColorProperty, Color.FromArgb("#f7fdfd"), GetResource("DarkBackgroundFrame"));

		var iconLabel = new Label
		{
			Text = "\uE8B6",
			Style = (Style)GetResource("LableBorder"),
			FontAutoScalingEnabled = false
		};
		iconLabel.SetAppTheme<object>(Label.TextColorProperty, GetResource("Gray300"), GetResource("OfWhiteColor"));
		iconFrame.Content = iconLabel;
		searchLayout.Children.Add(iconFrame);

		var searchEntry = new CustomEntry
		{
			FontAttributes = FontAttributes.Bold,
			FontAutoScalingEnabled = false,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor = Colors.Transparent,
			Placeholder = Display.Searchbypecialtytitledoctorname
		};
		searchEntry.SetBinding(Entry.TextProperty, new Binding("DoctorSearch", BindingMode.TwoWay));
		searchEntry.SetValue(CustomEntry.CornerRadiusProperty, 15);
		searchEntry.SetDynamicResource(Entry.FontFamilyProperty, "AppFontFamily");
		searchEntry.SetAppTheme<object>(Entry.TextColorProperty, GetResource("Black"), GetResource("OfWhiteColor"));

		var searchBehavior = new EventToCommandBehavior();
		searchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SearchDoctorCommand", source: this));
		searchBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "TextChanged");
		searchEntry.Behaviors.Add(searchBehavior);
		searchLayout.Children.Add(searchEntry);

		searchBorder.Content = searchLayout;
		searchGrid.Children.Add(searchBorder);
		mainLayout.Children.Add(searchGrid);

		// Doctors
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
			ItemTemplate = new DataTemplate(CreateDoctorCard)
		};
		doctorsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Doctors"));
		mainLayout.Children.Add(doctorsView);

		Content = mainLayout;
	}

	private static object GetResource(string key)
	{
		// The dictionary indexer throws when the key is missing, so every style or color key used
		// above must exist in the application resources.
		return Application.Current.Resources[key];
	}
}
