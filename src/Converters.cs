/*
 * Turns bound values into one of two brushes: the abstract base holds the pair and asks IsOn which
 * one to return. The selection converters use the default boolean test, and the percentage
 * converter overrides it with a threshold.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace UndoIt
{
    /// <summary>
    /// A filter's selected state (or a percentage) to one of two brushes.
    /// </summary>
    public abstract class SelectToBrushConverter : IValueConverter
    {
        private Brush onBrush;
        private Brush offBrush;

        protected SelectToBrushConverter(Brush _onBrush, Brush _offBrush)
        {
            onBrush = _onBrush;
            offBrush = _offBrush;
        }

        protected virtual bool IsOn(object value)
        {
            // Unboxes directly, so a null or non-bool value throws rather than picking a brush.
            return (bool)value;
        }

        /// <summary>
        /// Each instance returns the same two brush objects to every binding that uses it.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsOn(value) ? onBrush : offBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; a binding that writes back throws.
            throw new NotSupportedException();
        }
    }

    public class SelectToBorderBrushConverter : SelectToBrushConverter
    {
        public SelectToBorderBrushConverter() : base(new SolidColorBrush(Color.FromRgb(0x2B, 0x7C, 0xD3)), new SolidColorBrush(Color.FromRgb(0xE0, 0xE0, 0xE0))) { }
    }

    public class SelectToBackgroundConverter : SelectToBrushConverter
    {
        public SelectToBackgroundConverter() : base(new SolidColorBrush(Color.FromRgb(0xE3, 0xEE, 0xF9)), Brushes.Transparent) { }
    }

    public class SelectToForegroundConverter : SelectToBrushConverter
    {
        public SelectToForegroundConverter() : base(new SolidColorBrush(Color.FromRgb(0x2B, 0x7C, 0xD3)), new SolidColorBrush(Color.FromRgb(0x75, 0x75, 0x75))) { }
    }

    /// <summary>
    /// The progress text is white once the bar has passed under it, else black.
    /// </summary>
    public class PercentToColorConverter : SelectToBrushConverter
    {
        public PercentToColorConverter() : base(Brushes.White, Brushes.Black) { }

        /// <summary>
        /// With 49.9 the text stays black, and with 50 it turns white; the value must be a boxed
        /// double, since an int would fail to unbox.
        /// </summary>
        protected override bool IsOn(object value)
        {
            return (double)value >= 50;
        }
    }
}
