// The host example: it does the phone's part for the app's background agent and no more. It
// creates the agent process's Application and the Shared/ShellContent folder the phone makes for
// every app, reads the agent's assembly and type from the app's WMAppManifest.xml, invokes the
// agent for the periodic task "PeriodicTileTask", waits for NotifyComplete and prints the primary
// tile's background. The app's own settings decide what the agent does.
// The image service's address comes from the IMAGE_SERVICE_URL setting (an environment variable),
// which becomes the process's web proxy.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public static class Program
    {
        public static async Task<int> Main()
        {
            var imageService = Environment.GetEnvironmentVariable("IMAGE_SERVICE_URL");
            if (!string.IsNullOrEmpty(imageService))
            {
                WebRequest.DefaultWebProxy = new WebProxy(imageService);
            }

            await RunPeriodicTaskAsync();
            var tile = (StandardTileData)ShellTile.ActiveTiles.First().Data;
            Console.WriteLine("Primary tile background: {0}", tile == null ? "(not updated)" : tile.BackgroundImage.ToString());
            return tile == null ? 1 : 0;
        }

        /// <summary>
        /// Invokes the agent the manifest names for PeriodicTileTask and returns once it has
        /// notified completion.
        /// </summary>
        public static async Task RunPeriodicTaskAsync()
        {
            if (Application.Current == null)
            {
                new Application();
            }

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory("Shared/ShellContent");
            }

            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            var agentElement = manifest.Descendants("BackgroundServiceAgent").First();
            var agentType = Assembly.Load((string)agentElement.Attribute("Source")).GetType((string)agentElement.Attribute("Type"), true);
            var agent = (ScheduledTaskAgent)Activator.CreateInstance(agentType);

            await agent.Invoke(new PeriodicTask("PeriodicTileTask")).WaitAsync(TimeSpan.FromMinutes(1));
        }
    }
}
