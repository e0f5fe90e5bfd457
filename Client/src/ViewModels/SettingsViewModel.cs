/*
 * Exposes the SettingsService singleton's Settings object and the supported region list for
 * binding. Both are read once at construction, so later replacement of either source is not
 * reflected.
 */
using System.Collections.Generic;
using Core;
using Core.Services;

namespace Client.ViewModels
{
    public class SettingsViewModel
    {
        private readonly SettingsService _settingsService = SettingsService.Instance;

        public Core.Services.Settings Settings { get; private set; }
        public IList<string> Countries { get; private set; }

        public SettingsViewModel()
        {
            this.Settings = _settingsService.Settings;
            this.Countries = CountryHelper.SupportedRegions;
        }
    }
}
