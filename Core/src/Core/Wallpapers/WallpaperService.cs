/*
 * Downloads the daily background image for each supported region and turns every response into a
 * Wallpaper. GetWallpapers creates one Market per region code and feeds the markets through
 * SelectFromAsyncEventPattern, so a single WebClient serves all requests one after another. Each
 * Market travels as user state so that its completion can be matched back to its region. Parsing
 * reads the response headers: the ETag looks up or fills a per-instance image cache, so an
 * identical image returned for several regions is decoded only once. Credit and hotspot headers
 * are URL-decoded into the credit and tips. The tile task also calls GetWallpaperUri on its own to
 * build a request URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Media.Imaging;
using Core.Reactive;
using Core.Services;

namespace Core.Wallpapers
{
    public class WallpaperService
    {
        /// <summary>
        /// Keyed by ETag; it lasts as long as this service instance and nothing here ever removes
        /// entries.
        /// </summary>
        private readonly IDictionary<string, BitmapImage> _imageCache = new Dictionary<string, BitmapImage>();

        public Uri GetWallpaperUri(string marketName, int dayOffset)
        {
            // dayOffset is placed after a minus sign, so 1 gives dateOffset=-1, the previous day;
            // marketName fills mkt.
            return
                new Uri(
                    string.Format(
                        "http://appserver.m.bing.net/BackgroundImageService/TodayImageService.svc/GetTodayImage?dateOffset=-{0}&urlEncodeHeaders=true&osName=wince&osVersion=7.10&orientation=480x800&deviceName=WP7Device&mkt={1}",
                        dayOffset, marketName));
        }

        public IObservable<IOperationResult<Wallpaper>> GetWallpapers(int dayOffset)
        {
            // One client can serve every region only because each request starts after the
            // previous one has completed.
            var client = new WebClient();

            // Create observable sequence.
            return CountryHelper.SupportedRegions.Select(x => new Market(x))
                .SelectFromAsyncEventPattern<Market, Wallpaper, OpenReadCompletedEventHandler, OpenReadCompletedEventArgs>(
                    run: market =>
                    {
                        var wallpaperUri = GetWallpaperUri(market.Name, dayOffset);
                        // The Market is passed as user state and comes back on the completed args
                        // for ParseWallpaperResponse.
                        client.OpenReadAsync(wallpaperUri, market);
                    },
                    conversion: handler => new OpenReadCompletedEventHandler((s, e) => handler(s, e)),
                    subscribe: x => client.OpenReadCompleted += x,
                    unsubscribe: x => client.OpenReadCompleted -= x,
                    getResult: x => ParseWallpaperResponse(x.Result, client.ResponseHeaders, DateTime.Today.AddDays(-dayOffset), x.UserState as Market),
                    getException: x => x.Error,
                    getIsCancelled: x => x.Cancelled);
        }

        /// <summary>
        /// dateTime is supplied by the caller, which passes the local date of the requested day.
        /// </summary>
        private Wallpaper ParseWallpaperResponse(Stream imageStream, WebHeaderCollection responseHeaders, DateTime dateTime, Market market)
        {
            // A missing ETag yields null, which turns off caching for this response.
            var eTag = TryDecodeHeader(responseHeaders["ETag"]);
            var bitmapImage = GetCachedImage(eTag);
            // On a cache hit the downloaded stream is closed unread.
            if(bitmapImage == null)
            {
                bitmapImage = GetImageFromStream(imageStream);
                CacheImage(eTag, bitmapImage);
            }
            else
            {
                imageStream.Close();
            }

            var credit = TryDecodeHeader(responseHeaders["Image-Info-Credit"]);
            // Every header whose name starts with Image-Info-Hotspot- becomes a tip, in the order
            // AllKeys lists them.
            var tips = responseHeaders.AllKeys.Where(x => x.StartsWith("Image-Info-Hotspot-"));

            return new Wallpaper(bitmapImage,
                                 market,
                                 dateTime,
                                 credit,
                                 tips.Select(x => TryDecodeHeader(responseHeaders[x])).ToArray(),
                                 eTag);
        }

        private BitmapImage GetCachedImage(string etag)
        {
            // A null key is skipped because Dictionary does not accept null keys.
            if (etag == null) return null;

            BitmapImage image;
            if (!_imageCache.TryGetValue(etag, out image)) return null;

            return image;
        }

        private void CacheImage(string etag, BitmapImage image)
        {
            if (etag == null) return;
            _imageCache[etag] = image;
        }

        private static BitmapImage GetImageFromStream(Stream stream)
        {
            var bitmapImage = new BitmapImage();
            // None turns off delayed creation, so the image decodes inside SetSource and the
            // stream can be closed straight afterwards.
            bitmapImage.CreateOptions = BitmapCreateOptions.None;
            bitmapImage.SetSource(stream);
            stream.Close();
            return bitmapImage;
        }

        private static string TryDecodeHeader(string source)
        {
            // URL-decoding matches the urlEncodeHeaders=true flag in the request URL.
            return source == null ? null : HttpUtility.UrlDecode(source);
        }
    }
}
