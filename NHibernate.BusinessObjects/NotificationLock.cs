/*
 * Suspends a change handler for the life of a using scope. The constructor locks the handler and
 * the first Dispose unlocks it; later Dispose calls do nothing, so each lock is paired with
 * exactly one unlock.
 */
using System;
using NHibernate.BusinessObjects.Notification;

namespace NHibernate.BusinessObjects
{
    class NotificationLock : INotificationLock
    {
        public NotificationLock(BusinessObjectChangeHandler changeHandler)
        {
            ChangeHandler = changeHandler;
            ChangeHandler.Lock();
        }

        private BusinessObjectChangeHandler ChangeHandler { get; set; }
        private bool Disposed { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            if (Disposed)
                return;
            ChangeHandler.Unlock();
            Disposed = true;
        }

        #endregion
    }
}
