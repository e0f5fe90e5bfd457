/*
 * Maps true to Visible and false to Collapsed. Any non-bool value, including null, yields
 * Collapsed.
 */
using System;
using System.Windows;

namespace Client.Converters
{
    public class BooleanToVisibilityConverter : OneWayConverterBase<bool>
    {
        protected override object Convert(bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override object Fallback(object value)
        {
            return Visibility.Collapsed;
        }
    }
}
