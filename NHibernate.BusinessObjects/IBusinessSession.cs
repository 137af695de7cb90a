using System.Linq;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// The unit of work of one thread on a business document: it creates, queries and deletes business
    /// objects, and writes their changes in transactions.
    /// </summary>
    public interface IBusinessSession
    {
        EBusinessSessionState State { get; }

        /// <summary>Begins the transaction that changes to business objects must be made in.</summary>
        IBusinessTransaction BeginTransaction();

        /// <summary>Creates a new business object of the given interface type.</summary>
        TBO CreateObject<TBO>() where TBO : class, IBusinessObject;

        /// <summary>Deletes a business object with its children.</summary>
        void DeleteObject<TBO>(TBO bo) where TBO : class, IBusinessObject;

        /// <summary>Queries the stored business objects of the given type.</summary>
        IQueryable<TBO> Query<TBO>() where TBO : IBusinessObject;

        /// <summary>Holds back change notifications until the returned lock is disposed.</summary>
        INotificationLock CreateNotificationLock();

        /// <summary>Rolls back an open transaction and ends the session.</summary>
        void Close();

        /// <summary>Raised with the objects added, modified and deleted once notifications are no longer held back.</summary>
        event BusinessObjectsChangedDelegate BusinessObjectsChanged;

        event BusinessSessionClosedDelegate BusinessSessionClosed;
    }

    /// <summary>
    /// A transaction of a business session.
    /// </summary>
    public interface IBusinessTransaction
    {
        /// <summary>Writes the changes of the transaction.</summary>
        void Commit();

        /// <summary>Discards the changes of the transaction.</summary>
        void Rollback();
    }
}
