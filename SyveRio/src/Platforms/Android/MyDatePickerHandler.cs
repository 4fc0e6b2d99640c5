/*
 * Gives Android date pickers a transparent background once the handler connects, so the picker
 * draws over whatever sits behind it.
 */
using AiForms.Dialogs;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

using Color = Android.Graphics.Color;

namespace SyveRio.Platforms.Android
{
    public class MyDatePickerHandler : DatePickerHandler
    {
        protected override void ConnectHandler(MauiDatePicker platformView)
        {
            base.ConnectHandler(platformView);
            // A GradientDrawable filled with transparent colour draws nothing, so it hides the
            // platform's default background look.
            var gradientBackground = new GradientDrawable();
            gradientBackground.SetColor(Color.Transparent.ToArgb());
            ((View)platformView).SetBackground(gradientBackground);
        }
    }
}
