/*
 * Exposes three commands for a feedback page: rating the app in the marketplace, composing an
 * email to a fixed address and opening a feedback website in the browser. Each task is launched
 * through PhoneHelper.ExecuteTask.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Tasks;
using Core;

namespace Client.ViewModels
{
    public class FeedbackViewModel : ViewModelBase
    {
        public RelayCommand RateCommand { get; private set; }
        public RelayCommand SendFeedbackCommand { get; private set; }
        public RelayCommand OpenUservoiceCommand { get; private set; }

        public FeedbackViewModel()
        {
            this.RateCommand = new RelayCommand(Rate);
            this.SendFeedbackCommand = new RelayCommand(SendFeedback);
            this.OpenUservoiceCommand = new RelayCommand(OpenUservoice);
        }

        private void OpenUservoice()
        {
            PhoneHelper.ExecuteTask(() =>
                {
                    var task = new WebBrowserTask();
                    task.Uri = new Uri("http://feedback.example", UriKind.Absolute);
                    task.Show();
                });
        }

        private static void Rate()
        {
            PhoneHelper.ExecuteTask(() => new MarketplaceReviewTask().Show());
        }

        private static void SendFeedback()
        {
            var mailTo = new EmailComposeTask();
            // Recipient and subject are literals here rather than being read from Shared.
            mailTo.To = "feedback@mail.example";
            mailTo.Subject = "Papercut for Windows Phone feedback";

            PhoneHelper.ExecuteTask(mailTo.Show);
        }
    }
}
