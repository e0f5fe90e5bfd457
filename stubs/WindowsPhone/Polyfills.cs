// Stands in for the few pieces of the Windows Phone SDK and its libraries that .NET and the
// packages used here lack: Silverlight's HttpUtility and TaskEx, and MvvmLight's DialogMessage,
// which its .NET Standard build does not have.
using System;
using System.Threading.Tasks;
using System.Windows;

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlDecode(string url)
        {
            return WebUtility.UrlDecode(url);
        }
    }
}

namespace System.Threading.Tasks
{
    public static class TaskEx
    {
        public static Task Run(Action action)
        {
            return Task.Run(action);
        }
    }
}

namespace GalaSoft.MvvmLight.Messaging
{
    public class DialogMessage
    {
        private readonly Action<MessageBoxResult> _callback;

        public string Content { get; private set; }
        public string Caption { get; set; }
        public MessageBoxButton Button { get; set; }

        public DialogMessage(string content, Action<MessageBoxResult> callback)
        {
            Content = content;
            _callback = callback;
            Button = MessageBoxButton.OK;
        }

        public void ProcessCallback(MessageBoxResult result)
        {
            if (_callback != null)
            {
                _callback(result);
            }
        }
    }
}
