/*
 * Maps true to Collapsed and false to Visible. Any non-bool value, including null, yields Visible.
 */
using System;
using System.Windows;

namespace Client.Converters
{
    public class InverseBooleanToVisibilityConverter : OneWayConverterBase<bool>
    {
        protected override object Convert(bool value)
        {
            return value ? Visibility.Collapsed : Visibility.Visible;
        }

        protected override object Fallback(object value)
        {
            return Visibility.Visible;
        }
    }
}
