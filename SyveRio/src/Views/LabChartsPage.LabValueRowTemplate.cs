/*
 * Builds the visual row for one lab value in code: a grid of six fixed-width columns with four
 * bound labels for doctor, date, result and range. Each label takes its colors, font and style
 * from application resources looked up by key.
 */
namespace SyveRio.Views;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

public partial class LabChartsPage : BasePage
{
    private sealed partial class LabValueRowTemplate
    {
        internal object LoadDataTemplate()
        {
            var grid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(2),
                RowSpacing = 5,
            };
            // Six 98-unit columns give a 588-unit row, but only columns 0 to 3 receive cells.
            for (int i = 0; i < 6; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(98)));
            }

            // OneTime reads the doctor once, so later changes to it don't update the label.
            grid.Add(CreateCell(new Binding("Doctor", BindingMode.OneTime)), 0);
            // Formats the date as a two-digit day, abbreviated month and four-digit year.
            grid.Add(CreateCell(new Binding("Date", stringFormat: "{0:dd MMM yyyy}")), 1);
            grid.Add(CreateCell(new Binding("Result")), 2);
            grid.Add(CreateCell(new Binding("Range")), 3);
            return grid;
        }

        private static Label CreateCell(BindingBase textBinding)
        {
            var label = new Label
            {
                FontAutoScalingEnabled = false,
                FontSize = 10,
            };
            label.SetBinding(Label.TextProperty, textBinding);
            // The first value applies in the light theme, the second in the dark theme.
            label.SetAppTheme(Label.TextColorProperty, FindResource("DarkBackgroundFrame"), FindResource("White"));
            label.SetDynamicResource(Label.FontFamilyProperty, "AppFontFamily");
            // The `as` cast leaves Style null when the key is missing or isn't a Style.
            label.Style = FindResource("LabelContent2") as Style;
            label.HorizontalTextAlignment = TextAlignment.Center;
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }

        private static object FindResource(string key)
        {
            object value = null;
            // When no application is current, value stays null.
            Application.Current?.Resources.TryGetValue(key, out value);
            return value;
        }
    }
}
