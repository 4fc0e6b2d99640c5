using Microsoft.Maui.Controls;
using SyveRio.Behaviors;
using SyveRio.Resources;
using SyveRio.ViewModels;
#if ANDROID
using AndroidX.Core.Util;
using Microsoft.Maui.Platform;
#endif
namespace SyveRio.Views
{
    public partial class SearchSpecialtyPage : BasePage
    {


        public SearchSpecialtyPage()
        {
            InitializeComponent();
            Title  = Display.Doctors;







        }

        private DataTemplate CreateSpecialtyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var iconFrame = new Frame
                {
                    Padding = new Thickness(0),
                    HeightRequest = 61.26,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                iconFrame.SetAppThemeColor(Microsoft.Maui.Controls.Frame.BorderColorProperty,
                    FindResource("TextColor") as Color,
                    FindResource("FrameBackgroundDark") as Color);
                iconFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                    FindResource("TextColor") as Color,
                    FindResource("FrameBackgroundDark") as Color);
                iconFrame.WidthRequest = 65.26;

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectedSpecialtyCommand", source: SearchSpecalityView));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                iconFrame.GestureRecognizers.Add(tapGesture);

                var iconButton = new ImageButton();
                iconButton.SetBinding(ImageButton.SourceProperty,
                    new Binding("Image", converter: FindResource("EmbeddedToImageSourceConverter") as IValueConverter));
                iconButton.HeightRequest = 60;
                iconButton.WidthRequest = 60;

                var tappedBehavior = new ViewTappedButtonBehavior();
                tappedBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty,
                    new Binding("BindingContext.SelectedSpecialtyCommand", source: SearchSpecalityView));
                tappedBehavior.SetBinding(ViewTappedButtonBehavior.CommandParameterProperty, new Binding("."));
                tappedBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
                iconButton.Behaviors.Add(tappedBehavior);

                iconFrame.Content = iconButton;
                container.Children.Add(iconFrame);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetAppThemeColor(Label.TextColorProperty,
                    FindResource("DarkBackgroundFrame") as Color,
                    FindResource("OfWhiteColor") as Color);
                nameLabel.FontSize = 10;
                nameLabel.WidthRequest = 90;
                nameLabel.Margin = new Thickness(-1, -5, -1, 0);
                nameLabel.FontAutoScalingEnabled = false;
                nameLabel.VerticalOptions = LayoutOptions.Start;
                nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                nameLabel.SetDynamicResource(Label.FontFamilyProperty, "AppFontFamily");
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                nameLabel.HorizontalTextAlignment = TextAlignment.Center;
                container.Children.Add(nameLabel);

                return container;
            });
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
}
}
