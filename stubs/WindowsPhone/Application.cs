// Stands in for the Windows Phone SDK's application object (System.Windows.Application and its
// companions). The XAML runtime is not rebuilt: LoadComponent loads nothing.
using System.IO;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public ResourceDictionary Resources { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; private set; }

        public Application()
        {
            Resources = new ResourceDictionary();
            Host = new SilverlightHost();
            Current = this;
        }

        /// <summary>
        /// Opens a file of the app package, that is the output folder; null when it is absent.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var relativePath = uriResource.OriginalString.Replace('\\', '/').TrimStart('/');
            // The URI is joined to the output folder as a plain relative path; Silverlight
            // resolves an assembly-qualified ";component/" URI inside the named assembly, but this
            // lookup treats that part as a literal folder name.
            var path = Path.Combine(AppContext.BaseDirectory, relativePath);
            return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path)) : null;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }

        /// <summary>
        /// Raises UnhandledException for an exception thrown on the UI thread, as the phone does.
        /// </summary>
        internal static void RaiseUnhandledException(Exception exception)
        {
            var application = Current;
            var handler = application == null ? null : application.UnhandledException;
            if (handler == null)
            {
                Console.Error.WriteLine("Unhandled exception on the UI thread: {0}", exception);
                return;
            }

            // Handled is never read afterwards. The phone closes the app when a handler leaves it
            // false, but here the UI thread goes on to its next item.
            handler(application, new ApplicationUnhandledExceptionEventArgs(exception));
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }

        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }
    }

    public class ResourceDictionary
    {
        private readonly Collections.Generic.Dictionary<object, object> _items = new Collections.Generic.Dictionary<object, object>();

        public object this[object key]
        {
            get
            {
                object value;
                return _items.TryGetValue(key, out value) ? value : null;
            }
            set { _items[key] = value; }
        }
    }

    public class Deployment
    {
        public static readonly Deployment Current = new Deployment();

        public Dispatcher Dispatcher { get; private set; }

        private Deployment()
        {
            Dispatcher = new Dispatcher();
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; private set; }

        public SilverlightHost()
        {
            Settings = new Settings();
        }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public Stream Stream { get; private set; }

        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }
    }
}
