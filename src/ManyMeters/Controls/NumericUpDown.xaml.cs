/*
 * Implements a numeric spin box whose Value changes by typing, arrow keys, the mouse wheel or
 * press-and-hold up and down buttons, and every one of these paths clamps it to Minimum–Maximum. A
 * Value change redraws the text as a whole number, and each text edit is parsed back into Value.
 * The _isUpdatingText flag breaks the loop between those two directions. A DispatcherTimer repeats
 * the button step from mouse down until mouse up or until the pointer leaves the button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ManyMeters.Controls
{
    public partial class NumericUpDown : UserControl
    {
        /// <summary>
        /// Raised while this control writes Text or Value itself. Typing 12.7 sets Value with the
        /// flag up, so OnValueChanged leaves the text alone; without it the box would be rewritten
        /// to 13 in the middle of typing.
        /// </summary>
        private bool _isUpdatingText = false;
        private DispatcherTimer? _repeatTimer;
        private Action? _repeatAction;

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// BindsTwoWayByDefault lets a binding on Value push edits back to its source without
        /// Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(0.0, OnMinMaxChanged));

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(100.0, OnMinMaxChanged));

        public double Increment
        {
            get => (double)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register(nameof(Increment), typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(1.0));

        public NumericUpDown()
        {
            InitializeComponent();

            ValueTextBox.PreviewTextInput += OnPreviewTextInput;
            ValueTextBox.TextChanged += OnTextChanged;
            ValueTextBox.LostFocus += OnTextBoxLostFocus;
            ValueTextBox.PreviewKeyDown += OnPreviewKeyDown;
            ValueTextBox.PreviewMouseWheel += OnPreviewMouseWheel;

            UpButton.PreviewMouseLeftButtonDown += (s, e) => StartRepeat(() => IncreaseValue());
            UpButton.PreviewMouseLeftButtonUp += (s, e) => StopRepeat();
            UpButton.MouseLeave += (s, e) => StopRepeat();

            DownButton.PreviewMouseLeftButtonDown += (s, e) => StartRepeat(() => DecreaseValue());
            DownButton.PreviewMouseLeftButtonUp += (s, e) => StopRepeat();
            DownButton.MouseLeave += (s, e) => StopRepeat();

            // Shows the initial Value, because the default 0 never raises a change callback.
            UpdateTextBox();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumericUpDown nud)
            {
                nud.UpdateTextBox();
            }
        }

        /// <summary>
        /// Re-clamps when either bound moves: Value 80 with Maximum lowered to 50 becomes 50.
        /// </summary>
        private static void OnMinMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumericUpDown nud)
            {
                nud.CoerceValueIfNeeded();
            }
        }

        private void CoerceValueIfNeeded()
        {
            if (Value < Minimum) Value = Minimum;
            else if (Value > Maximum) Value = Maximum;
        }

        private void UpdateTextBox()
        {
            if (_isUpdatingText) return;
            _isUpdatingText = true;
            // F0 shows a whole number, so Value 12.7 appears as 13 while Value keeps its fraction.
            ValueTextBox.Text = Value.ToString("F0");
            _isUpdatingText = false;
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsValidInput(e.Text);
        }

        private bool IsValidInput(string text)
        {
            foreach (char c in text)
            {
                // Checks each character on its own, so text like "1-2" can be typed; it then fails
                // TryParse and leaves Value unchanged.
                if (!char.IsDigit(c) && c != '-' && c != '.')
                    return false;
            }
            return true;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isUpdatingText) return;

            if (double.TryParse(ValueTextBox.Text, out double newValue))
            {
                _isUpdatingText = true;
                // Math.Clamp requires Minimum ≤ Maximum. Typing 150 with Maximum 100 sets Value to
                // 100, but the box keeps showing 150 until focus leaves.
                Value = Math.Clamp(newValue, Minimum, Maximum);
                _isUpdatingText = false;
            }
        }

        /// <summary>
        /// Both branches end by rewriting the text from Value, turning leftover text such as 150 or
        /// an empty box into the stored value.
        /// </summary>
        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(ValueTextBox.Text, out _))
            {
                UpdateTextBox();
            }
            else
            {
                CoerceValueIfNeeded();
                UpdateTextBox();
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                IncreaseValue();
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                DecreaseValue();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Steps once per event whatever the size of Delta, and a zero Delta steps down.
            // Marking the event handled keeps a scrolling parent from scrolling too.
            if (e.Delta > 0)
                IncreaseValue();
            else
                DecreaseValue();
            e.Handled = true;
        }

        private void IncreaseValue()
        {
            // Stops at Maximum rather than wrapping: Value 98, Increment 5 and Maximum 100 give
            // 100.
            Value = Math.Min(Value + Increment, Maximum);
        }

        private void DecreaseValue()
        {
            Value = Math.Max(Value - Increment, Minimum);
        }

        private void StartRepeat(Action action)
        {
            _repeatAction = action;
            // Steps once at the press, so a quick click moves exactly one Increment before the
            // timer fires.
            _repeatAction?.Invoke();

            // The first tick comes after 400 ms and cuts the interval to 50 ms, so a held button
            // steps at 0, 400, 450, 500 ms and onward.
            _repeatTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };
            _repeatTimer.Tick += OnRepeatTimerTick;
            _repeatTimer.Start();
        }

        private void OnRepeatTimerTick(object? sender, EventArgs e)
        {
            if (_repeatTimer != null && _repeatTimer.Interval.TotalMilliseconds > 50)
            {
                _repeatTimer.Interval = TimeSpan.FromMilliseconds(50);
            }
            _repeatAction?.Invoke();
        }

        private void StopRepeat()
        {
            if (_repeatTimer != null)
            {
                _repeatTimer.Stop();
                // Dropping the timer means the next press starts again with the 400 ms delay.
                _repeatTimer.Tick -= OnRepeatTimerTick;
                _repeatTimer = null;
            }
            _repeatAction = null;
        }
    }
}
