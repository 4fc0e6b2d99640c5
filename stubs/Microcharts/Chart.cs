// Stand-in for Microcharts: a chart keeps its entries and settings; drawing them is a renderer's work and is not done here.
using SkiaSharp;

namespace Microcharts;

public class ChartEntry
{
	public ChartEntry(float value)
	{
		Value = value;
	}

	public float Value { get; }
	public string Label { get; set; }
	public string ValueLabel { get; set; }
	public SKColor Color { get; set; }
	public SKColor TextColor { get; set; }
	public SKColor ValueLabelColor { get; set; }
}

public enum LineMode
{
	None,
	Spline,
	Straight
}

public enum PointMode
{
	None,
	Circle,
	Square
}

public enum Orientation
{
	Horizontal,
	Vertical
}

public abstract class Chart
{
	public IEnumerable<ChartEntry> Entries { get; set; } = new List<ChartEntry>();
	public SKColor BackgroundColor { get; set; }
	public TimeSpan AnimationDuration { get; set; }
	public float AnimationProgress { get; set; }
	public bool IsAnimated { get; set; } = true;
	public float LabelTextSize { get; set; }
	public float Margin { get; set; }
}

public class LineChart : Chart
{
	public float LineSize { get; set; }
	public float PointSize { get; set; }
	public LineMode LineMode { get; set; }
	public PointMode PointMode { get; set; }
	public Orientation LabelOrientation { get; set; }
	public byte LineAreaAlpha { get; set; }
	public byte PointAreaAlpha { get; set; }
}

// A line chart of several series, one legend name a series.
public class MultiLinesChart : LineChart
{
	public List<List<ChartEntry>> MultiLineEntires { get; set; } = new();
	public List<string> LegendNames { get; set; } = new();
}
