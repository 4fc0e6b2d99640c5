/*
 * Label subclass adding a bindable MaxLines integer, which defaults to 1 and takes one-way
 * bindings by default.
 */
using Microsoft.Maui.Controls;

namespace SyveRio.Controls
{
    public class CustomLabel : Label
    {
        public static readonly BindableProperty MaxLinesProperty = BindableProperty.Create(nameof(MaxLines), typeof(int), typeof(CustomLabel), 1, BindingMode.OneWay);

        public int MaxLines
        {
            get => (int)GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }
    }
}
