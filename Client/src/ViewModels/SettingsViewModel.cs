using Client.Converters;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Reactive.Subjects;
using System.Reactive.Concurrency;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Net.NetworkInformation;
using Client.Services;
using Core.Services;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using Microsoft.Phone.Tasks;
using GalaSoft.MvvmLight.Messaging;
using System.Linq.Expressions;
using System.Reactive.Threading.Tasks;
using Client.Messages;
using Core;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Windows.Threading;
using Microsoft.Phone.Info;
using NLog;
using Client.Logging;
using System.Windows.Controls;

namespace Client.ViewModels
{
    public class SettingsViewModel
    {
        /// <summary>
        /// Shared singleton, so this view model reads and edits the same settings object as the
        /// rest of the app.
        /// </summary>
        private readonly SettingsService _settingsService = SettingsService.Instance;

        public Core.Services.Settings Settings { get; private set; }
        public IList<string> Countries { get; private set; }

        public SettingsViewModel()
        {
            // Exposes the service's own settings object, so bindings edit it directly rather than
            // a copy held here.
            this.Settings = _settingsService.Settings;
            // Region list bound by the settings page; its contents come from CountryHelper.
            this.Countries = CountryHelper.SupportedRegions;
        }
    }
}
