/*
 * Displays caller-supplied HTML in the page's web view, and shows an alert instead if assigning
 * the source throws.
 */
using System;
using Microsoft.Maui.Controls;

namespace SyveRio.Views;

public partial class VisionMeasurementsPage : ContentPage
{
    // The route opens the page with no HTML yet.
    public VisionMeasurementsPage() : this(string.Empty) { }

    public VisionMeasurementsPage(string htmlContent)
    {
        InitializeComponent();

        // HtmlWebView is created by InitializeComponent, so this call must come after it.
        LoadVisionDetails(htmlContent);
    }

    async void LoadVisionDetails(string htmlContent)
    {
        try
        {
            HtmlWebView.Source = new HtmlWebViewSource { Html = htmlContent };
        }
        catch (Exception ex)
        {
            await DisplayAlert("خطأ", "حدث خطأ أثناء تحميل البيانات", "حسنًا");
        }
    }
}
