/*
 * Immutable result of a lock query: a state and, when a lock row exists, the owner string and the
 * time the lock was taken.
 */
using System;

namespace NHibernate.BusinessObjects.Locking
{
    class BusinessObjectLockInfo : IBusinessObjectLockInfo
    {
        /// <summary>
        /// Used for states that have no row behind them, such as Unlocked, Deleted, or LockDenied
        /// after a failure; owner and time stay null.
        /// </summary>
        public BusinessObjectLockInfo(ELockingState state)
        {
            State = state;
            LockedBy = null;
            LockedAt = null;
        }
        public BusinessObjectLockInfo(ELockingState state, string lockedBy, DateTime? lockedAt)
        {
            State = state;
            LockedBy = lockedBy;
            LockedAt = lockedAt;
        }

        #region IBusinessObjectLockInfo Members

        /// <summary>
        /// Where the shown code creates or renews locks, this time comes from DateTime.UtcNow.
        /// </summary>
        public DateTime? LockedAt { get; private set; }
        public string LockedBy { get; private set; }
        public ELockingState State { get; private set; }

        #endregion

    }
}
