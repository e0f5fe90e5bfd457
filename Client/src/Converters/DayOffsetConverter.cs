/*
 * Formats a day count as a Chinese "days ago" label, e.g. 3 becomes "3天前".
 */
namespace Client.Converters
{
    public class DayOffsetConverter : OneWayConverterBase<int>
    {
        protected override object Convert(int value)
        {
            return string.Format("{0}天前", value);
        }
    }
}
