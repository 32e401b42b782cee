using System;
 

namespace Syrovio.Phone.Models
{
    /// <summary>
    /// A dialing area with its code, type and up to two rates, each rate held both as an ID and as
    /// an object.
    /// </summary>
    public class PhoneArea
    {
        /// <summary>
        /// Values for Type. The list below names only the first three.
        /// </summary>
        public const int TYPE_LOCAL = 0; //本地
        public const int TYPE_DOMESTIC = 1; //国内长途
        public const int TYPE_OVERSEAS = 2; //国际长途
        public const int TYPE_IP = 3; //IP

        public PhoneArea(){}

        public virtual int ID { get; set; }

        /// <summary>
        /// 区号
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// 地区名
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public virtual int Type { get; set; }

        /// <summary>
        /// 费率ID
        /// </summary>
        public virtual int PhoneRateID { get; set; }

        /// <summary>
        /// 费率ID2
        /// </summary>
        public virtual int PhoneRateID2 { get; set; }

        /// <summary>
        /// 费率
        /// </summary>
        public virtual PhoneRate PhoneRate { get; set; }

        /// <summary>
        /// 费率2
        /// </summary>
        public virtual PhoneRate PhoneRate2 { get; set; }

        /// <summary>
        /// 优惠时段
        /// </summary>
        public virtual string DiscountPeriodCode { get; set; }

        /// <summary>
        /// There is no entry for TYPE_IP, so a search here for type 3 finds nothing. The array is
        /// public and static, so every caller shares it.
        /// </summary>
        public static PhoneAreaType[] types = new PhoneAreaType[] { 
                new PhoneAreaType(TYPE_LOCAL, "本地网"),
                new PhoneAreaType(TYPE_DOMESTIC, "国内长途"),
                new PhoneAreaType(TYPE_OVERSEAS, "国际长途")
        };   
    }
}
