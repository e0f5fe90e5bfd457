// Stands in for the daily-image service (BackgroundImageService/TodayImageService.svc/GetTodayImage)
// that WallpaperService and TileService ask. It serves the images of its data folder: for each day
// offset and market, the image bytes with an ETag computed from them, and the credit and hotspot
// tips URL-encoded in Image-Info-Credit and Image-Info-Hotspot-1..n. Anything else gets 404.
// The client reaches it as its web proxy, so the code's own address stays as it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ImageService
{
    public sealed class ImageServer : IAsyncDisposable
    {
        private const string ServicePath = "/BackgroundImageService/TodayImageService.svc/GetTodayImage";

        private readonly WebApplication _app;
        private readonly Dictionary<string, Entry> _entries;

        public Uri Address { get; private set; }

        private ImageServer(WebApplication app, Dictionary<string, Entry> entries)
        {
            _app = app;
            _entries = entries;
        }

        /// <summary>
        /// Starts the service on url (port 0 takes a free port) with the data folder beside the
        /// program.
        /// </summary>
        public static async Task<ImageServer> StartAsync(string url)
        {
            var entries = LoadEntries(Path.Combine(AppContext.BaseDirectory, "data"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);

            var app = builder.Build();
            var server = new ImageServer(app, entries);
            app.Run(server.HandleAsync);
            await app.StartAsync();

            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            server.Address = new Uri(address);
            return server;
        }

        public Task WaitForShutdownAsync()
        {
            return _app.WaitForShutdownAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        private async Task HandleAsync(HttpContext context)
        {
            Entry entry;
            var dayOffset = context.Request.Query["dateOffset"].ToString().TrimStart('-');
            var market = context.Request.Query["mkt"].ToString();
            if (context.Request.Path != ServicePath || !_entries.TryGetValue(dayOffset + "/" + market, out entry))
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }

            var headers = context.Response.Headers;
            headers["ETag"] = entry.ETag;
            headers["Image-Info-Credit"] = WebUtility.UrlEncode(entry.Credit);
            for (int i = 0; i < entry.Tips.Length; i++)
            {
                headers["Image-Info-Hotspot-" + (i + 1)] = WebUtility.UrlEncode(entry.Tips[i]);
            }

            context.Response.ContentType = "image/png";
            await context.Response.Body.WriteAsync(entry.Image);
        }

        /// <summary>
        /// index.tsv holds one line per day offset and market: offset, market, image file, credit,
        /// then the tips, tab-separated. Markets may share an image file.
        /// </summary>
        private static Dictionary<string, Entry> LoadEntries(string dataFolder)
        {
            var images = new Dictionary<string, byte[]>();
            var entries = new Dictionary<string, Entry>();
            foreach (var line in File.ReadAllLines(Path.Combine(dataFolder, "index.tsv")))
            {
                if (line.Length == 0 || line.StartsWith("#")) continue;

                var fields = line.Split('\t');
                byte[] image;
                if (!images.TryGetValue(fields[2], out image))
                {
                    image = File.ReadAllBytes(Path.Combine(dataFolder, fields[2]));
                    images.Add(fields[2], image);
                }

                entries[fields[0] + "/" + fields[1]] = new Entry
                {
                    Image = image,
                    ETag = "\"" + Convert.ToHexString(SHA256.HashData(image)).ToLowerInvariant() + "\"",
                    Credit = fields[3],
                    Tips = fields.Skip(4).ToArray(),
                };
            }

            return entries;
        }

        private class Entry
        {
            public byte[] Image;
            public string ETag;
            public string Credit;
            public string[] Tips;
        }
    }
}
