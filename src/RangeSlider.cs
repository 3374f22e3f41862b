/*
 * Stacks two WPF sliders that share one Maximum, and keeps the lower value from passing the upper
 * one. A move past the other slider is not reported. Instead the value is pushed back to the other
 * slider's value, and that push raises a second ValueChanged, which reports the clamped value.
 * Both sliders keep Slider's default Minimum of zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace Rozhlas
{
    /// <summary>
    /// Two sliders over one range, the start above the end: LowerValue never passes UpperValue.
    /// Each raises its own value-changed event.
    /// </summary>
    public class RangeSlider : UserControl
    {
        readonly Slider m_lower = new Slider();
        readonly Slider m_upper = new Slider();

        public event RoutedPropertyChangedEventHandler<double> LowerValueChanged;
        public event RoutedPropertyChangedEventHandler<double> UpperValueChanged;

        public RangeSlider()
        {
            var panel = new StackPanel();
            panel.Children.Add(m_lower);
            panel.Children.Add(m_upper);
            Content = panel;
            // Maximum set to 100 replaces Slider's default of 10. Both values start at 0.
            Maximum = 100;
            m_lower.ValueChanged += (s, e) =>
            {
                // With upper at 40, dragging lower to 55 sets it back to 40. That second change
                // passes the test and raises LowerValueChanged with 40 as its new value.
                if (m_lower.Value > m_upper.Value)
                    m_lower.Value = m_upper.Value;
                else
                    LowerValueChanged?.Invoke(this, e);
            };
            m_upper.ValueChanged += (s, e) =>
            {
                if (m_upper.Value < m_lower.Value)
                    m_upper.Value = m_lower.Value;
                else
                    UpperValueChanged?.Invoke(this, e);
            };
        }

        public double Maximum
        {
            get { return m_upper.Maximum; }
            // Lowering Maximum coerces any value above it, which can raise the change events. For
            // example, with lower at 20 and upper at 50, a Maximum of 30 moves upper to 30 and
            // raises UpperValueChanged.
            set { m_lower.Maximum = m_upper.Maximum = value; }
        }

        public double LowerValue
        {
            get { return m_lower.Value; }
            set { m_lower.Value = value; }
        }

        public double UpperValue
        {
            get { return m_upper.Value; }
            set { m_upper.Value = value; }
        }
    }
}
