/*
 * Data model for a discount time period, with classification constants for its Type and Week
 * fields. Every property is virtual, so a proxy subclass can override it.
 */
using System;


namespace Syrovio.Phone.Models
{
    /// <summary>
    /// 折扣时段
    /// 主要用于工作时段、非工作时段、及各种假期时段
    /// </summary>
    public class DiscountPeriod
    {
        /// <summary>
        /// Type is compared against these string values, so stored data must use exactly these
        /// texts.
        /// </summary>
        public const string TYPE_EVERYDAY = "每天";
        public const string TYPE_WEEK = "每周";
        public const string TYPE_DATE = "指定日期";

        /// <summary>
        /// Holds the value for Monday, for use in Week.
        /// </summary>
        public const string WEEK_MONDAY = "星期一";
        public virtual int ID { get; set; }
        public virtual string Type { get; set; }    // 每天、每周、指定日期
        public virtual string Code { get; set; }    // 代码，主要把时段分类，例如工作、非工作、元旦、国庆等
        public virtual string Week { get; set; }
        public virtual DateTime Date { get; set; }
        /// <summary>
        /// Stored as DateTime even though only the time of day may be meant. Two start/end pairs
        /// allow two ranges per period.
        /// </summary>
        public virtual DateTime StartTime1 { get; set; }
        public virtual DateTime EndTime1 { get; set; }
        public virtual DateTime StartTime2 { get; set; }
        public virtual DateTime EndTime2 { get; set; }
        public virtual int UnitTime { get; set; }   // 单位时间(默认60秒)
        public virtual decimal UnitRate { get; set; }    // 单位费用(元)
    }
}
