/*
 * Ties a database record lock to a disposable scope. The constructor tries to acquire the lock,
 * optionally taking it over from another owner, and Dispose or Release removes it once.
 */
using System;

namespace NHibernate.BusinessObjects.Locking
{
    class BusinessObjectLock : IBusinessObjectLock
    {
        public BusinessObjectLock(IBusinessObject bo, bool takeOver)
        {
            BusinessObject = (BusinessObject)bo;
            // A denied lock does not throw here; it shows up as LockDenied in Info.State, which
            // callers must check.
            Info = BusinessObjectLocking.TryGetLock(BusinessObject, takeOver);
        }

        private bool IsDisposed { get; set; }
        private BusinessObject BusinessObject { get; set; }

        #region IBusinessObjectLock Members

        public IBusinessObjectLockInfo Info { get; private set; }

        public void Release()
        {
            Dispose();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Release lock when locking scope ends (not object natural end of life).
            if (!IsDisposed)
            {
                // ReleaseLock runs even if the lock was never obtained, and it deletes the row
                // only when the row belongs to this machine and user.
                BusinessObjectLocking.ReleaseLock(BusinessObject);
                IsDisposed = true;
            }
        }

        #endregion
    }
}
