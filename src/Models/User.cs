/*
 * A login account record: ID, username and password.
 */
namespace Syrovio.Phone.Models
{
    /// <summary>
    /// 系统用户
    /// </summary>
    public class User
    {
        public virtual int ID { get; set; }
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
    }
}
