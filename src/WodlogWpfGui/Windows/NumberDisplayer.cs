/*
 * Formats bound numbers for one-way display.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WodlogWpfGui
{
    /// <summary>
    /// Converts numbers to "N1" format.
    /// </summary>
    public class NumberDisplayer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // N1 gives one decimal with group separators, so 1234.56 shows as "1,234.6" in
            // English; it uses the thread's culture, not the culture argument.
            return String.Format("{0:N1}", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
