/*
 * Wraps a Realm instance with transaction handling and generic create, read, update and delete
 * operations. Each write method first calls OpenTransactionIfNotOpened, so the first write begins
 * a transaction and later writes join it until Commit or Rollback ends it. Dispose rolls back
 * whatever is still uncommitted, so callers must call Commit before disposing to keep their
 * changes. A Repository<T> built from another repository shares its session and wrapper, so writes
 * to several entity types can go into one transaction and be committed through any of these
 * repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PriviRex.DAL.Entities;
using PriviRex.Helpers;
using Realms;

namespace PriviRex.DAL
{

    /// <summary>
    /// The transaction is held in a shared object, so repositories that share one wrapper see the
    /// same open transaction and also see it cleared.
    /// </summary>
    internal class TransactionWrapper
    {
        internal Transaction Transaction { get; set; }
    }

    internal abstract class Repository : IDisposable
    {
        protected internal Realm Session;
        protected internal TransactionWrapper TransactionWrapper;

        protected Repository ()
        {
                try
                { 
                    Session = DbProvider.GetSession();
                    TransactionWrapper = new TransactionWrapper();
                }
                catch (Exception e)
                {
                    throw e;
                }
        }

        public virtual void Dispose ()
        {
            if (Session == null)
            {
                return;
            }

            Rollback();
        }

        #region Сommit/rollback

        private void TransactionCommit ()
        {
            // Committing, disposing and then nulling the transaction leaves the wrapper ready for
            // the next write to open a fresh one.
            if (Session.IsInTransaction && TransactionWrapper.Transaction != null)
            {
                TransactionWrapper.Transaction.Commit();
                TransactionWrapper.Transaction.Dispose();
                TransactionWrapper.Transaction = null;
            }
        }

        public void Commit ()
        {
          TransactionCommit();
        }

        public void Rollback ()
        {
            // Does nothing when no transaction is open, which lets Dispose call it
            // unconditionally.
            if (Session.IsInTransaction && TransactionWrapper.Transaction != null)
            {
                TransactionWrapper.Transaction.Rollback();
                TransactionWrapper.Transaction.Dispose();
                TransactionWrapper.Transaction = null;
            }
        }

        public void OpenTransactionIfNotOpened ()
        {
            if (Session != null)
            {
                if (!Session.IsInTransaction && TransactionWrapper.Transaction == null)
                {
                    // Refresh advances this instance to the newest version of the data before the
                    // write begins.
                    Session.Refresh();
                    TransactionWrapper.Transaction = Session.BeginWrite();
                }
            }
        }

        #endregion

        #region Удаленный сеанс 

        public Realm GetCurrentSession => Session;
        #endregion
    }

    internal class Repository<T> : Repository where T : RealmObject, IEntity
    {
        /// <summary>
        /// The base constructor runs first and sets a session and a new wrapper. Passing a
        /// repository replaces both with that repository's own, so writes share its transaction.
        /// Without one, Session is replaced by a newly opened session.
        /// </summary>
        public Repository (Repository repository = null)
        {
            try
            {
                if (repository != null)
                {
                    Session = repository.Session;
                    TransactionWrapper = repository.TransactionWrapper;
                }
                else
                {
                    Session = DbProvider.GetSession();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region Полчуить записи

        public virtual IQueryable<T> Get ()
        {
            return Session.All<T>();
        }

        public virtual IQueryable<T> Get (Expression<Func<T, bool>> predicate)
        {
            return Get().Where(predicate);
        }

        /// <summary>
        /// Looks up by primary key. Realm's Find returns null when no object has that id.
        /// </summary>
        public virtual T Get (string id)
        {
            return Session.Find<T>(id);
        }
        #endregion

        #region Добавить записи

        public virtual T Insert (T entity)
        {
            OpenTransactionIfNotOpened();
            // Any Id already on the entity is overwritten with a new GUID string. With update set
            // to false, Realm throws if that key already exists.
            entity.Id = Guid.NewGuid().ToString();
            return Session.Add(entity, update: false);
        }

        public virtual void Insert (IEnumerable<T> entities)
        {
            OpenTransactionIfNotOpened();
            // Each entity gets its own GUID. All of them stay uncommitted in the open transaction
            // until Commit is called.
            foreach (var entity in entities)
            {
                entity.Id = Guid.NewGuid().ToString();
                Session.Add(entity, update: false);
            }
        }
        #endregion

        #region  Обновить

        public virtual void Update (T entity)
        {
            try
            {
                OpenTransactionIfNotOpened();
                // With update set to true, the stored object that has the same primary key is
                // overwritten, or the object is added if no such object exists.
                Session.Add(entity, update: true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Удалить запиcи

        public virtual void Delete (T entity)
        {
            OpenTransactionIfNotOpened();
            Session.Remove(entity);
        }

        /// <summary>
        /// Removes every object the query matches. Passing Get() empties the whole type, which the
        /// dictionary reload does before it reinserts.
        /// </summary>
        public virtual void DeleteRange (IQueryable<T> entity)
        {
            OpenTransactionIfNotOpened();
            Session.RemoveRange(entity);
        }

        public virtual void Delete (string id)
        {
            OpenTransactionIfNotOpened();
            Session.Remove(Get(id));
        }
        #endregion

        #region Info

        public virtual bool Any (Expression<Func<T,bool>> predicate = null)
        {
            // A null predicate asks whether any object of type T exists at all.
            if (predicate == null)
            {
                return Session.All<T>().Any();
            }
            return Session.All<T>().Any(predicate);
        }

        public virtual int Count ()
        {
            return Session.All<T>().Count();
        }

        #endregion
    }
}
