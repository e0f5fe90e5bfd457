using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Tasks;

using System.Resources;


namespace TileUpdateAgent
{
    public class ScheduledAgent : ScheduledTaskAgent
    {
        /// <remarks>
        /// ScheduledAgent constructor, initializes the UnhandledException handler
        /// </remarks>
        static volatile bool _isInitialized;
        public ScheduledAgent()
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
                // The handler is attached through the dispatcher, and the static flag makes later
                // instances skip this, so it is attached only once.
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    // subscribe to unhandled exception events
                    Application.Current.UnhandledException += OnUnhandledException;
                });
            }
        }

        /// <summary>
        /// Code to execute on Unhandled Exceptions
        /// </summary>
        private void OnUnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Agent that runs a scheduled task
        /// </summary>
        /// <param name="task">
        /// The invoked task
        /// </param>
        /// <remarks>
        /// This method is called when a periodic or resource intensive task is invoked
        /// </remarks>
        protected override void OnInvoke(ScheduledTask task)
        {
            // Settings are loaded before the tile task is created, so the update can read them.
            Core.Services.SettingsService.Instance.Load();

            var updateTileTask = new Core.Tasks.UpdateApplicationTileTask();
            // NotifyComplete runs only inside this continuation, after the tile work ends either
            // way; calling it before then would end the agent while the update is still running.
            updateTileTask.ExecuteAsync().ContinueWith(t =>
            {
                // Marking the fault handled keeps the failed task's exception from surfacing
                // unobserved, so a failed tile refresh never stops the agent from reaching
                // NotifyComplete.
                if (t.IsFaulted)
                {
                    // Handle exception.
                    t.Exception.Handle(ex => true);
                }

                // Inform the operating system that the task is complete.
                NotifyComplete();
            });
        }
    }
}
