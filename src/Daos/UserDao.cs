/*
 * Looks up a user record whose Username and Password properties equal the given values, using the
 * criteria-based Find inherited from BaseDao.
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
    /// 系统用户数据库层
    /// </summary>
    /// <typeparam name="User"></typeparam>
    public class UserDao<User> : BaseDao<User> where User : class
    {
        /// <summary>
        /// 查找，根据用户名和密码
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public User Find(string username, string password)
        {
            IList<ICriterion> critList = new List<ICriterion>();
            critList.Add(Restrictions.Eq("Username", username));
            critList.Add(Restrictions.Eq("Password", password));
            // The first match is returned, or null when nothing matches; UserService treats any
            // non-null result as a successful check.
            return Find(critList).FirstOrDefault();
        }
    }
}
