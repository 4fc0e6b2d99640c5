/*
 * Returns the compatibility renderer attached to a MAUI VisualElement. If none exists, it creates
 * one using the current Android activity as its context and attaches it to the element, so
 * repeated calls for the same element return the same renderer.
 */
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace SyveRio.Platforms.Android
{
    static class PlatformExtension
    {
        public static IVisualElementRenderer GetOrCreateRenderer(this VisualElement bindable)
        {
            var renderer = global::Microsoft.Maui.Controls.Compatibility.Platform.Android.Platform.GetRenderer(bindable);

            if (renderer == null)
            {
                // Use the current activity as the renderer's context
                renderer = global::Microsoft.Maui.Controls.Compatibility.Platform.Android.Platform.CreateRendererWithContext(bindable,
                    global::Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);
                // Attaching the renderer lets the next GetRenderer call find it, so a second
                // renderer is not created for the element.
                global::Microsoft.Maui.Controls.Compatibility.Platform.Android.Platform.SetRenderer(bindable, renderer);
            }

            return renderer;
        }
    }
}
