// Stand-in for Plugin.Maui.SegmentedControl: one button a segment; tapping a segment selects it and sets SelectedSegment.
using System.Collections.ObjectModel;

namespace Plugin.Maui.SegmentedControl;

/// <summary>
/// Draws the control as a row of plain buttons, one per option, rebuilt whenever Children changes,
/// with a tap setting SelectedSegment to that button's index. The three color properties are stored
/// but never read here, unlike the library, which colors its segments with them.
/// </summary>
public class SegmentedControl : ContentView
{
	public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay);
	public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(SegmentedControl));
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SegmentedControl));
	public static readonly BindableProperty SelectedTextColorProperty = BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SegmentedControl));

	readonly HorizontalStackLayout segments = new();

	public SegmentedControl()
	{
		Content = segments;
		Children.CollectionChanged += (sender, e) =>
		{
			segments.Clear();
			foreach (var option in Children)
			{
				var index = segments.Count;
				segments.Add(new Button { Text = option.Text, Command = new Command(() => SelectedSegment = index) });
			}
		};
	}

	public new ObservableCollection<SegmentedControlOption> Children { get; } = new();

	public int SelectedSegment { get => (int)GetValue(SelectedSegmentProperty); set => SetValue(SelectedSegmentProperty, value); }
	public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
	public Color SelectedTextColor { get => (Color)GetValue(SelectedTextColorProperty); set => SetValue(SelectedTextColorProperty, value); }
}

public class SegmentedControlOption
{
	public string Text { get; set; }
}

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseSegmentedControl(this MauiAppBuilder builder) => builder;
}
