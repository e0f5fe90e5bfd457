/*
 * Turns a culture name into the region named inside the parentheses of its native name, e.g.
 * "en-US" gives "English (United States)" and so "United States"; a name without such a pair is
 * returned whole.
 */
using System.Globalization;

namespace Client.Converters
{
    public class CountryNameConverter : OneWayConverterBase<string>
    {
        protected override object Convert(string value)
        {
            var region = new CultureInfo(value);
            string nativeName = region.NativeName;

            int startLocationNameIndex = nativeName.IndexOf('(');
            int endLocationNameIndex = nativeName.IndexOf(')');

            if (startLocationNameIndex >= 0 && endLocationNameIndex >= 0 && endLocationNameIndex > startLocationNameIndex)
            {
                return nativeName.Substring(
                    startLocationNameIndex + 1, endLocationNameIndex - startLocationNameIndex - 1);
            }

            return nativeName;
        }
    }
}
