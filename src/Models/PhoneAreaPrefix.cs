/*
 * Holds one dialing prefix: its ID, the prefix code, and a type saying what replaces the stripped
 * prefix.
 */
namespace Syrovio.Phone.Models
{
    /// <summary>
    /// 拨号前缀
    /// </summary>
    public class PhoneAreaPrefix
    {
        public virtual int ID { get; set; }
        public virtual string Code { get; set; }    // 前缀，如IP拨号前缀
        public virtual int Type { get; set; }       // 1:去掉前缀后补国内长途“0”，2:补国际长途“00”
    }
}
