/*
 * A MAUI content view that loads its XAML content and exposes a bindable PaymentModel that starts
 * out null.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SyveRio.Models;

namespace SyveRio.Views;

public partial class NewPaymentCardView : ContentView
{
    public NewPaymentCardView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Registering Payment as a bindable property lets a parent page bind a PaymentModel onto this
    /// view.
    /// </summary>
    public static readonly BindableProperty PaymentProperty =
        BindableProperty.Create(
            propertyName: nameof(Payment),
            returnType: typeof(PaymentModel),
            declaringType: typeof(NewPaymentCardView),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
            });

    public PaymentModel Payment
    {
        get => (PaymentModel)GetValue(PaymentProperty);
        set => SetValue(PaymentProperty, value);
    }

    /// <summary>
    /// Hides the inherited IsVisible but reads and writes the same inherited IsVisibleProperty, so
    /// this property and the base one share a single value.
    /// </summary>
    public new bool IsVisible
    {
        get => (bool)GetValue(IsVisibleProperty);
        set => SetValue(IsVisibleProperty, value);
    }
}
