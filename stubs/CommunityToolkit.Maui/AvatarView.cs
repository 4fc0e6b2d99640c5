// Stand-in for CommunityToolkit.Maui's AvatarView: an image with a text in front of it; the round border is not drawn.
namespace CommunityToolkit.Maui.Views;

public class AvatarView : ContentView
{
	public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(AvatarView));
	public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AvatarView));
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(AvatarView));
	public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(AvatarView), 14d);
	public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(AvatarView));
	public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(AvatarView));
	public static readonly BindableProperty FontAutoScalingEnabledProperty = BindableProperty.Create(nameof(FontAutoScalingEnabled), typeof(bool), typeof(AvatarView), true);
	public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(AvatarView));
	public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(AvatarView));
	/// <summary>
	/// Border colour, border width and corner radius are only stored here and bound to nothing, so
	/// the image is never clipped to the corner radius as the toolkit's view clips it.
	/// </summary>
	public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(AvatarView));

	public AvatarView()
	{
		var image = new Image();
		image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));
		var label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
		label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
		label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
		label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
		label.SetBinding(Label.FontAttributesProperty, new Binding(nameof(FontAttributes), source: this));
		label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
		label.SetBinding(Label.FontAutoScalingEnabledProperty, new Binding(nameof(FontAutoScalingEnabled), source: this));
		// The label is always laid over the image here, even when an image is set; the toolkit's
		// AvatarView instead shows its image in place of its text once ImageSource is set.
		Content = new Grid { Children = { image, label } };
	}

	public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
	public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
	public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
	public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
	public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
	public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
	public bool FontAutoScalingEnabled { get => (bool)GetValue(FontAutoScalingEnabledProperty); set => SetValue(FontAutoScalingEnabledProperty, value); }
	public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
	public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
	public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}
