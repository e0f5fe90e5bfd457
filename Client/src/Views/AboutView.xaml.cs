namespace Client.Views
{
    public partial class AboutView
    {
        /// <summary>
        /// The view only initializes its XAML; its pivot items bind About and Feedback.
        /// </summary>
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
