/*
 * Builds the lab-results page in code: a scroll view holding a family filter, a test picker wired
 * to LabResultSelectedCommand, a header grid with the result list, and a chart bound to LineChart.
 */
#pragma warning disable // Disable all warnings
using System;
using Microsoft.Maui.Controls;

namespace SyveRio.Views
{
    public partial class LabChartsPage : global::SyveRio.Views.BasePage
    {
        private LabChartsPage labChartsPage;
        /// <summary>
        /// Holds the same view model instance that becomes the page's BindingContext;
        /// InitializeComponent assigns it.
        /// </summary>
        private global::SyveRio.ViewModels.LabChartsViewModel LabChartsViewModel;

        public LabChartsPage()
        {
            // Must run before either field is read, because both are assigned only here.
            InitializeComponent();
        }

        /// <summary>
        /// Builds the lab page: family filter, test picker, result table bound to LabResultDetails,
        /// and LineChart; the view model is created here and becomes BindingContext.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(labChartsPage))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(LabChartsViewModel))]
        private void InitializeComponent()
        {
            object StaticResource(string key) =>
                Resources.TryGetValue(key, out var value) ? value : global::Microsoft.Maui.Controls.Application.Current.Resources[key];

            string selectionsTitle = global::SyveRio.Resources.Display.LabResults;
            var titleView = new global::Microsoft.Maui.Controls.Label();
            var gridTitle = new global::Microsoft.Maui.Controls.StackLayout();
            var labChartsViewModel = new global::SyveRio.ViewModels.LabChartsViewModel();
            var familySelect = new global::SyveRio.Views.Contents.FamilyFilterView();
            string frameIcon = "\uE26C";
            var frameLabel = new global::Microsoft.Maui.Controls.Label();
            var frameBorder = new global::Microsoft.Maui.Controls.Frame();
            string pickerTitle = global::SyveRio.Resources.Display.SelectTest;
            var labResultPicker_SelectedIndexChanged = new global::SyveRio.Behaviors.EventToCommandBehavior();
            var labResultPicker = new global::Microsoft.Maui.Controls.Picker();
            var stack_PickerBorder = new global::Microsoft.Maui.Controls.StackLayout();
            var grdLabPicker = new global::Microsoft.Maui.Controls.Border();
            var labelSelect = new global::Microsoft.Maui.Controls.Span();
            string selectTestText = global::SyveRio.Resources.Display.SelectTest;
            var resultText = new global::Microsoft.Maui.Controls.Span();
            var lblResultSpace = new global::Microsoft.Maui.Controls.Span();
            var formattLabel = new global::Microsoft.Maui.Controls.FormattedString();
            var innerLabel = new global::Microsoft.Maui.Controls.Label();
            var innerGrd = new global::Microsoft.Maui.Controls.Grid();
            var grdSelector = new global::Microsoft.Maui.Controls.StackLayout();
            var headerColumn1 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var headerColumn2 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var headerColumn3 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var headerColumn4 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var headerColumn5 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var headerColumn6 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var headerRow1 = new global::Microsoft.Maui.Controls.RowDefinition();
            var headerRow2 = new global::Microsoft.Maui.Controls.RowDefinition();
            string doctorTitle = global::SyveRio.Resources.Display.Doctor;
            var doctor = new global::Microsoft.Maui.Controls.Label();
            string dateTitle = global::SyveRio.Resources.Display.Date;
            var date = new global::Microsoft.Maui.Controls.Label();
            string resultTitle = global::SyveRio.Resources.Display.Result;
            var result = new global::Microsoft.Maui.Controls.Label();
            string rangeTitle = global::SyveRio.Resources.Display.Range;
            var range = new global::Microsoft.Maui.Controls.Label();
            var rowTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
            var labResultsView = new global::Microsoft.Maui.Controls.CollectionView();
            var grdHeaders = new global::Microsoft.Maui.Controls.Grid();
            var chartView = new global::SyveRio.Controls.ChartView();
            var chartFrame = new global::Microsoft.Maui.Controls.StackLayout();
            var graphicLayout = new global::Microsoft.Maui.Controls.StackLayout();
            var labChartsScrollView = new global::Microsoft.Maui.Controls.ScrollView();
            var lightBackground = global::Microsoft.Maui.Graphics.Color.FromArgb("#fcfefe");

            var scope = global::Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) as global::Microsoft.Maui.Controls.Internals.NameScope ?? new global::Microsoft.Maui.Controls.Internals.NameScope();
            global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, scope);
            ((global::Microsoft.Maui.Controls.Internals.INameScope)scope).RegisterName("labChartsPage", this);
            if (StyleId == null)
                StyleId = "labChartsPage";
            ((global::Microsoft.Maui.Controls.Internals.INameScope)scope).RegisterName("LabChartsViewModel", labChartsViewModel);
            labChartsPage = this;
            LabChartsViewModel = labChartsViewModel;

