/*
 * Turns a Market into its flag image at /Images/Flags/<Name>.png. It returns null when the name is
 * not among the supported regions, so no image is shown.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using Core;
using Core.Wallpapers;

namespace Client.Converters
{
    public class MarketFlagConverter : OneWayConverterBase<Market>
    {
        protected override object Convert(Market value)
        {
            if (!CountryHelper.SupportedRegions.Contains(value.Name))
            {
                return null;
            }

            var path = String.Format("/Images/Flags/{0}.png", value.Name);

            return new BitmapImage(new Uri(path, UriKind.Relative));
        }
    }
}
