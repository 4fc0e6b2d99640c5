/*
 * Shared base for content pages: after loading its XAML, it switches the display culture to Arabic
 * or English to match the language setting.
 */
using SyveRio.Helpers;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BasePage : ContentPage
{
    public BasePage()
    {
        try
        {
            InitializeComponent();
            Display.Culture = Settings.IsArabic
                ? Display.Culture.ToArabic()
                : Display.Culture.ToEnglish();

            // Arabic lays the page out right to left.
            FlowDirection = Settings.IsArabic
                ? FlowDirection.RightToLeft
                : FlowDirection.LeftToRight;
        }
        catch(Exception) { }
    }
}
