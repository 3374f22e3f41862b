/*
 * Draws a vertical level meter as a stack of fixed-height coloured blocks that fill from the
 * bottom up in proportion to a 0–1 value. Value is clamped by coercion, and any change to it or to
 * the three brushes triggers a fresh render.
 */
using System.Windows;
using System.Windows.Media;




namespace Rozhlas.Objects {
  public class BlockBar : FrameworkElement {




    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
      typeof(double),
      typeof(BlockBar),
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, null, CoerceValue));




    public double Value {
      get => (double)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }




    public static readonly DependencyProperty HighColorProperty = DependencyProperty.Register("HighColor",
      typeof(Brush),
      typeof(BlockBar),
      new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.AffectsRender));




    public Brush HighColor {
      get => (Brush)GetValue(HighColorProperty);
      set => SetValue(HighColorProperty, value);
    }




    public static readonly DependencyProperty MiddleColorProperty = DependencyProperty.Register("MiddleColor",
      typeof(Brush),
      typeof(BlockBar),
      new FrameworkPropertyMetadata(Brushes.Yellow, FrameworkPropertyMetadataOptions.AffectsRender));




    public Brush MiddleColor {
      get => (Brush)GetValue(MiddleColorProperty);
      set => SetValue(MiddleColorProperty, value);
    }




    public static readonly DependencyProperty LowColorProperty = DependencyProperty.Register("LowColor",
      typeof(Brush),
      typeof(BlockBar),
      new FrameworkPropertyMetadata(Brushes.Green, FrameworkPropertyMetadataOptions.AffectsRender));




    public Brush LowColor {
      get => (Brush)GetValue(LowColorProperty);
      set => SetValue(LowColorProperty, value);
    }




    /// <summary>
    /// Coercion runs before Value is stored, so negatives and NaN become 0 and anything above 1
    /// (including positive infinity) becomes 1.
    /// </summary>
    private static object CoerceValue(DependencyObject element, object value) {
      var num = (double)value;
      if (num < 0 || double.IsNaN(num))
        return 0.0;

      return num > 1 ? 1 : num;
    }




    protected override void OnRender(DrawingContext drawingContext) {
      const double blockHeight = 12;
      const double blockOffset = 4;

      var rs = RenderSize;
      var d = rs.Height - 1;
      var t = blockHeight + blockOffset;
      // The number of blocks is how many 16-unit slots fit the height, rounded down. Below 16
      // units of height it is zero and nothing is drawn.
      var c = (int)(rs.Height / t);
      var st = 0.0;
      for (var i = 0; i < c; ++i) {
        // Block i represents the level (i+1)/c and is drawn only when Value exceeds it. For
        // example, a height of 100 gives c=6, and Value 0.5 draws the blocks for 1/6 and 2/6 but
        // not the one for 3/6.
        st = (i + 1.0) / c;
        if (Value <= st)
          continue;

        // Blocks stack upward from the bottom edge, each one 16 units above the previous.
        var rect = new Rect(0, d - (i + 1) * t, rs.Width, blockHeight);
        var brush = st >= 0.8 ? HighColor : (st >= 0.55 ? MiddleColor : LowColor);
        drawingContext.DrawRectangle(brush, null, rect);
      }
    }
  }
}
