/*
 * Looks up one setting record by its Key property. It builds an NHibernate equality criterion and
 * passes it to the criteria-based Find inherited from BaseDao.
 */
using System.Collections.Generic;
using System.Linq;
using Syrovio.Phone.Utils;
using NHibernate;
using NHibernate.Criterion;
using log4net;

namespace Syrovio.Phone.Daos
{
    /// <summary>
    /// 设置数据库层
    /// </summary>
    /// <typeparam name="Setting"></typeparam>
    public class SettingDao<Setting> : BaseDao<Setting> where Setting : class
    {
        /// <summary>
        /// 查找，根据名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Setting Find(string key)
        {
            IList<ICriterion> critList = new List<ICriterion>();
            critList.Add(Restrictions.Eq("Key", key));
            // With several matches only the first is returned; with none, FirstOrDefault yields
            // null.
            return Find(critList).FirstOrDefault();
        }
    }
}
