/*
 * Phone-rate DAO that adds nothing to BaseDao; its constructor only runs the base configuration
 * and factory setup.
 */
using NHibernate;
using NHibernate.Context;
using NHibernate.Cfg;
using NHibernate.Criterion;
using Syrovio.Phone.Models;

namespace Syrovio.Phone.Daos
{
    public class PhoneRateDao<PhoneRate> : BaseDao<PhoneRate> where PhoneRate : class
    {
        public PhoneRateDao():base()
        {
        }
    }
}
