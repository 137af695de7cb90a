/*
 * The unit of work of one thread on a business document, over one NHibernate session of the
 * document's session factory. Reads run in an implicit NHibernate transaction that the session
 * opens when needed; changes to business objects are only accepted inside a transaction the user
 * began, whose commit writes new, changed and deleted objects and whose rollback discards them.
 * Objects that NHibernate loads are bound to the session as they are loaded. While a transaction
 * is open the change handler is locked, so change notifications are held back until it ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using NHibernate.BusinessObjects.Locking;
using NHibernate.BusinessObjects.Notification;
using NHibernate.BusinessObjects.Structure;
using NHibernate.Collection;
using NHibernate.Engine;
using NHibernate.Linq;
using NHibernate.Type;

namespace NHibernate.BusinessObjects
{
    internal class BusinessSession : IBusinessSession
    {
        private readonly Thread _thread;
        private readonly BusinessSessionSettings _settings;
        private readonly IDbConnection _connection;
        private BusinessTransaction _transaction;

        // Objects changed or deleted in the open transaction.
        private readonly List<BusinessObject> _changed = new List<BusinessObject>();

        public BusinessSession(BusinessDocument document, StructureDescriptor structure, ISessionFactory sessionFactory, Thread thread, BusinessSessionSettings settings)
        {
            InternalDocument = document;
            Structure = structure;
            SessionFactory = sessionFactory;
            _thread = thread;
            _settings = settings;
            Cache = new Dictionary<BusinessObjectKey, BusinessObject>();
            BusinessObjectFactory = new BusinessObjectFactory(this);

            if (settings.SingleConnection)
            {
                // One connection for the life of the session, which NHibernate does not release.
                _connection = ((ISessionFactoryImplementor)sessionFactory).ConnectionProvider.GetConnection();
                NHibernateSession = sessionFactory.OpenSession(_connection, new LoadInterceptor(this));
            }
            else
            {
                NHibernateSession = sessionFactory.OpenSession(new LoadInterceptor(this));
            }

            State = EBusinessSessionState.Active;
        }

        #region Properties

        public BusinessDocument InternalDocument { get; private set; }

        public StructureDescriptor Structure { get; private set; }

        public ISessionFactory SessionFactory { get; private set; }

        public ISession NHibernateSession { get; private set; }

        public BusinessObjectFactory BusinessObjectFactory { get; private set; }

        /// <summary>
        /// The new objects saved in the open transaction, by key.
        /// </summary>
        public IDictionary<BusinessObjectKey, BusinessObject> Cache { get; private set; }

        public BusinessObjectChangeHandler ChangeHandler
        {
            get { return InternalDocument.ChangeManager.GetChangeHandler(this); }
        }

        public EBusinessSessionState State { get; private set; }

        #endregion

        #region Events

        public event BusinessObjectsChangedDelegate BusinessObjectsChanged;

        public event BusinessSessionClosedDelegate BusinessSessionClosed;

        internal event Action<IBusinessTransaction> TransactionOpened;

        internal event Action<IBusinessTransaction> TransactionClosed;

        #endregion

        #region IBusinessSession

        public IBusinessTransaction BeginTransaction()
        {
            TestThread();
            if (_transaction != null)
                throw new BusinessException(this, EBusinessError.Transaction, "A transaction is already open.");

            BeginInternalTransaction();
            _transaction = new BusinessTransaction(this);

            var opened = TransactionOpened;
            if (opened != null)
                opened(_transaction);

            return _transaction;
        }

        public TBO CreateObject<TBO>() where TBO : class, IBusinessObject
        {
            TestTransaction();
            return BusinessObjectFactory.CreateObject<TBO>();
        }

        public void DeleteObject<TBO>(TBO bo) where TBO : class, IBusinessObject
        {
            TestTransaction();
            var businessObject = BusinessObjectFactory.CastToBusinessObject(bo);
            TestSession(businessObject);
            BusinessObjectLocking.TestLock(businessObject);
            BusinessObjectFactory.DeleteObject(bo);
        }

        public IQueryable<TBO> Query<TBO>() where TBO : IBusinessObject
        {
            TestThread();
            return new Queryable<TBO>(NHibernateSession.Query<TBO>(), this);
        }

        public INotificationLock CreateNotificationLock()
        {
            TestThread();
            return ChangeHandler.CreateNotificationLock();
        }

        public void Close()
        {
            if (State == EBusinessSessionState.Closed)
                return;
            TestOwnThread();

            try
            {
                // An open transaction is discarded; the implicit one has only read.
                if (NHibernateSession.Transaction.IsActive)
                    NHibernateSession.Transaction.Rollback();
                if (_transaction != null)
                {
                    ChangeHandler.ReleaseNotificationList();
                    EndTransaction(false);
                }
            }
            finally
            {
                NHibernateSession.Dispose();
                if (_connection != null)
                    ((ISessionFactoryImplementor)SessionFactory).ConnectionProvider.CloseConnection(_connection);
                State = EBusinessSessionState.Closed;

                var closed = BusinessSessionClosed;
                if (closed != null)
                    closed(this);
            }
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Opens the implicit NHibernate transaction unless one is open. Returns false when the
        /// session is no longer active and must not read or write.
        /// </summary>
        internal bool BeginInternalTransaction()
        {
            if (State != EBusinessSessionState.Active)
                return false;

            if (!NHibernateSession.Transaction.IsActive)
                NHibernateSession.BeginTransaction();
            return true;
        }

        internal void Commit(BusinessTransaction transaction)
        {
            TestThread();
            TestOpen(transaction);
            try
            {
                // The commit flushes through FlushEventListener, which saves the new objects first.
                NHibernateSession.Transaction.Commit();
            }
            catch (Exception exception)
            {
                throw new BusinessException(this, EBusinessError.WriteError, "The transaction could not be committed.", exception);
            }
            EndTransaction(true);
        }

        internal void Rollback(BusinessTransaction transaction)
        {
            TestOwnThread();
            TestOpen(transaction);

            var newObjects = BusinessObjectFactory.ReleaseNewObjectList().Concat(Cache.Values).ToList();
            var loaded = ((ISessionImplementor)NHibernateSession).PersistenceContext.EntitiesByKey.Values
                .OfType<BusinessObject>().Union(_changed).Except(newObjects).ToList();
            try
            {
                if (NHibernateSession.Transaction.IsActive)
                    NHibernateSession.Transaction.Rollback();
                NHibernateSession.Clear();

                // The changes recorded in the transaction did not happen.
                ChangeHandler.ReleaseNotificationList();
                foreach (var bo in newObjects)
                    bo.State = EBusinessObjectState.Transient;

                foreach (var bo in loaded)
                {
                    // A parent is read again, as a move may have been rolled back.
                    bo.Parent = null;
                    if (_changed.Contains(bo) && (_settings.ReloadOnRollback || HasChangedCollection(bo)))
                    {
                        // Reading an object back reports it as modified.
                        NHibernateSession.Refresh(bo);
                        bo.State = EBusinessObjectState.Persistent;
                    }
                    else
                    {
                        // Otherwise a changed object keeps its values, from which later changes are saved.
                        NHibernateSession.Lock(bo, LockMode.None);
                    }
                }
            }
            finally
            {
                EndTransaction(false);
            }
        }

        /// <summary>
        /// A changed child or reference list cannot be taken back as it is, so its owner is read again.
        /// </summary>
        private bool HasChangedCollection(BusinessObject bo)
        {
            var implementor = (ISessionImplementor)NHibernateSession;
            return implementor.GetEntityPersister(null, bo).GetPropertyValues(bo, EntityMode.Poco)
                .OfType<IPersistentCollection>().Any(collection => collection.IsDirty);
        }

        private void EndTransaction(bool committed)
        {
            var transaction = _transaction;
            _transaction = null;
            Cache.Clear();
            _changed.Clear();
            if (!committed)
                BusinessObjectFactory.ResetFlushTables();

            var closed = TransactionClosed;
            if (closed != null)
                closed(transaction);
        }

        private void TestOpen(BusinessTransaction transaction)
        {
            if (transaction != _transaction)
                throw new BusinessException(this, EBusinessError.Transaction, "The transaction is not open.");
        }

        #endregion

        #region Tests

        internal void TestThread()
        {
            if (State != EBusinessSessionState.Active)
                throw new BusinessException(this, EBusinessError.Session,
                                            State == EBusinessSessionState.Closed ? "The business session is closed." : "The business session has failed and can only be closed.");
            TestOwnThread();
        }

        private void TestOwnThread()
        {
            if (Thread.CurrentThread != _thread)
                throw new BusinessException(this, EBusinessError.Session, "The business session belongs to another thread.");
        }

        internal void TestSession(BusinessObject bo)
        {
            TestThread();
            if (bo.SessionImpl != this)
                throw new BusinessException(this, EBusinessError.Session, "The business object belongs to another session.");
        }

        /// <summary>
        /// Tests the object and loads the lazy part of it that is about to be read.
        /// </summary>
        internal void TestSession(object proxy, BusinessObject bo)
        {
            TestSession(bo);
            if (!NHibernateUtil.IsInitialized(proxy))
            {
                BeginInternalTransaction();
                NHibernateUtil.Initialize(proxy);
            }
        }

        private void TestTransaction()
        {
            TestThread();
            if (_transaction == null)
                throw new BusinessException(this, EBusinessError.Transaction, "Business objects can only be changed in a transaction.");
        }

        #endregion

        #region Objects

        internal void Reload(BusinessObject bo, bool suppressNotification)
        {
            BeginInternalTransaction();
            if (suppressNotification)
                ChangeHandler.Enabled = false;
            try
            {
                // The handler sends the change notification when the lock ends.
                using (ChangeHandler.CreateNotificationLock())
                    NHibernateSession.Refresh(bo);
                bo.State &= ~EBusinessObjectState.NeedsRefresh;
            }
            finally
            {
                if (suppressNotification)
                    ChangeHandler.Enabled = true;
            }
        }

        internal IBusinessObject GetParent(BusinessObject bo)
        {
            TestSession(bo);
            BeginInternalTransaction();
            return BusinessObjectFactory.GetParent(bo);
        }

        internal TParent FindParent<TParent>(BusinessObject bo) where TParent : IBusinessObject
        {
            for (var parent = bo.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is TParent)
                    return (TParent)parent;
            }
            return default(TParent);
        }

        internal void SetInserted(BusinessObject bo)
        {
            bo.State |= EBusinessObjectState.NeedsFlush;
            ChangeHandler.OnInsert(bo);
        }

        internal void SetModified(IBusinessObject bo)
        {
            TestTransaction();
            Track(bo);
            BusinessObjectFactory.UpdateFlushTable(bo);
            ChangeHandler.OnModified(bo);
        }

        internal void SetDeleted(IBusinessObject bo)
        {
            Track(bo);
            // An object created in this transaction is no longer saved by the flush.
            BusinessObjectFactory.RemoveOnRollback(bo);
            Cache.Remove(bo.Key);
            ChangeHandler.OnDelete(bo);
        }

        /// <summary>
        /// A referenced object must belong to this session, and a new one is saved before the new
        /// object that refers to it.
        /// </summary>
        internal void CheckNewReference(BusinessObject bo, IBusinessObject reference)
        {
            if (reference == null)
                return;

            var referenced = BusinessObjectFactory.CastToBusinessObject(reference);
            if (referenced.SessionImpl != this)
                throw new BusinessException(this, EBusinessError.Session, "The referenced business object belongs to another session.");

            BusinessObjectFactory.SwitchBusinessObjectsIfNecessary(referenced, bo);
            bo.State |= EBusinessObjectState.LinksChanged;
        }

        /// <summary>
        /// Called in a flush once the new objects are saved: they are no longer transient, and the
        /// tables written so far need no other flush.
        /// </summary>
        internal void ResetModificationData()
        {
            BusinessObjectFactory.ResetFlushTables();
            foreach (var bo in Cache.Values)
                bo.State &= ~EBusinessObjectState.Transient;
        }

        internal void SendChangeNotification(IDictionary<BusinessObjectKey, IBusinessObjectChangeNotification> changes)
        {
            var changed = BusinessObjectsChanged;
            if (changed != null && changes.Count > 0)
                changed(this, changes.Values.ToList());
        }

        /// <summary>
        /// NHibernate leaves its session undefined once it has failed: such a business session can
        /// only be rolled back and closed.
        /// </summary>
        internal void EvaluateException(BusinessException exception)
        {
            if (exception.InnerException is HibernateException && State == EBusinessSessionState.Active)
                State = EBusinessSessionState.Faulted;
        }

        private void Track(IBusinessObject bo)
        {
            var businessObject = BusinessObjectFactory.CastToBusinessObject(bo);
            if (!_changed.Contains(businessObject))
                _changed.Add(businessObject);
        }

        #endregion

        /// <summary>
        /// Binds each business object NHibernate loads to the session.
        /// </summary>
        private class LoadInterceptor : EmptyInterceptor
        {
            private readonly BusinessSession _session;

            public LoadInterceptor(BusinessSession session)
            {
                _session = session;
            }

            public override bool OnLoad(object entity, object id, object[] state, string[] propertyNames, IType[] types)
            {
                var bo = entity as BusinessObject;
                if (bo != null)
                {
                    bo.SessionImpl = _session;
                    bo.State = EBusinessObjectState.Persistent;
                }
                return false;
            }
        }
    }

    internal class BusinessTransaction : IBusinessTransaction
    {
        private readonly BusinessSession _session;

        public BusinessTransaction(BusinessSession session)
        {
            _session = session;
        }

        public void Commit()
        {
            _session.Commit(this);
        }

        public void Rollback()
        {
            _session.Rollback(this);
        }
    }
}
