// Stand-in for CardsView.Maui's cover-flow processor: how much the cards beside the current one shrink and fade.
namespace PanCardView.Processors;

public interface IProcessor
{
}

public class CoverFlowProcessor : IProcessor
{
	public double ScaleFactor { get; set; }
	public double OpacityFactor { get; set; }
}
