/*
 * Multi-binding converter that shows the target only when the first bound value is "Yes" in any
 * letter case and the second is a non-empty string; any other input collapses it, and a null or
 * empty value array leaves the target unchanged. ConvertBack returns null, so the binding is
 * one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PDXplorerDB
{
    [ValueConversion(typeof(string), typeof(Visibility))]
    class AttachmentVisibilityConverterSave : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ( values == null || values.Length == 0 ) {
                return Binding.DoNothing;
            }

            // get the first value
            string Qualifier = values[0] as string;
            // get the second value
            string Value = values[1] as string;

            // get visibility value if needed
            if ( !string.IsNullOrEmpty(Qualifier) && !string.IsNullOrEmpty(Value) &&
                    Qualifier.Equals("Yes", System.StringComparison.OrdinalIgnoreCase) ) {
                return Visibility.Visible;
            }
            
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
