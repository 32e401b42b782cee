/*
 * Reads and updates Setting rows through the DAO taken from the application manager singleton when
 * the service is constructed.
 */
using System.Collections.Generic;
using Syrovio.Phone.Managers;
using Syrovio.Phone.Daos;
using Syrovio.Phone.Models;

namespace Syrovio.Phone.Services
{
    public class SettingService
    {
        /// <summary>
        /// 设置数据库访问层接口
        /// </summary>
        private SettingDao<Setting> settingDao = AppManager.GetInstance().SettingDao;

        /// <summary>
        /// 获取全部设置
        /// </summary>
        /// <returns></returns>
        public IList<Setting> GetAllSettings()
        {
            return settingDao.GetAll();
        }

        /// <summary>
        /// 更新设置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void UpdateSetting(string key, string value)
        {
            // No row is created for a new key: the value is set on whatever Find returns and then
            // updated, so the key must already exist.
            Setting setting = settingDao.Find(key);
            setting.Value = value;
            settingDao.Update(setting);
        }
    }
}
