/*
 * Generic data-access class for discount periods; it adds nothing beyond BaseDao.
 */
using NHibernate.Criterion;
using Syrovio.Phone.Managers;

namespace Syrovio.Phone.Daos
{
    public class DiscountPeriodDao<DiscountPeriod> : BaseDao<DiscountPeriod>
        where DiscountPeriod : class
    {
        public DiscountPeriodDao()
        {
        }
    }
}
