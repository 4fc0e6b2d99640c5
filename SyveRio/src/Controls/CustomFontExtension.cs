/*
 * Supplies a font family name from XAML, picking one name when the language setting is Arabic and
 * another otherwise.
 */
using Microsoft.Maui.Controls.Xaml;

namespace SyveRio.Controls;

public class CustomFontExtension : IMarkupExtension
{
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        if (Helpers.Settings.Language == Shared.LanguageType.Arabic)
            return "Ducowheadlinearbic";
        else
            return "Coheadlineltengkish";
    }
}
