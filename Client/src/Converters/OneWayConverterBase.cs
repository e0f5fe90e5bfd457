using System;
using System.Windows.Data;
using System.Globalization;

namespace Client.Converters
{
    /// <summary>
    /// Base for one-way converters: typed input goes to Convert(T), anything else goes to Fallback,
    /// and binding back throws.
    /// </summary>
    public abstract class OneWayConverterBase<T> : IValueConverter
    {
        /// <summary>
        /// Converts <see cref="T"/> to <see cref="object"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Converted value.</returns>
        protected abstract object Convert(T value);

        /// <summary>
        /// Modifies the source data before passing it to the target for display in the UI.
        /// </summary>
        /// <param name="value">The source data being passed to the target.</param>
        /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the target dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture information of the converter.</param>
        /// <returns>
        /// The value to be passed to the target dependency property.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or mistyped value fails the "is T" test and goes to Fallback; for a value
            // type such as bool, null never reaches Convert(T).
            return value is T ? Convert((T)value) : Fallback(value);
        }

        /// <summary>
        /// Fallback if value is not <see cref="T"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Fallback value.</returns>
        protected virtual object Fallback(object value)
        {
            // Default fallback is null; subclasses override it when the target property needs a
            // concrete value.
            return null;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">The target data being passed to the source.</param>
        /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the source object.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture information of the converter.</param>
        /// <returns>
        /// The value to be passed to the source object.
        /// </returns>
        /// <exception cref="System.NotSupportedException">Not supported.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two-way bindings using these converters throw when the target writes back.
            throw new NotSupportedException();
        }
    }
}
