using System;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// Holds back change notifications of a session until it is disposed.
    /// </summary>
    public interface INotificationLock : IDisposable
    {
    }

    /// <summary>
    /// Reports one added, modified or deleted business object.
    /// </summary>
    public interface IBusinessObjectChangeNotification
    {
        EChangeNotificationType ChangeNotificationType { get; }

        IBusinessObject BusinessObject { get; }
    }

    /// <summary>
    /// The lock of a business object; disposing it releases the lock.
    /// </summary>
    public interface IBusinessObjectLock : IDisposable
    {
        IBusinessObjectLockInfo Info { get; }

        void Release();
    }

    /// <summary>
    /// Who holds the lock of a business object, and since when.
    /// </summary>
    public interface IBusinessObjectLockInfo
    {
        ELockingState State { get; }

        string LockedBy { get; }

        DateTime? LockedAt { get; }
    }
}
