/*
 * Read-only record of one downloaded wallpaper. It holds the decoded image, its market and date,
 * the credit and tips decoded from response headers, and the response ETag stored as Tag.
 */
using System;
using System.Windows.Media.Imaging;

namespace Core.Wallpapers
{
    public class Wallpaper
    {
        public BitmapImage Image { get; private set; }
        public Market Market { get; private set; }
        public DateTime Date { get; private set; }
        public string Credit { get; private set; }
        public string[] Tips { get; private set; }
        public string Tag { get; private set; }

        public Wallpaper(BitmapImage image, Market market, DateTime date, string credit, string[] tips, string tag)
        {
            Image = image;
            Market = market;
            Date = date;
            Credit = credit;
            Tips = tips;
            Tag = tag;
        }
    }
}
