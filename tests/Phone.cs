using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using ImageService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The phone around the tests: the image service stand-in as the process's web proxy, the
    /// Shared/ShellContent folder the phone makes for every app, and the UI thread.
    /// </summary>
    public sealed class Phone : IAsyncLifetime
    {
        public ImageServer Server { get; private set; }

        public async Task InitializeAsync()
        {
            Server = await ImageServer.StartAsync("http://127.0.0.1:0");
            UseService();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory("Shared/ShellContent");
            }
        }

        public async Task DisposeAsync()
        {
            WebRequest.DefaultWebProxy = null;
            await Server.DisposeAsync();
        }

        public void UseService()
        {
            WebRequest.DefaultWebProxy = new WebProxy(Server.Address);
        }

        /// <summary>
        /// Points the client at a port where nothing listens, until the result is disposed.
        /// </summary>
        public IDisposable Unreachable()
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            return new Restore(UseService);
        }

        /// <summary>
        /// Runs work on the UI thread, as the phone runs page code, and hands back its result.
        /// </summary>
        public static Task<T> OnUi<T>(Func<T> work)
        {
            var result = new TaskCompletionSource<T>();
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try { result.SetResult(work()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task;
        }

        /// <summary>
        /// Answers message boxes as the person at the phone would, noting the texts asked, until
        /// the result is disposed.
        /// </summary>
        public static IDisposable Answer(MessageBoxResult answer, List<string> asked = null)
        {
            MessageBox.Responder = (text, caption, button) =>
            {
                if (asked != null) asked.Add(text);
                return answer;
            };
            return new Restore(() => MessageBox.Responder = null);
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action _restore;
            public Restore(Action restore) { _restore = restore; }
            public void Dispose() { _restore(); }
        }
    }

    [CollectionDefinition("Phone", DisableParallelization = true)]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
    }
}