            SetBinding(global::Microsoft.Maui.Controls.VisualElement.FlowDirectionProperty, new global::Microsoft.Maui.Controls.Binding("FlowDirections"));
            SetValue(global::Microsoft.Maui.Controls.Shell.FlyoutItemIsVisibleProperty, true);
            SetValue(global::Microsoft.Maui.Controls.Shell.NavBarIsVisibleProperty, true);
            gridTitle.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, StaticResource("StackLayoutTitle"));
            titleView.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, selectionsTitle);
            titleView.SetValue(global::Microsoft.Maui.Controls.Label.FontAutoScalingEnabledProperty, false);
            titleView.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, StaticResource("ShellTitle"));
            gridTitle.Children.Add(titleView);
            SetValue(global::Microsoft.Maui.Controls.Shell.TitleViewProperty, gridTitle);
            SetValue(global::Microsoft.Maui.Controls.BindableObject.BindingContextProperty, labChartsViewModel);

            labChartsScrollView.SetValue(global::Microsoft.Maui.Controls.ScrollView.OrientationProperty, global::Microsoft.Maui.ScrollOrientation.Vertical);
            graphicLayout.SetValue(global::Microsoft.Maui.Controls.StackLayout.OrientationProperty, global::Microsoft.Maui.Controls.StackOrientation.Vertical);
            graphicLayout.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            graphicLayout.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(10, 10, 10, 10));
            graphicLayout.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);

            familySelect.SetBinding(global::SyveRio.Views.Contents.FamilyFilterView.SelectPatientsCommandProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.FilterCommand", source: this));
            familySelect.SetValue(global::SyveRio.Views.Contents.FamilyFilterView.ShowAllFamilyProperty, false);
            graphicLayout.Children.Add(familySelect);

            grdSelector.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(10, 10, 10, 10));
            innerGrd.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            grdLabPicker.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            grdLabPicker.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, StaticResource("BorderStyle"));
            grdLabPicker.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            stack_PickerBorder.SetValue(global::Microsoft.Maui.Controls.StackLayout.OrientationProperty, global::Microsoft.Maui.Controls.StackOrientation.Horizontal);
            stack_PickerBorder.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);

            frameBorder.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, StaticResource("FrameBorder"));
            frameLabel.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, frameIcon);
            frameLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, StaticResource("LableBorder"));
            frameLabel.SetValue(global::Microsoft.Maui.Controls.Label.FontAutoScalingEnabledProperty, false);
            frameBorder.SetValue(global::Microsoft.Maui.Controls.ContentView.ContentProperty, frameLabel);
            stack_PickerBorder.Children.Add(frameBorder);

            labResultPicker.SetBinding(global::Microsoft.Maui.Controls.Picker.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("LabResults", global::Microsoft.Maui.Controls.BindingMode.TwoWay));
            labResultPicker.SetAppThemeColor(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, lightBackground, (global::Microsoft.Maui.Graphics.Color)StaticResource("BackGroundColorDark"));
            labResultPicker.ItemDisplayBinding = new global::Microsoft.Maui.Controls.Binding("Test");
            labResultPicker.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 90d);
            labResultPicker.SetValue(global::Microsoft.Maui.Controls.Picker.FontAutoScalingEnabledProperty, false);
            labResultPicker.SetDynamicResource(global::Microsoft.Maui.Controls.Picker.FontFamilyProperty, "AppFontFamily");
            labResultPicker.SetAppThemeColor(global::Microsoft.Maui.Controls.Picker.TextColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("TextColor"), (global::Microsoft.Maui.Graphics.Color)StaticResource("White"));
            labResultPicker.SetValue(global::Microsoft.Maui.Controls.Picker.TitleProperty, pickerTitle);
            labResultPicker.SetBinding(global::Microsoft.Maui.Controls.Picker.SelectedItemProperty, new global::Microsoft.Maui.Controls.Binding("SelectedLabResult"));
            labResultPicker_SelectedIndexChanged.SetBinding(global::SyveRio.Behaviors.EventToCommandBehavior.CommandProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.LabResultSelectedCommand", source: this));
            labResultPicker_SelectedIndexChanged.SetValue(global::SyveRio.Behaviors.EventToCommandBehavior.EventNameProperty, "SelectedIndexChanged");
            labResultPicker.Behaviors.Add(labResultPicker_SelectedIndexChanged);
            stack_PickerBorder.Children.Add(labResultPicker);
            grdLabPicker.SetValue(global::Microsoft.Maui.Controls.Border.ContentProperty, stack_PickerBorder);
            innerGrd.Children.Add(grdLabPicker);

            innerLabel.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            innerLabel.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, StaticResource("LableOutBorder"));
            labelSelect.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, "  ");
            labelSelect.SetValue(global::Microsoft.Maui.Controls.Span.FontAutoScalingEnabledProperty, false);
            formattLabel.Spans.Add(labelSelect);
            resultText.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, selectTestText);
            resultText.SetValue(global::Microsoft.Maui.Controls.Span.FontSizeProperty, 13d);
            resultText.SetValue(global::Microsoft.Maui.Controls.Span.FontAutoScalingEnabledProperty, false);
            resultText.SetAppThemeColor(global::Microsoft.Maui.Controls.Span.TextColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("TextColor"), (global::Microsoft.Maui.Graphics.Color)StaticResource("OfWhiteColor"));
            resultText.SetDynamicResource(global::Microsoft.Maui.Controls.Span.FontFamilyProperty, "AppFontFamily");
            formattLabel.Spans.Add(resultText);
            lblResultSpace.SetValue(global::Microsoft.Maui.Controls.Span.TextProperty, "  ");
            lblResultSpace.SetValue(global::Microsoft.Maui.Controls.Span.FontAutoScalingEnabledProperty, false);
            formattLabel.Spans.Add(lblResultSpace);
            innerLabel.SetValue(global::Microsoft.Maui.Controls.Label.FormattedTextProperty, formattLabel);
            innerGrd.Children.Add(innerLabel);
            grdSelector.Children.Add(innerGrd);
            graphicLayout.Children.Add(grdSelector);

            grdHeaders.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            headerColumn1.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(98));
            grdHeaders.ColumnDefinitions.Add(headerColumn1);
            headerColumn2.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(98));
            grdHeaders.ColumnDefinitions.Add(headerColumn2);
            headerColumn3.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(98));
            grdHeaders.ColumnDefinitions.Add(headerColumn3);
            headerColumn4.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(98));
            grdHeaders.ColumnDefinitions.Add(headerColumn4);
            headerColumn5.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(98));
            grdHeaders.ColumnDefinitions.Add(headerColumn5);
            headerColumn6.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(98));
            grdHeaders.ColumnDefinitions.Add(headerColumn6);
            headerRow1.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(50));
            grdHeaders.RowDefinitions.Add(headerRow1);
            headerRow2.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, global::Microsoft.Maui.GridLength.Star);
            grdHeaders.RowDefinitions.Add(headerRow2);

            doctor.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            doctor.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, doctorTitle);
            doctor.SetAppThemeColor(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, lightBackground, (global::Microsoft.Maui.Graphics.Color)StaticResource("DarkBackgroundFrame"));
            doctor.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            doctor.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
            doctor.SetValue(global::Microsoft.Maui.Controls.Label.FontAutoScalingEnabledProperty, false);
            doctor.SetAppThemeColor(global::Microsoft.Maui.Controls.Label.TextColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("TextColor"), (global::Microsoft.Maui.Graphics.Color)StaticResource("White"));
            doctor.SetDynamicResource(global::Microsoft.Maui.Controls.Label.FontFamilyProperty, "AppFontFamily");
            doctor.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            doctor.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            grdHeaders.Children.Add(doctor);

            date.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            date.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, dateTitle);
            date.SetAppThemeColor(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, lightBackground, (global::Microsoft.Maui.Graphics.Color)StaticResource("DarkBackgroundFrame"));
            date.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            date.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
            date.SetValue(global::Microsoft.Maui.Controls.Label.FontAutoScalingEnabledProperty, false);
            date.SetAppThemeColor(global::Microsoft.Maui.Controls.Label.TextColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("TextColor"), (global::Microsoft.Maui.Graphics.Color)StaticResource("White"));
            date.SetDynamicResource(global::Microsoft.Maui.Controls.Label.FontFamilyProperty, "AppFontFamily");
            date.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            date.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            grdHeaders.Children.Add(date);

            result.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
            result.SetAppThemeColor(global::Microsoft.Maui.Controls.Label.TextColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("TextColor"), (global::Microsoft.Maui.Graphics.Color)StaticResource("White"));
            result.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, resultTitle);
            result.SetAppThemeColor(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, lightBackground, (global::Microsoft.Maui.Graphics.Color)StaticResource("DarkBackgroundFrame"));
            result.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            result.SetValue(global::Microsoft.Maui.Controls.Label.FontAutoScalingEnabledProperty, false);
            result.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
            result.SetDynamicResource(global::Microsoft.Maui.Controls.Label.FontFamilyProperty, "AppFontFamily");
            result.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            result.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            grdHeaders.Children.Add(result);

            range.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
            range.SetValue(global::Microsoft.Maui.Controls.Label.FontAutoScalingEnabledProperty, false);
            range.SetAppThemeColor(global::Microsoft.Maui.Controls.Label.TextColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("TextColor"), (global::Microsoft.Maui.Graphics.Color)StaticResource("White"));
            range.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, rangeTitle);
            range.SetAppThemeColor(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, lightBackground, (global::Microsoft.Maui.Graphics.Color)StaticResource("DarkBackgroundFrame"));
            range.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            range.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12d);
            range.SetDynamicResource(global::Microsoft.Maui.Controls.Label.FontFamilyProperty, "AppFontFamily");
            range.SetValue(global::Microsoft.Maui.Controls.Label.VerticalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            range.SetValue(global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            grdHeaders.Children.Add(range);

            labResultsView.SetBinding(global::Microsoft.Maui.Controls.VisualElement.FlowDirectionProperty, new global::Microsoft.Maui.Controls.Binding("FlowDirections"));
            labResultsView.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            labResultsView.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            labResultsView.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, 4);
            labResultsView.SetBinding(global::Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("LabResultDetails"));

            var rowTemplateLoader = new LabValueRowTemplate();
            rowTemplate.LoadTemplate = rowTemplateLoader.LoadDataTemplate;
            labResultsView.SetValue(global::Microsoft.Maui.Controls.ItemsView.ItemTemplateProperty, rowTemplate);
            grdHeaders.Children.Add(labResultsView);
            graphicLayout.Children.Add(grdHeaders);

            chartView.SetBinding(global::SyveRio.Controls.ChartView.ChartProperty, new global::Microsoft.Maui.Controls.Binding("LineChart"));
            chartView.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 300d);
            chartView.SetAppThemeColor(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, (global::Microsoft.Maui.Graphics.Color)StaticResource("BackgroundFrame"), (global::Microsoft.Maui.Graphics.Color)StaticResource("DarkEntryBackgroundColor"));
            chartFrame.Children.Add(chartView);
            graphicLayout.Children.Add(chartFrame);

            labChartsScrollView.Content = graphicLayout;
            SetValue(global::Microsoft.Maui.Controls.ContentPage.ContentProperty, labChartsScrollView);
        }
    }
}
#pragma warning restore
