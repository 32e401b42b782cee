/*
 * Adds phone-area lookups by type on top of the generic DAO. Each lookup builds Criteria
 * restrictions and delegates to BaseDao.Find.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Cfg;
using Syrovio.Phone.Models;

namespace Syrovio.Phone.Daos
{
    /// <summary>
    /// The type parameter is named PhoneArea and shadows the model class, which is why the
    /// constants are reached through Models.PhoneArea.
    /// </summary>
    public class PhoneAreaDao<PhoneArea> : BaseDao<PhoneArea> where PhoneArea : class
    {
        public PhoneArea GetDefault(int type)
        {
            IList<ICriterion> c = new List<ICriterion>();
            c.Add(Restrictions.Eq("Type", type));
            // Domestic maps to code "0" and overseas to "00". Any other type matches an area whose
            // Code is null.
            string code = null;
            if(type == Models.PhoneArea.TYPE_DOMESTIC)
            {
                code = "0";
            }
            else if(type == Models.PhoneArea.TYPE_OVERSEAS)
            {
                code = "00";
            }
            if(code == null)
            {
                c.Add(Restrictions.IsNull("Code"));
            }
            else
            {
                c.Add(Restrictions.Eq("Code", code));
            }
            // First throws if no area matches.
            return Find(c).First();
        }

        public IList<PhoneArea> FindByType(int type)
        {
            IList<ICriterion> c = new List<ICriterion>();
            c.Add(Restrictions.Eq("Type", type));
            return Find(c).ToList<PhoneArea>();
        }
    }
}
