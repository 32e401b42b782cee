/*
 * Stores and queries PhoneBill records through DAOs taken from the AppManager singleton, and
 * prices a bill from its called number. The constructor loads the area prefixes, the phone areas,
 * the default local, domestic and overseas areas, and all discount periods. It groups the periods
 * by Code into date, weekday and everyday dictionaries and keeps all of these for the life of the
 * instance. Calculate normalizes the called number with the prefixes and picks the area with the
 * longest matching code. It then charges the area's first rate, with discounts, plus its second
 * rate if present. SoftwareReceiver calls IsPhoneBillExist before CreatePhoneBill to skip
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Syrovio.Phone.Daos;
using Syrovio.Phone.Managers;
using Syrovio.Phone.Models;
using NHibernate.Criterion;

namespace Syrovio.Phone.Services
{
    public class PhoneBillService
    {
        private AppManager appManager = AppManager.GetInstance();

        private PhoneBillDao<PhoneBill> phoneBillDao;
        private PhoneAreaPrefixDao<PhoneAreaPrefix> phoneAreaPrefixDao;
        private PhoneAreaDao<PhoneArea> phoneAreaDao;
        private DiscountPeriodDao<DiscountPeriod> discountPeriodDao;

        /// <summary>
        /// Loaded once in the constructor; later changes to these tables are not seen by this
        /// instance.
        /// </summary>
        private IList<PhoneAreaPrefix> phoneAreaPrefixes;
        private IList<PhoneArea> phoneAreas;
        /// <summary>
        /// Keyed by DiscountPeriod.Code. Each list keeps the order GetAll returned, and the first
        /// matching period in it wins.
        /// </summary>
        private Dictionary<string, IList<DiscountPeriod>> discountPeriodEverydayDict;
        private Dictionary<string, IList<DiscountPeriod>> discountPeriodWeekDict;
        private Dictionary<string, IList<DiscountPeriod>> discountPeriodDateDict;
        private PhoneArea defaultLocalPhoneArea;
        private PhoneArea defaultDomesticPhoneArea;
        private PhoneArea defaultOverseasPhoneArea;
        /// <summary>
        /// Static, so every instance shares one generator for the ID suffix.
        /// </summary>
        private static Random rd = new Random();

        public PhoneBillService()
        {
            phoneBillDao = appManager.PhoneBillDao;
            phoneAreaPrefixDao = appManager.PhoneAreaPrefixDao;
            phoneAreaDao = appManager.PhoneAreaDao;
            discountPeriodDao = appManager.DiscountPeriodDao;

            phoneAreaPrefixes = phoneAreaPrefixDao.GetAll();
            phoneAreas = phoneAreaDao.GetAll();

            discountPeriodEverydayDict = new Dictionary<string, IList<DiscountPeriod>>();
            discountPeriodWeekDict = new Dictionary<string, IList<DiscountPeriod>>();
            discountPeriodDateDict = new Dictionary<string, IList<DiscountPeriod>>();

            IList<DiscountPeriod> list = discountPeriodDao.GetAll();
            foreach (DiscountPeriod dp in list)
            {
                // A period whose Type is none of the three constants is loaded but never placed in
                // a dictionary, so it is never applied.
                if (dp.Type == DiscountPeriod.TYPE_EVERYDAY)
                {
                    if (!discountPeriodEverydayDict.ContainsKey(dp.Code))
                    {
                        discountPeriodEverydayDict[dp.Code] = new List<DiscountPeriod>();
                    }
                    discountPeriodEverydayDict[dp.Code].Add(dp);
                }
                else if (dp.Type == DiscountPeriod.TYPE_WEEK)
                {
                    if (!discountPeriodWeekDict.ContainsKey(dp.Code))
                    {
                        discountPeriodWeekDict[dp.Code] = new List<DiscountPeriod>();
                    }
                    discountPeriodWeekDict[dp.Code].Add(dp);
                }
                else if (dp.Type == DiscountPeriod.TYPE_DATE)
                {
                    if (!discountPeriodDateDict.ContainsKey(dp.Code))
                    {
                        discountPeriodDateDict[dp.Code] = new List<DiscountPeriod>();
                    }
                    discountPeriodDateDict[dp.Code].Add(dp);
                }
            }

            defaultLocalPhoneArea = phoneAreaDao.GetDefault(PhoneArea.TYPE_LOCAL);
            defaultDomesticPhoneArea = phoneAreaDao.GetDefault(PhoneArea.TYPE_DOMESTIC);
            defaultOverseasPhoneArea = phoneAreaDao.GetDefault(PhoneArea.TYPE_OVERSEAS);
        }

        /// <summary>
        /// 新建話單
        /// </summary>
        /// <param name="phoneBill"></param>
        public void CreatePhoneBill(PhoneBill phoneBill)
        {
            // 計算ID
            DateTime now = DateTime.Now;
            int n = 10;
            // The ID is 19 characters: the start time as yyMMddHHmmss, the current millisecond
            // padded to three digits, three random digits and a trailing P. For the padding,
            // millisecond 7 gives 1007, then "007". No check for an existing ID is made here.
            phoneBill.ID = phoneBill.CallStartTime.ToString("yyMMddHHmmss")
                + (now.Millisecond + 1000).ToString().Substring(1, 3)
                + rd.Next(n).ToString() + rd.Next(n).ToString() + rd.Next(n).ToString()
                + "P";
            phoneBill.CreatedAt = now;
            phoneBillDao.Save(phoneBill);
        }

        /// <summary>
        /// 更新话单
        /// </summary>
        /// <param name="phoneBill"></param>
        public void UpdatePhoneBill(PhoneBill phoneBill)
        {
            phoneBillDao.Update(phoneBill);
        }

        /// <summary>
        /// 检查指定話單是否已存在
        /// </summary>
        /// <param name="phoneBill"></param>
        /// <returns></returns>
        public bool IsPhoneBillExist(PhoneBill phoneBill)
        {
            IList<ICriterion> criterions = new List<ICriterion>();
            // A bill counts as a duplicate when caller, start time, called number and duration all
            // match. Money and area are not compared.
            criterions.Add(Restrictions.Eq("CallNumber", phoneBill.CallNumber));
            criterions.Add(Restrictions.Eq("CallStartTime", phoneBill.CallStartTime));
            criterions.Add(Restrictions.Eq("CalledNumber", phoneBill.CalledNumber));
            criterions.Add(Restrictions.Eq("CallTimeSpan", phoneBill.CallTimeSpan));

            return this.phoneBillDao.Find(criterions).Count != 0;
        }

        /// <summary>
        /// 查询话单
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="callNumber"></param>
        /// <returns></returns>
        public IList<PhoneBill> Find(DateTime startTime, DateTime endTime, string callNumber)
        {
            IList<ICriterion> criterions = new List<ICriterion>();
            // The start is inclusive and the end exclusive.
            criterions.Add(Restrictions.Ge("CallStartTime", startTime));
            criterions.Add(Restrictions.Lt("CallStartTime", endTime));
            // The explicit IsNull branch keeps bills that were never sent, because a SQL not-equal
            // comparison against NULL is not true. Only bills whose SendResult equals RESULT_FAIL
            // are dropped.
            criterions.Add(Restrictions.Or(
                Restrictions.IsNull("SendResult"),
                Restrictions.Not(Restrictions.Eq("SendResult", Sender.RESULT_FAIL))
            ));

            // An empty callNumber means no caller filter.
            if (callNumber.Length > 0)
            {
                criterions.Add(Restrictions.Eq("CallNumber", callNumber));
            }

            return this.phoneBillDao.Find(criterions);
        }

        /// <summary>
        /// 查找指定时间之后固定的最近30条
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public IList<PhoneBill> FindLatest(DateTime startTime, DateTime endTime)
        {
            IList<ICriterion> criterions = new List<ICriterion>();
            criterions.Add(Restrictions.Ge("CreatedAt", startTime));
            IList<Order> orders = new List<Order>();
            // Sorted newest first by CreatedAt; the 1 and 30 passed to Find bound the returned
            // page.
            orders.Add(new Order("CreatedAt", false));

            return this.phoneBillDao.Find(criterions, orders, 1, 30);
        }

        /// <summary>
        /// 查询话单
        /// </summary>
        /// <returns></returns>
        public IList<PhoneBill> GetUnSended()
        {
            IList<ICriterion> criterions = new List<ICriterion>();
            criterions.Add(Restrictions.Eq("IsSended", false));

            return this.phoneBillDao.Find(criterions);
        }

        /// <summary>
        /// 计算话费
        /// </summary>
        /// <param name="phoneBill"></param>
        public void Calculate(PhoneBill phoneBill)
        {
            // 计算被叫区域
            string calledNumber = GetStandardCalledNumber(phoneBill.CalledNumber);
            PhoneArea phoneArea = GetPhoneArea(calledNumber);
            // Overwrites whatever area a receiver stored with the looked-up area name. It also
            // sets PhoneRate, which ServerSender then sends as the call type in place of the area.
            phoneBill.CalledArea = phoneArea.Name;
            phoneBill.PhoneRate = phoneArea.PhoneRate;
            phoneBill.Money = GetMoney(phoneBill, phoneArea, phoneArea.PhoneRate);
            // A second rate adds its own charge on top. Discount periods only ever replace the
            // first rate's charge.
            if (phoneArea.PhoneRate2 != null)
            {
                phoneBill.Money += GetMoney(phoneBill, phoneArea, phoneArea.PhoneRate2);
            }
        }

        #region 辅助方法

        /// <summary>
        /// 获取标准格式的被叫号码（0+国家代码+区号+本地号码）
        /// </summary>
        /// <param name="calledNumber"></param>
        /// <returns></returns>
        private string GetStandardCalledNumber(string calledNumber)
        {
            // Only the first prefix, in list order, that starts the number is used. Type 2 adds a
            // 00 lead, type 1 adds a 0, and any other type just strips the prefix. For example,
            // prefix 179 of type 1 turns 17910123 into 010123.
            foreach (PhoneAreaPrefix phoneAreaPrefix in phoneAreaPrefixes)
            {
                if (calledNumber.IndexOf(phoneAreaPrefix.Code) == 0)
                {
                    calledNumber = calledNumber.Substring(phoneAreaPrefix.Code.Length);
                    if (phoneAreaPrefix.Type == 2)
                    {
                        // 国家代码的 “00” 引导符号
                        calledNumber = "00" + calledNumber;
                    }
                    else if (phoneAreaPrefix.Type == 1)
                    {
                        // 区号的 “0” 引导符号
                        calledNumber = "0" + calledNumber;
                    }
                    break;
                }
            }

            return calledNumber;
        }

        /// <summary>
        /// 根据被叫号码获取被叫区域
        /// </summary>
        /// <param name="calledNumber"></param>
        /// <returns></returns>
        private PhoneArea GetPhoneArea(string calledNumber)
        {
            int maxCodeLength = 0;
            PhoneArea calledPhoneArea = null;
            // The longest code that starts the number wins, and between equal lengths the earlier
            // area keeps it. For example, with codes 0 and 010, the number 0105551234 picks 010.
            // Areas with a null code are skipped.
            foreach (PhoneArea phoneArea in phoneAreas)
            {
                if (phoneArea.Code != null)
                {
                    int phoneAreaCodeLength = phoneArea.Code.Length;
                    if (calledNumber.Length >= phoneAreaCodeLength // 被叫号码长度 >= 分区代码长度
                        && calledNumber.Substring(0, phoneAreaCodeLength) == phoneArea.Code // 被叫号码开始部分 = 分区代码
                        && phoneAreaCodeLength > maxCodeLength // 分区代码长度> 前面的分区代码的最大长度
                    )
                    {
                        maxCodeLength = phoneAreaCodeLength;
                        calledPhoneArea = phoneArea;
                    }
                }
            }

            if (calledPhoneArea == null)
            {
                // When no code matches, the default local area is used.
                calledPhoneArea = defaultLocalPhoneArea;
            }

            return calledPhoneArea;
        }

        /// <summary>
        /// 计算话费
        /// </summary>
        /// <param name="phoneBill"></param>
        /// <param name="phoneArea"></param>
        /// <param name="phoneRate"></param>
        /// <returns></returns>
        private decimal GetMoney(PhoneBill phoneBill, PhoneArea phoneArea, PhoneRate phoneRate)
        {
            int callTimeSpan = phoneBill.CallTimeSpan;
            decimal money = new decimal(0);
            int n = 0;
            bool isMatch = false;

            // 优惠时段的话费与费率无关，只计入第一费率，第二费率照常计算
            string discountPeriodCode = phoneRate == phoneArea.PhoneRate ? GetDiscountPeriodCode(phoneArea) : null;
            if (discountPeriodCode != null)
            {
                // The time of day as a number, e.g. 14:05:09 gives 140509, so windows compare as
                // plain integers.
                int callStartTimeInt = Convert.ToInt32((phoneBill.CallStartTime).ToString("HHmmss"));

                // 计算前，先等于号码区域默认优惠时段
                if (discountPeriodDateDict.ContainsKey(discountPeriodCode))
                {
                    IList<DiscountPeriod> discountPeriods = discountPeriodDateDict[discountPeriodCode];
                    foreach (DiscountPeriod discountPeriod in discountPeriods)
                    {
                        // Date periods match on calendar day only. They take precedence, then
                        // weekday periods, then everyday periods, and each later kind is tried
                        // only if the earlier kind found no match.
                        if ((discountPeriod.Date).ToString("yyyyMMdd").Equals(phoneBill.CallStartTime.ToString("yyyyMMdd")))
                        {
                            //匹配优惠时段
                            isMatch = IsInDiscountPeriod(callStartTimeInt, discountPeriod);
                            if (isMatch)
                            {
                                money += GetDiscountPeriodMoney(callTimeSpan, discountPeriod);
                                break;
                            }
                        }
                    }
                }

                if (!isMatch)
                {
                    if (discountPeriodWeekDict.ContainsKey(discountPeriodCode))
                    {
                        // 计算前，先等于号码区域默认优惠时段
                        IList<DiscountPeriod> weekDiscountPeriods = discountPeriodWeekDict[discountPeriodCode];
                        string[] WeekArray = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
                        foreach (DiscountPeriod discountPeriod in weekDiscountPeriods)
                        {
                            // DayOfWeek counts Sunday as 0, so the array runs Sunday to Saturday.
                            // A period's Week must hold exactly the same weekday text.
                            string startWeek = WeekArray[Convert.ToInt16(phoneBill.CallStartTime.DayOfWeek)];
                            if (startWeek == discountPeriod.Week)
                            {
                                //匹配优惠时段
                                isMatch = IsInDiscountPeriod(callStartTimeInt, discountPeriod);
                                if (isMatch)
                                {
                                    money += GetDiscountPeriodMoney(callTimeSpan, discountPeriod);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!isMatch)
                {
                    if (discountPeriodEverydayDict.ContainsKey(discountPeriodCode))
                    {
                        // 计算前，先等于号码区域默认优惠时段
                        IList<DiscountPeriod> everydayDiscountPeriods = discountPeriodEverydayDict[discountPeriodCode];
                        foreach (DiscountPeriod discountPeriod in everydayDiscountPeriods)
                        {
                            isMatch = IsInDiscountPeriod(callStartTimeInt, discountPeriod);
                            if (isMatch)
                            {
                                money += GetDiscountPeriodMoney(callTimeSpan, discountPeriod);
                                break;
                            }
                        }
                    }
                }
            }

            // Normal charge: FirstRate covers the first FirstTime of the call, then every started
            // UnitTime costs UnitRate. Example: FirstRate 0.2, FirstTime 180, UnitTime 60,
            // UnitRate 0.1 and a 250 call leave 70 over, which is 2 units, for a total of 0.4. A
            // zero UnitTime charges FirstRate only.
            if (!isMatch) // 不符合优惠时段的话费计算
            {
                money = phoneRate.FirstRate;
                if (callTimeSpan > phoneRate.FirstTime)
                {
                    int diffTimeSpan = callTimeSpan - phoneRate.FirstTime;
                    if (phoneRate.UnitTime != 0)
                    {
                        n = diffTimeSpan / phoneRate.UnitTime;
                        if (diffTimeSpan % phoneRate.UnitTime != 0)
                        {
                            n ++;
                        }
                        money += n * phoneRate.UnitRate;
                    }
                }
            }

            // Surcharge and service charge apply whether or not a discount matched.
            if (phoneRate.Surcharge != new decimal(0))
            {
                money += phoneRate.Surcharge;
            }

            if (phoneRate.ServiceCharge != new decimal(0))
            {
                // ServiceCharge is a fraction of the running total, surcharge included. For
                // example, 0.4 plus a surcharge of 0.1 with ServiceCharge 0.1 gives 0.55.
                money += money * phoneRate.ServiceCharge;
            }
            
            return money;
        }

        /// <summary>
        /// 获取优惠时段的代码
        /// </summary>
        /// <param name="phoneArea"></param>
        /// <returns></returns>
        private string GetDiscountPeriodCode(PhoneArea phoneArea)
        {
            // An area's own code wins. Otherwise domestic and overseas areas borrow their default
            // area's code, and every other type gets null, which means no discount.
            if (phoneArea.DiscountPeriodCode != null)
            {
                return phoneArea.DiscountPeriodCode;
            }
            else
            {
                if (phoneArea.Type == PhoneArea.TYPE_DOMESTIC) // 国内区域
                {
                    if (defaultDomesticPhoneArea.DiscountPeriodCode != null)
                    {
                        return defaultDomesticPhoneArea.DiscountPeriodCode;
                    }
                }
                else if (phoneArea.Type == PhoneArea.TYPE_OVERSEAS) // 国外区域
                {
                    if (defaultOverseasPhoneArea.DiscountPeriodCode != null)
                    {
                        return defaultOverseasPhoneArea.DiscountPeriodCode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 检查是否在优惠时段内
        /// </summary>
        /// <param name="discountPeriod"></param>
        /// <param name="callStartTimeInt"></param>
        /// <returns></returns>
        private bool IsInDiscountPeriod(int callStartTimeInt, DiscountPeriod discountPeriod)
        {
            // Both windows are inclusive at both ends and compared as HHmmss integers. A window
            // whose start is later than its end matches no time.
            int startTime1Int = Convert.ToInt32(discountPeriod.StartTime1.ToString("HHmmss"));
            int endTime1Int = Convert.ToInt32(discountPeriod.EndTime1.ToString("HHmmss"));
            int startTime2Int = Convert.ToInt32(discountPeriod.StartTime2.ToString("HHmmss"));
            int endTime2Int = Convert.ToInt32(discountPeriod.EndTime2.ToString("HHmmss"));

            if ((callStartTimeInt >= startTime1Int && callStartTimeInt <= endTime1Int)
                || (callStartTimeInt >= startTime2Int && callStartTimeInt <= endTime2Int)
            )
            {
                return true;
            }

            return false;
        }

        private decimal GetDiscountPeriodMoney(int callTimeSpan, DiscountPeriod discountPeriod)
        {
            // The whole call is charged per started UnitTime, e.g. 250 with UnitTime 60 is 5 units
            // times UnitRate. UnitTime must be nonzero, or the division throws.
            int n = callTimeSpan / discountPeriod.UnitTime;
            if (callTimeSpan % discountPeriod.UnitTime != 0)
            {
                n++;
            }
            return n * discountPeriod.UnitRate;
        }

        #endregion
    }
}
