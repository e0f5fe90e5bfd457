// Starts the daily-image service stand-in alone: dotnet run -- [url], by default
// http://127.0.0.1:5080. Point the client's web proxy at it.
using System;
using System.Threading.Tasks;

namespace ImageService
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var server = await ImageServer.StartAsync(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
            Console.WriteLine("Image service stand-in listening on {0}", server.Address);

            // Ctrl+C or SIGTERM stops it.
            await server.WaitForShutdownAsync();
            await server.DisposeAsync();
        }
    }
}
