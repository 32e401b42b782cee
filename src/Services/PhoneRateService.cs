/*
 * Service layer over the DAOs for phone rates, area prefixes, areas and discount periods. Each
 * method except one forwards directly to the matching DAO, which is taken from the AppManager
 * singleton at construction. GetDiscountPeriodCodes has its own logic: it collects the distinct
 * discount period codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Syrovio.Phone.Models;
using Syrovio.Phone.Daos;
using Syrovio.Phone.Managers;

namespace Syrovio.Phone.Services
{
    public class PhoneRateService
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so appManager is already set when
        /// the DAOs are read below.
        /// </summary>
        private AppManager appManager = AppManager.GetInstance();

        private PhoneRateDao<PhoneRate> phoneRateDao;
        private PhoneAreaPrefixDao<PhoneAreaPrefix> phoneAreaPrefixDao;
        private PhoneAreaDao<PhoneArea> phoneAreaDao;
        private DiscountPeriodDao<DiscountPeriod> discountPeriodDao;

        /// <summary>
        /// The DAO references are captured once, so a service instance keeps using the DAOs
        /// AppManager held at the time it was constructed.
        /// </summary>
        public PhoneRateService()
        {
            this.phoneRateDao = appManager.PhoneRateDao;
            this.phoneAreaPrefixDao = appManager.PhoneAreaPrefixDao;
            this.phoneAreaDao = appManager.PhoneAreaDao;
            this.discountPeriodDao = appManager.DiscountPeriodDao;
        }


        public IList<PhoneRate> GetPhoneRates()
        {
            return phoneRateDao.GetAll();
        }

        public void SaveOrUpdatePhoneRate(PhoneRate phoneRate)
        {
            phoneRateDao.SaveOrUpdate(phoneRate);
        }

        public void DeletePhoneRate(PhoneRate phoneRate)
        {
            phoneRateDao.Delete(phoneRate);
        }


        public IList<PhoneAreaPrefix> GetPhoneAreaPrefixes()
        {
            return phoneAreaPrefixDao.GetAll();
        }

        public void SaveOrUpdatePhoneAreaPrefix(PhoneAreaPrefix phoneAreaPrefix)
        {
            phoneAreaPrefixDao.SaveOrUpdate(phoneAreaPrefix);
        }

        public void DeletePhoneAreaPrefix(PhoneAreaPrefix phoneAreaPrefix)
        {
            phoneAreaPrefixDao.Delete(phoneAreaPrefix);
        }


        /// <summary>
        /// Areas can only be fetched filtered by type, through FindByType. There is no get-all
        /// method for them.
        /// </summary>
        public IList<PhoneArea> GetPhoneAreas(int type)
        {
            return phoneAreaDao.FindByType(type);
        }

        public void SaveOrUpdatePhoneArea(PhoneArea phoneArea)
        {
            phoneAreaDao.SaveOrUpdate(phoneArea);
        }

        public void DeletePhoneArea(PhoneArea phoneArea)
        {
            phoneAreaDao.Delete(phoneArea);
        }


        public IList<DiscountPeriod> GetDiscountPeriods()
        {
            return discountPeriodDao.GetAll();
        }

        public void SaveOrUpdateDiscountPeriod(DiscountPeriod discountPeriod)
        {
            discountPeriodDao.SaveOrUpdate(discountPeriod);
        }

        public void DeleteDiscountPeriod(DiscountPeriod discountPeriod)
        {
            discountPeriodDao.Delete(discountPeriod);
        }

        /// <summary>
        /// Every discount period is loaded, and each Code is kept only once, in order of first
        /// occurrence. For example, periods with codes A, B, A give [A, B]. A null Code is likewise
        /// kept once.
        /// </summary>
        public IList<String> GetDiscountPeriodCodes()
        {
            IList<String> discountPeriodCodes = new List<String>();
            IList<DiscountPeriod> discountPeriods = discountPeriodDao.GetAll();

            foreach (DiscountPeriod discountPeriod in discountPeriods)
            {
                // List.Contains is a linear scan, so the cost grows with the square of the number
                // of periods.
                if (!discountPeriodCodes.Contains(discountPeriod.Code))
                {
                    discountPeriodCodes.Add(discountPeriod.Code);
                }
            }

            return discountPeriodCodes;
        }
    }
}
