// Stand-in for CardsView.Maui's CoverFlowView: a carousel of the bound items; the processor's scaling and fading are drawing.
namespace PanCardView;

public class CoverFlowView : CarouselView
{
	/// <summary>
	/// This value is only stored here and nothing reads it; CardsView.Maui's view uses it to shift
	/// the cards beside the current one.
	/// </summary>
	public static readonly BindableProperty PositionShiftValueProperty = BindableProperty.Create(nameof(PositionShiftValue), typeof(double), typeof(CoverFlowView));
	public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CoverFlowView), default(Thickness));

	public CoverFlowView(Processors.IProcessor processor)
	{
		Processor = processor;
	}

	public Processors.IProcessor Processor { get; }

	public double PositionShiftValue { get => (double)GetValue(PositionShiftValueProperty); set => SetValue(PositionShiftValueProperty, value); }

	public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
}

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseCardsView(this MauiAppBuilder builder) => builder;
}
