// Stand-in for AiForms.Maui.Dialogs' ToastView: the view a toast shows, with where it sits and how long it stays.
namespace AiForms.Dialogs;

public class ToastView : ContentView
{
	public static readonly BindableProperty HorizontalLayoutAlignmentProperty = BindableProperty.Create(nameof(HorizontalLayoutAlignment), typeof(LayoutAlignment), typeof(ToastView), LayoutAlignment.Center);
	public static readonly BindableProperty VerticalLayoutAlignmentProperty = BindableProperty.Create(nameof(VerticalLayoutAlignment), typeof(LayoutAlignment), typeof(ToastView), LayoutAlignment.End);
	public static readonly BindableProperty OffsetXProperty = BindableProperty.Create(nameof(OffsetX), typeof(int), typeof(ToastView));
	public static readonly BindableProperty OffsetYProperty = BindableProperty.Create(nameof(OffsetY), typeof(int), typeof(ToastView));
	public static readonly BindableProperty DurationProperty = BindableProperty.Create(nameof(Duration), typeof(int), typeof(ToastView), 1500);
	public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(ToastView));

	public LayoutAlignment HorizontalLayoutAlignment { get => (LayoutAlignment)GetValue(HorizontalLayoutAlignmentProperty); set => SetValue(HorizontalLayoutAlignmentProperty, value); }
	public LayoutAlignment VerticalLayoutAlignment { get => (LayoutAlignment)GetValue(VerticalLayoutAlignmentProperty); set => SetValue(VerticalLayoutAlignmentProperty, value); }
	public int OffsetX { get => (int)GetValue(OffsetXProperty); set => SetValue(OffsetXProperty, value); }
	public int OffsetY { get => (int)GetValue(OffsetYProperty); set => SetValue(OffsetYProperty, value); }
	public int Duration { get => (int)GetValue(DurationProperty); set => SetValue(DurationProperty, value); }
	public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

	public virtual void RunPresentationAnimation()
	{
	}

	public virtual void RunDismissalAnimation()
	{
	}

	public virtual void Destroy()
	{
		BindingContext = null;
	}
}
