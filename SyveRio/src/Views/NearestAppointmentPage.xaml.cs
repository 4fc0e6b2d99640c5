/*
 * Builds the nearest-appointment page in code. It is a scrolling column with a horizontal,
 * snapping specialties strip above a vertical doctors list, and both lists are fed from the view
 * model. Each list's template delegates to a loader object whose root points back at this page.
 * That lets each created cell bind its commands to the page's view model.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class NearestAppointmentPage : BasePage
    {
        /// <summary>
        /// Holds this page itself, assigned in InitializeComponent.
        /// </summary>
        private BasePage nearestAppointment;

        public NearestAppointmentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code. The page registers itself as "nearestAppointment" in its name
        /// scope before any child is created. BindingContext is set before the
        /// "Specialties", "FlowDirections" and "Doctors" bindings, which resolve against the
        /// inherited view model.
        /// </summary>
        private void InitializeComponent()
        {
            var scope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
            NameScope.SetNameScope(this, scope);
            ((INameScope)scope).RegisterName("nearestAppointment", this);
            if (StyleId == null)
            {
                StyleId = "nearestAppointment";
            }
            nearestAppointment = this;

            Shell.SetFlyoutItemIsVisible(this, true);
            Shell.SetNavBarIsVisible(this, true);

            var titleLayout = new StackLayout
            {
                Style = GetStaticResource("StackLayoutTitle") as Style
            };
            var titleLabel = new Label
            {
                Text = Display.NearsetAppointment,
                Style = GetStaticResource("ShellTitle") as Style
            };
            titleLayout.Children.Add(titleLabel);
            Shell.SetTitleView(this, titleLayout);

            BindingContext = new NearestAppointmentViewModel();

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = new Thickness(5d, 0d),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(5d)
            };

            var specialtiesView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                HeightRequest = 135d,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Colors.Transparent,
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            specialtiesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Specialties"));
            specialtiesView.SetBinding(VisualElement.FlowDirectionProperty, new Binding("FlowDirections"));
            specialtiesView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = 5d,
                SnapPointsAlignment = SnapPointsAlignment.Start,
                SnapPointsType = SnapPointsType.Mandatory
            };

            var specialtyTemplate = new DataTemplate();
            var specialtyLoader = new SpecialtyTemplateLoader
            {
                root = this
            };
            specialtyTemplate.LoadTemplate = specialtyLoader.LoadDataTemplate;
            specialtiesView.ItemTemplate = specialtyTemplate;
            contentLayout.Children.Add(specialtiesView);

            var doctorsView = new CollectionView
            {
                Margin = new Thickness(0d, 10d),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            doctorsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Doctors", BindingMode.TwoWay));
            doctorsView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 5d
            };

            var doctorTemplate = new DataTemplate();
            var doctorLoader = new DoctorCardTemplateLoader
            {
                root = this
            };
            doctorTemplate.LoadTemplate = doctorLoader.LoadDataTemplate;
            doctorsView.ItemTemplate = doctorTemplate;
            contentLayout.Children.Add(doctorsView);

            scrollView.Content = contentLayout;
            Content = scrollView;
        }

        /// <summary>
        /// Page resources win over application resources for the same key. Returns null when
        /// neither holds the key or there is no current application, so the "as Style" casts leave
        /// the control with no style.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // A null Application.Current gives null here instead of an exception.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        private partial class SpecialtyTemplateLoader
        {
            /// <summary>
            /// Assigned before the loader's LoadDataTemplate becomes a template's LoadTemplate. The
            /// loaders read it each time a cell is created.
            /// </summary>
            internal NearestAppointmentPage root;

            public SpecialtyTemplateLoader()
            {
            }
        }
    }
}
