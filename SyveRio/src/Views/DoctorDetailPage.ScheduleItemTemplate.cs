/*
 * Builds, in code, the cell that shows one schedule entry on the doctor detail page. Each call to
 * LoadDataTemplate creates a new CustomViewCell holding a vertical stack. The stack has a
 * time-range label on top and a row with a glyph and the branch name below it. All text comes from
 * bindings against the cell's item, so that item needs ScheduleFrom, ScheduleTo and a Branch with
 * a Title. Every label takes the application-wide LabelContent style.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SyveRio.Controls;

namespace SyveRio.Views
{
    public partial class DoctorDetailPage : BasePage
    {
        private sealed partial class TemplateScope
        {
            internal sealed partial class ScheduleItemTemplate
            {
                /// <summary>
                /// Each call builds a fresh cell tree, so no view is shared between calls.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    var customViewCell = new CustomViewCell();
                    var rootLayout = new StackLayout
                    {
                        Padding = new Thickness(4),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Vertical,
                    };

                    var scheduleLabel = new Label
                    {
                        VerticalTextAlignment = TextAlignment.Center,
                    };
                    // Three spans in one label keep the start time, the separator and the end time
                    // on a single run of text.
                    var formattedString = new FormattedString();

                    var spanFromExpression = new Span();
                    // The format gives 12-hour time with an AM/PM designator, so a ScheduleFrom of
                    // 14:05 shows as 02:05 PM under an English culture.
                    spanFromExpression.SetBinding(Span.TextProperty, new Binding("ScheduleFrom", stringFormat: "{0:hh:mm tt}"));
                    spanFromExpression.Style = (Style)Application.Current.Resources["LabelContent"];
                    // The font size is set after the style, and as a local value it wins over any
                    // size the style sets.
                    spanFromExpression.FontSize = 13;
                    formattedString.Spans.Add(spanFromExpression);

                    var spanHyphen = new Span
                    {
                        Text = " - ",
                    };
                    // The separator gets no explicit font size, unlike the 13-point time spans
                    // around it.
                    spanHyphen.Style = (Style)Application.Current.Resources["LabelContent"];
                    formattedString.Spans.Add(spanHyphen);

                    var spanToExpression = new Span();
                    spanToExpression.SetBinding(Span.TextProperty, new Binding("ScheduleTo", stringFormat: "{0:hh:mm tt}"));
                    spanToExpression.Style = (Style)Application.Current.Resources["LabelContent"];
                    spanToExpression.FontSize = 13;
                    formattedString.Spans.Add(spanToExpression);

                    scheduleLabel.FormattedText = formattedString;
                    rootLayout.Children.Add(scheduleLabel);

                    var branchLayout = new StackLayout();
                    branchLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                    // EndAndExpand pushes the branch row toward the bottom when the stack has
                    // spare height.
                    branchLayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.EndAndExpand);
                    branchLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);

                    var arrowLabel = new Label();
                    arrowLabel.VerticalTextAlignment = TextAlignment.Center;
                    arrowLabel.FontFamily = "buttons";
                    arrowLabel.Style = (Style)Application.Current.Resources["LabelContent"];
                    // This single character, drawn from the buttons font family, is the row's
                    // icon.
                    arrowLabel.Text = "\uE90B";
                    branchLayout.Children.Add(arrowLabel);

                    var branchLabel = new Label();
                    branchLabel.FontSize = 12;
                    branchLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                    branchLabel.Style = (Style)Application.Current.Resources["LabelContent"];
                    branchLabel.SetBinding(Label.TextProperty, new Binding("Branch.Title"));
                    branchLayout.Children.Add(branchLabel);

                    rootLayout.Children.Add(branchLayout);
                    // The cell, not the stack, is returned, so the caller hosts the whole tree
                    // through CustomViewCell.
                    customViewCell.View = rootLayout;
                    return customViewCell;
                }
            }
        }
    }
}
