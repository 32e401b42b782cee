/*
 * Checks a username and password against the stored users through the UserDao taken from the
 * AppManager singleton, and answers with true or false.
 */
using log4net;
using Syrovio.Phone.Utils;
using Syrovio.Phone.Managers;
using Syrovio.Phone;
using Syrovio.Phone.Daos;
using Syrovio.Phone.Models;

namespace Syrovio.Phone.Services
{
    /// <summary>
    /// The DAO is fetched when each instance is created, so AppManager must already hold its
    /// UserDao at that point.
    /// </summary>
    public class UserService
    {
        /// <summary>
        /// 系统用户数据库访问层接口
        /// </summary>
        private UserDao<User> userDao = AppManager.GetInstance().UserDao;

        /// <summary>
        /// 根据用户名和密码查询系统用户
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool AuthorizeUser(string username, string password)
        {
            User user = userDao.Find(username, password);
            // Any matching record counts as authorized; a null result, meaning nothing matched,
            // gives false.
            if (user != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
