/*
 * Generic data-access class for phone bills; it adds nothing beyond BaseDao.
 */
using NHibernate.Criterion;
using Syrovio.Phone.Managers;

namespace Syrovio.Phone.Daos
{
    public class PhoneBillDao<PhoneBill> : BaseDao<PhoneBill>
        where PhoneBill : class
    {
        public PhoneBillDao()
        {
        }
    }
}
