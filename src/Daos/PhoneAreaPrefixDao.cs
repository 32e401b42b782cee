/*
 * Fetches phone area prefix records whose Type property equals the given integer, by building an
 * NHibernate criterion list and passing it to the inherited Find.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;

namespace Syrovio.Phone.Daos
{
    public class PhoneAreaPrefixDao<PhoneAreaPrefix> : BaseDao<PhoneAreaPrefix> where PhoneAreaPrefix : class
    {
        public IList<PhoneAreaPrefix> FindByType(int type)
        {
            IList<ICriterion> criterionList = new List<ICriterion>();
            criterionList.Add(Restrictions.Eq("Type", type));

            return this.Find(criterionList).ToList();
        }
    }
}
