/*
 * Backs an about page. It exposes the app version parsed from the assembly name, license flags,
 * and commands that open web pages, a marketplace detail page and a bundled changelog. The version
 * is computed once in a static initializer and shared by the instance and static properties, so
 * ErrorHelper's report uses the same string.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Tasks;
using Client.Services;
using System.Reflection;
using Core;
using System.IO;
using System.Windows;
using System.Windows.Resources;

namespace Client.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        private static readonly string _version = GetAppVersion();

        public RelayCommand FollowCaltavelCommand { get; private set; }
        public RelayCommand FollowPapercutCommand { get; private set; }
        public RelayCommand BuyCommand { get; private set; }
        public RelayCommand ViewChangelogCommand { get; private set; }

        public static string VersionStatic
        {
            get
            {
                return _version;
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
        }

        public static readonly string IsPaidVersionPropertyName = "IsPaidVersion";
        private bool _isPaidVersion;
        public bool IsPaidVersion
        {
            get
            {
                return _isPaidVersion;
            }

            // Raises change notification on every assignment, even when the value does not change.
            private set
            {
                _isPaidVersion = value;
                RaisePropertyChanged(IsPaidVersionPropertyName);
            }
        }

        public static readonly string CanBuyPropertyName = "CanBuy";
        private bool _canBuy;
        public bool CanBuy
        {
            get
            {
                return _canBuy;
            }

            private set
            {
                _canBuy = value;
                RaisePropertyChanged(CanBuyPropertyName);
            }
        }
        
        public AboutViewModel()
        {
            this.FollowCaltavelCommand = new RelayCommand(FollowCaltavel);
            this.FollowPapercutCommand = new RelayCommand(FollowPapercut);
            this.BuyCommand = new RelayCommand(Buy);
            this.ViewChangelogCommand = new RelayCommand(ViewChangelog);

            // Defaults correspond to a trial: buying is offered and the paid flag is off.
            CanBuy = true;
            IsPaidVersion = false;
        }

        private static void ViewChangelog()
        {
            // Reads the whole changelog resource and shows it in a single message box.
            StreamResourceInfo resource = Application.GetResourceStream(new Uri(@"Resources\changelog.txt", UriKind.Relative));
            using (var stream = resource.Stream)
            {
                using(var sr = new StreamReader(stream))
                {
                    string text = sr.ReadToEnd();
                    MessageBox.Show(text, "Changelog", MessageBoxButton.OK);
                }
            }
        }

        private void UpdateLicenseInfo(bool isTrial)
        {
            // Keeps the two flags opposite: a trial can buy and is not paid, and a full license is
            // paid and cannot buy.
            CanBuy = isTrial;
            IsPaidVersion = !isTrial;
        }

        private static void Buy()
        {
            MarketplaceDetailTask task = new MarketplaceDetailTask();
            task.ContentType = MarketplaceContentType.Applications;
            // Opens the marketplace page for the product id held in Shared.
            task.ContentIdentifier = Shared.PaidVersionId;

            PhoneHelper.ExecuteTask(task.Show);
        }

        private static void FollowPapercut()
        {
            PhoneHelper.ExecuteTask(() =>
                {
                    var task = new WebBrowserTask();
                    task.Uri = new Uri("http://twitter.com/example_app");
                    task.Show();
                });
        }

        private static void FollowCaltavel()
        {
            PhoneHelper.ExecuteTask(() =>
                {
                    var task = new WebBrowserTask();
                    task.Uri = new Uri("http://twitter.com/example_author");
                    task.Show();
                });
        }

        private static string GetAppVersion()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var fullName = assembly.FullName;
            var data = fullName.Split(',');
            if (data.Length >= 2)
            {
                var versionData = data[1];
                var versionItems = versionData.Split('=');
                if (versionItems.Length == 2)
                {
                    var version = versionItems[1];
                    var versionNumbers = version.Split('.');
                    if (versionNumbers.Length >= 2)
                    {
                        return string.Format("{0}.{1}", versionNumbers[0], versionNumbers[1]);
                    }
                }
            }

            return string.Empty;
        }
    }
}
