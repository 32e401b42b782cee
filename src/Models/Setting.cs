/*
 * One stored key/value pair of system settings, found by its Key.
 */
namespace Syrovio.Phone.Models
{
    /// <summary>
    /// 系统设置
    /// </summary>
    public class Setting
    {
        public virtual int ID { get; set; }
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }
    }
}
