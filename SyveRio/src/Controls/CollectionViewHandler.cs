using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Devices;
using System.Windows.Input;

#if ANDROID
using Android.Views;
using AndroidX.RecyclerView.Widget;
#endif

namespace SyveRio.Controls
{
    internal class ImageSourceValidator : IImageSourceValidator
    {
        public Task<bool> IsImageSourceValidAsync(ImageSource source)
        {
            // https://github.com/dotnet/maui/issues/14621#issuecomment-1655126007
            return Task.FromResult(false);
        }
    }

    public class ExtendedCollectionView : CollectionView
    {
        public static readonly BindableProperty ScrollToItemWithConfigProperty =
            BindableProperty.Create("ScrollToItemWithConfig", typeof(IConfigurableScrollItem), typeof(ExtendedCollectionView), null, BindingMode.Default, propertyChanged: OnScrollToItemWithConfigPropertyChanged);

        public ExtendedCollectionView()
        {
            Scrolled += (s, e) =>
            {
                if (ScrolledCommand?.CanExecute(e) == true)
                    ScrolledCommand.Execute(e);
            };

        }

        public IConfigurableScrollItem ScrollToItemWithConfig
        {
            get { return (IConfigurableScrollItem)GetValue(ScrollToItemWithConfigProperty); }
            set { SetValue(ScrollToItemWithConfigProperty, value); }
        }

        
        public static readonly BindableProperty ScrolledCommandProperty = BindableProperty.Create(
            propertyName: "ScrolledCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(ExtendedCollectionView),
            defaultValue: null,
            BindingMode.OneWay
);

        public ICommand ScrolledCommand
        {
            get { return (ICommand)GetValue(ScrolledCommandProperty); }
            set { SetValue(ScrolledCommandProperty, value); }
        }

        static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {

        }

        static void OnScrollToItemWithConfigPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                return;

            var elem = bindable as ExtendedCollectionView;
            if (elem != null)
            {
                if (newValue is IGroupScrollItem groupItem)
                {
                    if (groupItem.Config == null)
                        groupItem.Config = new ScrollToConfiguration();

                    elem.ScrollTo(groupItem, groupItem.GroupValue, groupItem.Config.ScrollToPosition, groupItem.Config.Animated);
                    return;
                }

                if (newValue is IScrollItem scrollItem)
                {
                    if (scrollItem.Config == null)
                        scrollItem.Config = new ScrollToConfiguration();

                    elem.ScrollTo(scrollItem, null, scrollItem.Config.ScrollToPosition, scrollItem.Config.Animated);
                    return;
                }
            }
        }
    }

    public class ScrollToConfiguration
    {
        public ScrollToPosition ScrollToPosition { get; set; }
        public bool Animated { get; set; } = true;
    }
}
