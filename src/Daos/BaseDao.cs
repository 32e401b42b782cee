/*
 * Generic NHibernate data access base. Each instance reads hibernate.cfg.xml and builds its own
 * session factory. Every operation opens a short-lived session, does one action, flushes any write
 * and disposes the session, so returned entities are detached once the method returns. Queries use
 * the Criteria API: the unpaged lookups sort by an ID property ascending, and the paged lookup
 * uses the orders the caller passes.
 */
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Cfg;

namespace Syrovio.Phone.Daos
{
    public class BaseDao<Entity>
        where Entity : class
    {
        /// <summary>
        /// Built once per DAO instance in the constructor and shared by all its methods, each of
        /// which opens its own session from it.
        /// </summary>
        protected ISessionFactory sessionFactory;

        /// <summary>
        /// Constructing any subclass loads the configuration file and builds a new factory, so each
        /// DAO instance pays that cost.
        /// </summary>
        public BaseDao()
        {
            Configuration conf = new Configuration().Configure("hibernate.cfg.xml");
            sessionFactory = conf.BuildSessionFactory();
        }

        public object Save(Entity entity)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                // Save returns the generated identifier. No transaction is opened here, so Flush
                // is what pushes the insert to the database before the session is disposed.
                object id = session.Save(entity);
                session.Flush();
                return id;
            }
        }

        public void Update(Entity entity)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                session.Update(entity);
                session.Flush();
            }
        }

        public void SaveOrUpdate(Entity entity)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                session.SaveOrUpdate(entity);
                session.Flush();
            }
        }

        public void Delete(Entity entity)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                session.Delete(entity);
                session.Flush();
            }
        }

        public Entity Get(object id)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                return session.Get<Entity>(id);
            }
        }

        /// <summary>
        /// Unlike Get, which returns null for a missing row, Load may return a proxy without
        /// querying the database.
        /// </summary>
        public Entity Load(object id)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                return session.Load<Entity>(id);
            }
        }

        public IList<Entity> GetAll()
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(Entity));
                // Sorting requires the mapped entity to have a property named ID.
                criteria.AddOrder(Order.Asc("ID"));
                return criteria.List<Entity>();
            }
        }

        public IList<Entity> Find(IList<ICriterion> conditions)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(Entity));
                foreach (ICriterion condition in conditions)
                {
                    criteria.Add(condition);
                }
                criteria.AddOrder(Order.Asc("ID"));
                return criteria.List<Entity>();
            }
        }

        /// <summary>
        /// page is 1-based: page 3 with pageSize 20 gives firstResult (3-1)*20 = 40, so rows 41 to
        /// 60 are returned. Unlike the other Find, no default ID order is added, so an empty orders
        /// list leaves row order to the database.
        /// </summary>
        public IList<Entity> Find(IList<ICriterion> conditions, IList<Order> orders, int page, int pageSize)
        {
            using (ISession session = sessionFactory.OpenSession())
            {
                ICriteria criteria = session.CreateCriteria(typeof(Entity));
                foreach (ICriterion condition in conditions)
                {
                    criteria.Add(condition);
                }
                foreach (Order order in orders)
                {
                    criteria.AddOrder(order);
                }
                int firstResult = (page - 1) * pageSize;
                criteria.SetFirstResult(firstResult).SetMaxResults(pageSize);
                return criteria.List<Entity>();
            }
        }
    }
}
