/*
 * Draws a star rating as a row of labels. Every bindable property shares one change callback that
 * rebuilds the whole row, and the constructor builds it once with the defaults: five empty orange
 * stars of size 14. Each rebuild replaces Content with a new layout rather than updating the old
 * labels.
 */
namespace SyveRio.Controls
{
    /// <summary>
    /// A row of Amount stars, the first CurrentValue of them filled, in AccentColor.
    /// </summary>
    public class SimpleRatingControl : ContentView
    {
        public static readonly BindableProperty AmountProperty =
            BindableProperty.Create(nameof(Amount), typeof(int), typeof(SimpleRatingControl), 5, propertyChanged: OnChanged);

        public static readonly BindableProperty CurrentValueProperty =
            BindableProperty.Create(nameof(CurrentValue), typeof(int), typeof(SimpleRatingControl), 0, propertyChanged: OnChanged);

        public static readonly BindableProperty SpacingProperty =
            BindableProperty.Create(nameof(Spacing), typeof(double), typeof(SimpleRatingControl), 0d, propertyChanged: OnChanged);

        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(SimpleRatingControl), Colors.Orange, propertyChanged: OnChanged);

        public static readonly BindableProperty StarSizeProperty =
            BindableProperty.Create(nameof(StarSize), typeof(double), typeof(SimpleRatingControl), 14d, propertyChanged: OnChanged);

        public SimpleRatingControl()
        {
            Draw();
        }

        public int Amount
        {
            get => (int)GetValue(AmountProperty);
            set => SetValue(AmountProperty, value);
        }

        public int CurrentValue
        {
            get => (int)GetValue(CurrentValueProperty);
            set => SetValue(CurrentValueProperty, value);
        }

        public double Spacing
        {
            get => (double)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        public Color AccentColor
        {
            get => (Color)GetValue(AccentColorProperty);
            set => SetValue(AccentColorProperty, value);
        }

        public double StarSize
        {
            get => (double)GetValue(StarSizeProperty);
            set => SetValue(StarSizeProperty, value);
        }

        /// <summary>
        /// Runs once for each property change, so setting all five properties in XAML can rebuild
        /// the row up to five times; only the last row built stays.
        /// </summary>
        static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SimpleRatingControl)bindable).Draw();
        }

        void Draw()
        {
            var stars = new HorizontalStackLayout { Spacing = Spacing };
            // An Amount of 0 or less gives an empty row. A CurrentValue above Amount fills every
            // star, and a CurrentValue of 0 or less fills none. For example, Amount 5 with
            // CurrentValue 3 gives ★★★☆☆.
            for (var i = 0; i < Amount; i++)
            {
                stars.Add(new Label { Text = i < CurrentValue ? "★" : "☆", TextColor = AccentColor, FontSize = StarSize });
            }
            Content = stars;
        }
    }
}
