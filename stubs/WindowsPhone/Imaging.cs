// Stands in for the Windows Phone SDK's bitmaps (System.Windows.Media.Imaging) and picture
// library (Microsoft.Xna.Framework.Media): decoding and JPEG encoding hand on to ImageSharp.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions
    {
        None = 0,
        DelayCreation = 2,
        IgnoreImageCache = 8,
        BackgroundCreation = 16,
    }

    public abstract class BitmapSource
    {
        internal Image<Rgba32> Pixels { get; set; }

        public int PixelWidth
        {
            get { return Pixels == null ? 0 : Pixels.Width; }
        }

        public int PixelHeight
        {
            get { return Pixels == null ? 0 : Pixels.Height; }
        }

        public void SetSource(Stream streamSource)
        {
            Pixels = Image.Load<Rgba32>(streamSource);
        }
    }

    public class BitmapImage : BitmapSource
    {
        public Uri UriSource { get; private set; }
        public BitmapCreateOptions CreateOptions { get; set; }

        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            // The URI is only stored. The SDK loads and decodes the image from it, but here
            // nothing is loaded, so PixelWidth and PixelHeight stay 0 and CreateOptions has no
            // effect.
            UriSource = uriSource;
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            Pixels = source.Pixels.Clone();
        }
    }

    public static class Extensions
    {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (var image = bitmap.Pixels.Clone(x => x.Resize(targetWidth, targetHeight)))
            {
                image.SaveAsJpeg(targetStream, new JpegEncoder { Quality = quality });
            }
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        /// <summary>
        /// Host member: where saved pictures go, the "Saved Pictures" folder of the user's
        /// Pictures folder unless the host or a test points it elsewhere.
        /// </summary>
        public static string SavedPicturesFolder { get; set; }

        static MediaLibrary()
        {
            var pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (string.IsNullOrEmpty(pictures))
            {
                pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures");
            }

            SavedPicturesFolder = Path.Combine(pictures, "Saved Pictures");
        }

        public void SavePicture(string name, Stream source)
        {
            // The SDK's SavePicture returns the saved Picture; this one returns nothing and writes
            // a file instead.
            Directory.CreateDirectory(SavedPicturesFolder);
            using (var file = File.Create(Path.Combine(SavedPicturesFolder, name)))
            {
                source.CopyTo(file);
            }
        }
    }
}
