/*
 * Sets up the application frame and routes navigation and dialogs through the messenger. The
 * constructor creates the frame but makes it the visual root only after its first navigation
 * completes. That one-time handler then registers handlers so any code can navigate, go back or
 * show a message box by sending NavigateTo, NavigateBack or DialogMessage. Lifecycle handlers load
 * settings and count the launch on start, save settings on deactivation and closing, and flag the
 * license for re-evaluation on activation.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Client.Logging;
using Client.Messages;
using Client.Services;
using Core.Services;
using Core.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Client
{
    public partial class App
    {
        /// <summary>
        /// Hides Application.Current with a typed cast so callers reach App members without
        /// casting.
        /// </summary>
        public new static App Current { get { return (App) Application.Current; } }

        public ViewModelLocator ViewModelLocator { get { return Resources["ViewModelLocator"] as ViewModelLocator; } }

        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Keeps InitializePhoneApplication from building and hooking a second frame.
        /// </summary>
        bool _isInitialized;

        public App()
        {
            UnhandledException += OnUnhandledException;

            InitializeComponent();
            InitializePhoneApplication();
        }

        /// <summary>
        /// Calls to this method are removed from builds without the DEBUG symbol, and the body acts
        /// only while a debugger is attached.
        /// </summary>
        [Conditional("DEBUG")]
        void InitializeDebugEnvironment()
        {
            if (Debugger.IsAttached)
            {
                Current.Host.Settings.EnableFrameRateCounter = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
        }

        void OnUnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            ErrorHelper.SaveUnhandledErrorInfo(e.ExceptionObject);
        }

        void InitializePhoneApplication()
        {
            if (_isInitialized)
            {
                return;
            }

            RootFrame = new PhoneApplicationFrame();

            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += OnNavigationFailed;

            _isInitialized = true;
        }

        void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // The frame becomes the visual root only after the first page has loaded into it.
            RootVisual = RootFrame;

            // Unhooked so this setup runs once; later navigations would otherwise register the
            // messenger handlers again.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;

            Messenger.Default.Register<NavigateTo>(
                this,
                msg => RootFrame.Navigate(msg.Uri));

            Messenger.Default.Register<NavigateBack>(
                this,
                msg => RootFrame.GoBack());

            Messenger.Default.Register<DialogMessage>(
                this,
                OnDialogMessage);
        }

        void OnDialogMessage(DialogMessage msg)
        {
            MessageBoxResult result = MessageBox.Show(msg.Content, msg.Caption, msg.Button);
            // Hands the button the user pressed back to the sender's callback.
            msg.ProcessCallback(result);
        }

        void OnLaunching(object sender, LaunchingEventArgs e)
        {
            SettingsService.Instance.Load();
            // Counted after Load so the increment applies to the stored value; MainPage compares
            // this count with the reminder thresholds.
            SettingsService.Instance.Settings.LaunchCount += 1;

            new UpdateApplicationTileTask().ExecuteAsync();
            new AgentService().TryStartAgent();
        }

        void OnActivated(object sender, ActivatedEventArgs e)
        {
            LicenseHelper.NeedsReevaluation = true;
        }

        void OnDeactivated(object sender, DeactivatedEventArgs e)
        {
            SettingsService.Instance.Save();
        }

        void OnClosing(object sender, ClosingEventArgs e)
        {
            SettingsService.Instance.Save();
        }
    }

    public class ViewModelLocator
    {
        /// <summary>
        /// Each read builds a new view model, so separate bindings get separate instances.
        /// </summary>
        public ViewModels.MainViewModel Main { get { return new ViewModels.MainViewModel(); } }
        public ViewModels.SettingsViewModel Settings { get { return new ViewModels.SettingsViewModel(); } }
        public ViewModels.AboutViewModel About { get { return new ViewModels.AboutViewModel(); } }
        public ViewModels.FeedbackViewModel Feedback { get { return new ViewModels.FeedbackViewModel(); } }
    }
}
