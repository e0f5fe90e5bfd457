/*
 * Schedules or removes the periodic background task, found by its fixed name, that updates the
 * tile; both calls do nothing on low-memory devices.
 */
using System;
using Core;
using Core.Services;
using Microsoft.Phone.Scheduler;

namespace Client.Services
{
    public class AgentService
    {
        static readonly string _taskName = "PeriodicTileTask";
        readonly SettingsService _settingsService = SettingsService.Instance;

        public void TryStartAgent()
        {
            if (LowMemoryHelper.IsLowMemoryDevice)
            {
                return;
            }

            // Removing any existing task first lets Add register a fresh one under the same name.
            TryStopAgent();

            if (!_settingsService.Settings.DisplayImageAtTheFrontTile)
            {
                return;
            }

            var task = new PeriodicTask(_taskName) {Description = "Task to update the tile"};
            try
            {
                ScheduledActionService.Add(task);
                TransientStorage.Instance.TileAgentWasDisabledOnLaunch = false;
            }
            catch (InvalidOperationException)
            {
                TransientStorage.Instance.TileAgentWasDisabledOnLaunch = true;
            }
        }

        public void TryStopAgent()
        {
            if (LowMemoryHelper.IsLowMemoryDevice)
            {
                return;
            }

            if (ScheduledActionService.Find(_taskName) != null)
            {
                ScheduledActionService.Remove(_taskName);
            }
        }
    }
}
