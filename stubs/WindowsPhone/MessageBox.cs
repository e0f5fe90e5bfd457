// Stands in for the Windows Phone SDK's MessageBox: it prints caption and text and returns the
// answer of the person at the phone.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
    }

    public static class MessageBox
    {
        /// <summary>
        /// Host member: the person at the phone, given text, caption and buttons. Unset, OK boxes
        /// are answered OK and OK/Cancel boxes Cancel.
        /// </summary>
        public static Func<string, string, MessageBoxButton, MessageBoxResult> Responder { get; set; }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[MessageBox] {0}: {1}", caption, messageBoxText);

            var responder = Responder;
            if (responder != null)
            {
                return responder(messageBoxText, caption, button);
            }

            return button == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}
