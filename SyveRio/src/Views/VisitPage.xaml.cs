/*
 * Builds the visits page in code, binding a family filter and visit list to a new VisitViewModel,
 * with an empty placeholder shown instead when ShowEmptyView is true.
 */
using SyveRio.ViewModels;
using SyveRio.Views.Contents;
using SyveRio.Resources;


namespace SyveRio.Views;

public partial class VisitPage : BasePage
{
	private VisitPage myvisitPage;
	/// <summary>
	/// Same instance set as BindingContext, so the filter's FilterCommand binding resolves against
	/// it.
	/// </summary>
	private VisitViewModel VisitViewModel;

	/// <summary>
	/// Page layout is built entirely in code; no XAML tree is loaded.
	/// </summary>
	public VisitPage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Empty placeholder and visit list bind to the same ShowEmptyView flag, so exactly one shows.
	/// </summary>
	private void InitializeComponent()
	{
		var visitViewModel = new VisitViewModel();
		myvisitPage = this;
		VisitViewModel = visitViewModel;

		SetBinding(IsBusyProperty, new Binding("IsBusy", BindingMode.TwoWay));
		Shell.SetFlyoutItemIsVisible(this, true);
		Shell.SetNavBarIsVisible(this, true);

		var titleLabel = new Label
		{
			FontAutoScalingEnabled = false,
			Style = (Style)Application.Current.Resources["ShellTitle"]
		};
		titleLabel.SetBinding(Label.TextProperty, new Binding("Title", BindingMode.TwoWay));

		var titleLayout = new StackLayout
		{
			Style = (Style)Application.Current.Resources["StackLayoutTitle"]
		};
		titleLayout.Children.Add(titleLabel);
		Shell.SetTitleView(this, titleLayout);

		BindingContext = visitViewModel;

		var familyFilter = new FamilyFilterView();
		familyFilter.SetBinding(FamilyFilterView.SelectPatientsCommandProperty, new Binding("BindingContext.FilterCommand", source: this));
		familyFilter.SetValue(FamilyFilterView.ShowAllFamilyProperty, true);

		var visitsView = new CollectionView
		{
			VerticalOptions = LayoutOptions.FillAndExpand,
			Margin = new Thickness(5, 10),
			VerticalScrollBarVisibility = ScrollBarVisibility.Never,
			BackgroundColor = Colors.Transparent,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			ItemTemplate = new DataTemplate(LoadVisitTemplate),
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
			{
				ItemSpacing = 10,
				SnapPointsAlignment = SnapPointsAlignment.Center,
				SnapPointsType = SnapPointsType.Mandatory
			}
		};
		visitsView.SetBinding(IsVisibleProperty, new Binding("ShowEmptyView", converter: (IValueConverter)Application.Current.Resources["InverseBoolConverter"]));
		visitsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Visits"));
		visitsView.SetBinding(SelectableItemsView.SelectedItemProperty, new Binding("SelectedVisit"));

		var emptyImage = new Image
		{
			HeightRequest = 150
		};
		emptyImage.SetAppTheme<ImageSource>(Image.SourceProperty, "lightdata.png", "darkdata.png");

		var emptyLabel = new Label
		{
			Text = Display.NoInfo,
			FontAutoScalingEnabled = false,
			Style = (Style)Application.Current.Resources["LabelContent"],
			HorizontalOptions = LayoutOptions.CenterAndExpand
		};

		var emptyLayout = new StackLayout
		{
			Padding = new Thickness(15),
			Orientation = StackOrientation.Vertical,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.StartAndExpand,
			Spacing = 20
		};
		emptyLayout.SetBinding(IsVisibleProperty, new Binding("ShowEmptyView"));
		emptyLayout.Children.Add(emptyImage);
		emptyLayout.Children.Add(emptyLabel);

		var rootLayout = new StackLayout
		{
			Padding = new Thickness(5, 0)
		};
		rootLayout.Children.Add(familyFilter);
		rootLayout.Children.Add(visitsView);
		rootLayout.Children.Add(emptyLayout);

		Content = rootLayout;
	}
}
