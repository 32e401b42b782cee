/*
 * Caches every stored setting in a dictionary when constructed, answers reads from that cache
 * only, and writes each change to both the cache and the setting service.
 */
using System;
using System.Collections.Generic;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;

namespace Syrovio.Phone.Managers
{
    public class AppSettingsManager
    {
        private Dictionary<String, String> settingDict = new Dictionary<string,string>();
        private SettingService settingService = AppManager.GetInstance().SettingService;

        public AppSettingsManager()
        {
            IList<Setting> settings = settingService.GetAllSettings();
            foreach (Setting setting in settings)
            {
                // Add throws on a repeated key, so duplicate stored settings abort construction.
                settingDict.Add(setting.Key, setting.Value);
            }
        }

        public String GetSetting(String key)
        {
            // A key that was neither loaded nor later updated throws KeyNotFoundException.
            return settingDict[key];
        }

        public void UpdateSetting(String key, String value)
        {
            settingDict[key] = value;
            settingService.UpdateSetting(key, value);
        }

        public void UpdateSettings(Dictionary<String, String> settings)
        {
            foreach (String key in settings.Keys)
            {
                UpdateSetting(key, settings[key].ToString());
            }
        }

    }
}
