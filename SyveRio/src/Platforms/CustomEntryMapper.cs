/*
 * Handler mapping action that restyles a CustomEntry on Android. It builds a GradientDrawable from
 * the entry's corner radius, border thickness, border color and optional background color,
 * converting sizes to pixels through the handler's context. It then makes that drawable the
 * EditText background and pads every side by 10 units. Other view types pass through untouched,
 * and any exception is swallowed, so a failure leaves the control without the custom look.
 */
using SyveRio.Controls.EntryControl;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Android.Graphics.Drawables;

namespace SyveRio.Platforms
{
    public static class CustomEntryMapper
    {
        public static void Map(IElementHandler handler, IElement view)
        {
            try
            {
                if (view is CustomEntry entry)
                {
                    // A handler that is not an EntryHandler makes this cast throw, which ends up
                    // in the empty catch below.
                    var entryHandler = (Microsoft.Maui.Handlers.EntryHandler)handler;

                    // Buat background drawable
                    var background = new GradientDrawable();
                    // The result is null when the handler has no MauiContext, and in that case the
                    // corner radius is skipped.
                    var value = handler.MauiContext?.Context.ToPixels(entry.CornerRadius);

                    if (value != null)
                    {
                        // The cast through int drops the fraction, e.g. 10.5 pixels becomes a
                        // radius of 10.
                        background.SetCornerRadius((float)(int)value);
                    }

                    // With no MauiContext, casting the null result to int throws, which the catch
                    // absorbs.
                    background.SetStroke(
                        (int)handler.MauiContext?.Context.ToPixels(entry.BorderThickness),
                        Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(entry.BorderColor)
                    );

                    // With no BackgroundColor, no fill is set and only the stroke is drawn.
                    if (entry.BackgroundColor != null)
                    {
                        background.SetColor(Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(entry.BackgroundColor));
                    }

                    // Apply ke EditText
                    var editText = entryHandler.PlatformView;
                    if (editText == null) return;
                    Microsoft.Maui.Controls.Platform.ViewExtensions.SetBackground(editText, background);

                    // The padding is 10 units converted to pixels, e.g. 20 pixels on each side at
                    // a density of 2.
                    var padding = handler.MauiContext?.Context.ToPixels(10);
                    editText?.SetPadding((int)padding, (int)padding, (int)padding, (int)padding);
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
