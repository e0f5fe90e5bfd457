/*
 * Re-encodes a BitmapImage as a JPEG in memory and stores it in the phone's media library under
 * the given file name.
 */
using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Media;

namespace Client.Services
{
    public class MediaLibraryService
    {
        public void SavePicture(BitmapImage image, string fileName)
        {
            using (var ms = new MemoryStream())
            {
                var bitmap = new WriteableBitmap(image);
                // Writes at the source's own pixel size, with orientation 0 and JPEG quality 95.
                bitmap.SaveJpeg(ms, image.PixelWidth, image.PixelHeight, 0, 95);
                ms.Flush();
                // Rewinds the stream so the media library reads the JPEG from its first byte
                // rather than from the end of what was written.
                ms.Seek(0, SeekOrigin.Begin);

                var library = new MediaLibrary();
                library.SavePicture(fileName, ms);
            }
        }
    }
}
