// Stand-in for CommunityToolkit.Maui's Expander: a header that shows or hides the content below it when tapped.
namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Expander : VerticalStackLayout
{
	public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: OnPartChanged);
	public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: OnPartChanged);
	public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: OnPartChanged);

	public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
	public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
	public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

	static void OnPartChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var expander = (Expander)bindable;
		if (newValue is View header && header == expander.Header)
		{
			// A tap here only flips IsExpanded; the toolkit's Expander also raises ExpandedChanged
			// and runs its Command.
			header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => expander.IsExpanded = !expander.IsExpanded) });
		}
		expander.Children.Clear();
		if (expander.Header != null)
		{
			expander.Children.Add(expander.Header);
		}
		if (expander.Content != null && expander.IsExpanded)
		{
			expander.Children.Add(expander.Content);
		}
	}
}
