/*
 * Checks the services behind login, settings, rate tables, pricing and bill queries against the
 * shared test database, which the constructor resets before each test. The helpers save rates,
 * areas and discount periods through PhoneRateService so that Calculate can find them. Charge
 * prices a bill without storing it, while CreateBill stores one with a fixed send state. Each test
 * builds its own data and then asserts on what the service calls return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syrovio.Phone.Managers;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;
using Xunit;

namespace Syrovio.Phone.Tests
{
    public class ServiceTests
    {
        private AppManager appManager = AppManager.GetInstance();

        public ServiceTests()
        {
            TestDb.Reset();
        }

        [Fact]
        public void LoginAcceptsOnlyTheRightPair()
        {
            // Relies on the admin/admin account surviving Reset, which deletes only bill and
            // rate-table rows.
            Assert.True(appManager.UserService.AuthorizeUser("admin", "admin"));
            Assert.False(appManager.UserService.AuthorizeUser("admin", "wrong"));
        }

        [Fact]
        public void UpdatedSettingsAreReadBackAtNextStart()
        {
            appManager.AppSettingsManager.UpdateSetting("Receiver.Software.Name", "测试软件");
            appManager.AppSettingsManager.UpdateSettings(new Dictionary<string, string> { { "PMS.Sender.Server.HotelID", "H8" } });

            // A fresh manager is used, so the values have to come back from storage and not from
            // the instance that wrote them.
            AppSettingsManager next = new AppSettingsManager();
            Assert.Equal("测试软件", next.GetSetting("Receiver.Software.Name"));
            Assert.Equal("H8", next.GetSetting("PMS.Sender.Server.HotelID"));
        }

        private PhoneRate SaveRate(string code, int firstTime, decimal firstRate, int unitTime, decimal unitRate, decimal surcharge, decimal serviceCharge)
        {
            PhoneRate rate = new PhoneRate { Code = code, FirstTime = firstTime, FirstRate = firstRate, UnitTime = unitTime,
                UnitRate = unitRate, Surcharge = surcharge, ServiceCharge = serviceCharge };
            appManager.PhoneRateService.SaveOrUpdatePhoneRate(rate);
            return rate;
        }

        private void SaveArea(string code, string name, PhoneRate rate, string discountPeriodCode, PhoneRate rate2 = null)
        {
            appManager.PhoneRateService.SaveOrUpdatePhoneArea(new PhoneArea { Code = code, Name = name, Type = PhoneArea.TYPE_DOMESTIC,
                PhoneRate = rate, PhoneRate2 = rate2, DiscountPeriodCode = discountPeriodCode });
        }

        private void SavePeriod(string type, string week, DateTime date, decimal unitRate)
        {
            // Every period saved here uses the code 夜间 with two windows, 20:00 to 23:59:59 and
            // 00:00 to 07:00, and 60-second units at the given unit rate; an area uses it only
            // when its DiscountPeriodCode names that code.
            appManager.PhoneRateService.SaveOrUpdateDiscountPeriod(new DiscountPeriod { Type = type, Code = "夜间", Week = week, Date = date,
                StartTime1 = new DateTime(2000, 1, 1, 20, 0, 0), EndTime1 = new DateTime(2000, 1, 1, 23, 59, 59),
                StartTime2 = new DateTime(2000, 1, 1, 0, 0, 0), EndTime2 = new DateTime(2000, 1, 1, 7, 0, 0),
                UnitTime = 60, UnitRate = unitRate });
        }

        private PhoneBill Charge(PhoneBillService service, string calledNumber, DateTime start, int timeSpan)
        {
            // The bill is only priced, never saved, so Charge leaves the bill table untouched.
            PhoneBill bill = new PhoneBill { CallNumber = "8201", CalledNumber = calledNumber, CallStartTime = start, CallTimeSpan = timeSpan };
            service.Calculate(bill);
            return bill;
        }

        [Fact]
        public void CalculateChargesByAreaRateAndDiscountPeriod()
        {
            // The first 60 s cost 0.50, then 0.30 for each 60-second unit, plus a 0.10 surcharge
            // and a service charge of 0.10 (10%).
            PhoneRate shenzhen = SaveRate("深圳", 60, 0.50m, 60, 0.30m, 0.10m, 0.10m);
            // The 075 area exists only so that 0755 has to win as the longer matching code.
            SaveArea("075", "广东", appManager.PhoneRateDao.Get(PhoneRate.DEFAULT_LOCAL_ID), null);
            SaveArea("0755", "深圳", shenzhen, null);
            SaveArea("0898", "海南", appManager.PhoneRateDao.Get(PhoneRate.DEFAULT_DOMESTIC_ID), "夜间");
            // Hangzhou also carries the default IP rate as a second rate; in the evening its total
            // is the everyday discount of 0.20 plus 0.60 from that second rate, 0.80.
            SaveArea("0571", "杭州", appManager.PhoneRateDao.Get(PhoneRate.DEFAULT_DOMESTIC_ID), "夜间", appManager.PhoneRateDao.Get(PhoneRate.DEFAULT_IP_ID));
            // A type 1 prefix makes 17951755123456 lose 17951 and gain a leading 0, becoming
            // 0755123456.
            appManager.PhoneRateService.SaveOrUpdatePhoneAreaPrefix(new PhoneAreaPrefix { Code = "17951", Type = 1 });
            SavePeriod(DiscountPeriod.TYPE_EVERYDAY, null, new DateTime(2000, 1, 1), 0.10m);
            SavePeriod(DiscountPeriod.TYPE_WEEK, "星期六", new DateTime(2000, 1, 1), 0.05m);
            SavePeriod(DiscountPeriod.TYPE_DATE, null, new DateTime(2026, 12, 25), 0.01m);
            PhoneBillService service = new PhoneBillService();
            DateTime wednesday = new DateTime(2026, 12, 23, 10, 0, 0);

            // 最长区号优先；首段 0.50，其余 70 秒进位为 2 个单位 0.60，附加费 0.10，服务费 10%
            PhoneBill bill = Charge(service, "0755123456", wednesday, 130);
            Assert.Equal("深圳", bill.CalledArea);
            Assert.Equal(shenzhen.ID, bill.PhoneRate.ID);
            // 0.50 + 0.60 + 0.10 = 1.20, and 1.20 × 1.10 = 1.32.
            Assert.Equal(1.32m, bill.Money);
            // IP 前缀去掉后补 "0"
            Assert.Equal("深圳", Charge(service, "17951755123456", wednesday, 130).CalledArea);
            // 未知号码归默认本地区域：180 秒内 0.20，超出 20 秒进位 0.10
            PhoneBill local = Charge(service, "88886666", wednesday, 200);
            Assert.Equal("本地", local.CalledArea);
            Assert.Equal(0.30m, local.Money);

            // 优惠时段：指定日期优先，其次星期，再次每天；时段外按费率
            Assert.Equal(0.02m, Charge(service, "0898123456", new DateTime(2026, 12, 25, 21, 0, 0), 90).Money);
            // 90 seconds round up to 2 units: on the dated day 2 × 0.01 = 0.02; on the Saturday
            // after it 2 × 0.05 = 0.10; on a Wednesday evening the everyday period gives 2 × 0.10
            // = 0.20; Wednesday morning is outside every window, so the area rate applies.
            Assert.Equal(0.10m, Charge(service, "0898123456", new DateTime(2026, 12, 26, 21, 0, 0), 90).Money);
            Assert.Equal(0.20m, Charge(service, "0898123456", new DateTime(2026, 12, 23, 21, 0, 0), 90).Money);
            Assert.Equal(0.60m, Charge(service, "0898123456", wednesday, 90).Money);
            // 有第二费率时优惠时段的话费只计一次，第二费率（IP）照常 2 个单位 0.60
            Assert.Equal(0.80m, Charge(service, "0571123456", new DateTime(2026, 12, 23, 21, 0, 0), 90).Money);
        }

        [Fact]
        public void RateTablesAreSavedListedAndDeleted()
        {
            PhoneRateService service = appManager.PhoneRateService;
            PhoneRate rate = SaveRate("测试", 0, 0, 60, 1, 0, 0);
            PhoneAreaPrefix prefix = new PhoneAreaPrefix { Code = "12593", Type = 2 };
            service.SaveOrUpdatePhoneAreaPrefix(prefix);
            PhoneArea area = new PhoneArea { Code = "0852", Name = "香港", Type = PhoneArea.TYPE_OVERSEAS, PhoneRate = rate };
            service.SaveOrUpdatePhoneArea(area);
            SavePeriod(DiscountPeriod.TYPE_EVERYDAY, null, new DateTime(2000, 1, 1), 0.10m);
            SavePeriod(DiscountPeriod.TYPE_WEEK, "星期日", new DateTime(2000, 1, 1), 0.10m);

            Assert.Contains(service.GetPhoneRates(), r => r.ID == rate.ID && r.Code == "测试");
            Assert.Contains(service.GetPhoneAreaPrefixes(), p => p.Code == "12593");
            PhoneArea stored = service.GetPhoneAreas(PhoneArea.TYPE_OVERSEAS).Single(a => a.Code == "0852");
            Assert.Equal(rate.ID, stored.PhoneRateID);
            Assert.Equal("测试", stored.PhoneRate.Code);
            Assert.DoesNotContain(service.GetPhoneAreas(PhoneArea.TYPE_DOMESTIC), a => a.Code == "0852");
            Assert.Equal(2, service.GetDiscountPeriods().Count);
            // Both periods share the code 夜间, so the list of codes holds it once.
            Assert.Equal(new[] { "夜间" }, service.GetDiscountPeriodCodes());

            service.DeletePhoneArea(stored);
            service.DeletePhoneAreaPrefix(prefix);
            service.DeletePhoneRate(rate);
            // Deletes whichever period is listed first; either way, one of the two remains.
            service.DeleteDiscountPeriod(service.GetDiscountPeriods()[0]);
            Assert.DoesNotContain(service.GetPhoneRates(), r => r.ID == rate.ID);
            // The list is empty, not merely without 12593, because Reset removed every prefix.
            Assert.Empty(service.GetPhoneAreaPrefixes());
            Assert.DoesNotContain(service.GetPhoneAreas(PhoneArea.TYPE_OVERSEAS), a => a.Code == "0852");
            Assert.Single(service.GetDiscountPeriods());
        }

        private PhoneBill CreateBill(string callNumber, int hour, string sendResult)
        {
            PhoneBill bill = new PhoneBill { CallNumber = callNumber, CalledNumber = "88886666", CalledArea = "本地",
                CallStartTime = new DateTime(2026, 12, 1, hour, 0, 0), CallTimeSpan = 60, Money = 0.2m,
                IsSended = sendResult != null, SendResult = sendResult };
            appManager.PhoneBillService.CreatePhoneBill(bill);
            // The pause keeps the creation times of the bills apart, so the newest-first order
            // checked against FindLatest can't end in a tie.
            Thread.Sleep(20);
            return bill;
        }

        [Fact]
        public void BillQueriesLeaveOutRefusedBillsAndListNewestFirst()
        {
            // Taken a second early so that the window surely covers all four bills created below.
            DateTime since = DateTime.Now.AddSeconds(-1);
            PhoneBill unsent = CreateBill("8201", 8, null);
            CreateBill("8201", 9, Sender.RESULT_FAIL);
            PhoneBill other = CreateBill("8202", 10, Sender.RESULT_SUCCESS);
            PhoneBill sent = CreateBill("8201", 11, Sender.RESULT_SUCCESS);
            PhoneBillService service = appManager.PhoneBillService;
            DateTime from = new DateTime(2026, 12, 1), to = new DateTime(2026, 12, 2);

            // The refused nine o'clock bill is left out, and the results run from the earliest
            // call to the latest.
            Assert.Equal(new[] { unsent.ID, sent.ID }, service.Find(from, to, "8201").Select(b => b.ID));
            // Four bills minus the refused one.
            Assert.Equal(3, service.Find(from, to, "").Count);
            Assert.Empty(service.Find(to, to.AddDays(1), ""));
            // FindLatest keeps the refused bill as well (count 4) and lists the bills created last
            // first.
            Assert.Equal(new[] { sent.ID, other.ID }, service.FindLatest(since, DateTime.Now).Select(b => b.ID).Take(2));
            Assert.Equal(4, service.FindLatest(since, DateTime.Now).Count);
            // Only the bill created with a null send result counts as unsent.
            Assert.Equal(new[] { unsent.ID }, service.GetUnSended().Select(b => b.ID));
        }
    }
}
