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
        /// scope before any child is created, and the same scope goes to both item template loaders
        /// along with their parents, innermost first. BindingContext is set before the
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
                _scope0 = scope,
                _scope1 = scope,
                _scope2 = scope,
                _scope3 = scope,
                _scope4 = scope,
                _scope5 = scope,
                _scope6 = scope,
                _scope7 = scope,
                _scope8 = scope,
                _scope9 = scope,
                _scope10 = scope,
                _scope11 = scope,
                _scope12 = scope,
                _scope13 = scope,
                _scope14 = scope,
                _scope15 = scope,
                _scope16 = scope,
                _scope17 = scope,
                _scope18 = scope,
                _scope19 = scope,
                _scope20 = scope,
                _scope21 = scope,
                _scope22 = scope,
                _scope23 = scope,
                _scope24 = scope,
                _scope25 = scope,
                _scope26 = scope,
                _scope27 = scope,
                _scope28 = scope,
                _scope29 = scope,
                _scope30 = scope,
                _scope31 = scope,
                _scope32 = scope,
                _scope33 = scope,
                _scope34 = scope,
                _scope35 = scope,
                _scope36 = scope,
                _scope37 = scope,
                _scope38 = scope,
                _scope39 = scope,
                _scope40 = scope,
                _scope41 = scope,
                _scope42 = scope,
                _scope43 = scope,
                _scope44 = scope,
                _scope45 = scope,
                _scope46 = scope,
                _scope47 = scope,
                _scope48 = scope,
                _scope49 = scope,
                parentValues = new object[] { specialtyTemplate, specialtiesView, contentLayout, scrollView, this },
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
                _scope0 = scope,
                _scope1 = scope,
                _scope2 = scope,
                _scope3 = scope,
                _scope4 = scope,
                _scope5 = scope,
                _scope6 = scope,
                _scope7 = scope,
                _scope8 = scope,
                _scope9 = scope,
                _scope10 = scope,
                _scope11 = scope,
                _scope12 = scope,
                _scope13 = scope,
                _scope14 = scope,
                _scope15 = scope,
                _scope16 = scope,
                _scope17 = scope,
                _scope18 = scope,
                _scope19 = scope,
                _scope20 = scope,
                _scope21 = scope,
                _scope22 = scope,
                _scope23 = scope,
                _scope24 = scope,
                _scope25 = scope,
                _scope26 = scope,
                _scope27 = scope,
                _scope28 = scope,
                _scope29 = scope,
                _scope30 = scope,
                _scope31 = scope,
                _scope32 = scope,
                _scope33 = scope,
                _scope34 = scope,
                _scope35 = scope,
                _scope36 = scope,
                _scope37 = scope,
                _scope38 = scope,
                _scope39 = scope,
                _scope40 = scope,
                _scope41 = scope,
                _scope42 = scope,
                _scope43 = scope,
                _scope44 = scope,
                _scope45 = scope,
                _scope46 = scope,
                _scope47 = scope,
                _scope48 = scope,
                _scope49 = scope,
                parentValues = new object[] { doctorTemplate, doctorsView, contentLayout, scrollView, this },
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
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        private partial class SpecialtyTemplateLoader
        {
            internal object[] parentValues;
            internal NearestAppointmentPage root;
            internal NameScope _scope0;
            internal NameScope _scope1;
            internal NameScope _scope2;
            internal NameScope _scope3;
            internal NameScope _scope4;
            internal NameScope _scope5;
            internal NameScope _scope6;
            internal NameScope _scope7;
            internal NameScope _scope8;
            internal NameScope _scope9;
            internal NameScope _scope10;
            internal NameScope _scope11;
            internal NameScope _scope12;
            internal NameScope _scope13;
            internal NameScope _scope14;
            internal NameScope _scope15;
            internal NameScope _scope16;
            internal NameScope _scope17;
            internal NameScope _scope18;
            internal NameScope _scope19;
            internal NameScope _scope20;
            internal NameScope _scope21;
            internal NameScope _scope22;
            internal NameScope _scope23;
            internal NameScope _scope24;
            internal NameScope _scope25;
            internal NameScope _scope26;
            internal NameScope _scope27;
            internal NameScope _scope28;
            internal NameScope _scope29;
            internal NameScope _scope30;
            internal NameScope _scope31;
            internal NameScope _scope32;
            internal NameScope _scope33;
            internal NameScope _scope34;
            internal NameScope _scope35;
            internal NameScope _scope36;
            internal NameScope _scope37;
            internal NameScope _scope38;
            internal NameScope _scope39;
            internal NameScope _scope40;
            internal NameScope _scope41;
            internal NameScope _scope42;
            internal NameScope _scope43;
            internal NameScope _scope44;
            internal NameScope _scope45;
            internal NameScope _scope46;
            internal NameScope _scope47;
            internal NameScope _scope48;
            internal NameScope _scope49;

            public SpecialtyTemplateLoader()
            {
            }
        }
    }
}
