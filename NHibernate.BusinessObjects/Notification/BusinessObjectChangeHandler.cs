/*
 * Collects the insert, update, modify and delete changes of one business session into a pending
 * list keyed by object key, merging repeated changes to the same object, and sends them to the
 * session as one batch. Transactions opening and closing on the session drive a nested lock count.
 * When the last lock is released, the Unlocked event fires and the pending list is swapped out and
 * passed to SendChangeNotification. The Enabled switch is a separate nesting counter; while it is
 * disabled, the On* methods record nothing.
 */
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace NHibernate.BusinessObjects.Notification
{
    internal class BusinessObjectChangeHandler
    {
        /// <summary>
        /// Nesting depth of disable requests; changes are recorded only while it is zero.
        /// </summary>
        private int _enabledCounter;
        /// <summary>
        /// Depth of nested locks, for example one per open transaction; notifications are sent when
        /// it returns to zero.
        /// </summary>
        private int _lockCount;

        public BusinessObjectChangeHandler(BusinessSession sessionImpl)
        {
            this.ModificationLists = new ModificationLists();
            this.SessionImpl = sessionImpl;
            // Subscribing here ties batching to transactions: each opened transaction adds a lock
            // and each closed one removes it.
            this.SessionImpl.TransactionOpened += this.OnTransactionOpened;
            this.SessionImpl.TransactionClosed += this.OnTransactionClosed;
        }

        private BusinessSession SessionImpl { get; set; }

        /// <summary>
        /// The modification lists.
        /// </summary>
        private ModificationLists ModificationLists { get; set; }

        /// <summary>
        /// 	Gets or sets a value indicating whether enabled.
        /// </summary>
        public bool Enabled
        {
            get { return _enabledCounter == 0; }
            set
            {
                // Each false must be paired with a true: two disables followed by one enable leave
                // the counter at 1, so Enabled stays false.
                if (value)
                {
                    _enabledCounter--;
                }
                else
                {
                    _enabledCounter++;
                }
            }
        }

        /// <summary>
        /// The create notification lock.
        /// </summary>
        /// <returns>
        /// The notification lock.
        /// </returns>
        public INotificationLock CreateNotificationLock()
        {
            return new NotificationLock(this);
        }
        
        /// <summary>
        /// The lock.
        /// </summary>
        public void Lock()
        {
            // Locked is raised only on the first lock, so nested locks give one event.
            if (_lockCount == 0)
            {
                if (Locked != null)
                {
                    Locked();
                }
            }

            _lockCount++;
        }

        /// <summary>
        /// The unlock.
        /// </summary>
        public void Unlock()
        {
            // Only the unlock that brings the count back to zero raises Unlocked and sends; inner
            // unlocks just decrement.
            if (--_lockCount != 0)
            {
                return;
            }

            if (Unlocked != null)
            {
                Unlocked();
            }

            // The lists are swapped for fresh ones before sending, so changes recorded during the
            // send go into the next batch.
            SessionImpl.SendChangeNotification(ReleaseNotificationList().ChangedObjects);
        }

        /// <summary>
        /// 	Gets a value indicating whether is locked.
        /// </summary>
        public bool IsLocked
        {
            get { return _lockCount != 0; }
        }

        /// <summary>
        /// The locked.
        /// </summary>
        public event LockedHandler Locked;

        /// <summary>
        /// The unlocked.
        /// </summary>
        public event UnlockedHandler Unlocked;

        public void OnDelete(IBusinessObject bo)
        {
            if (!Enabled)
            {
                return;
            }

            if (!ModificationLists.ChangedObjects.ContainsKey(bo.Key))
            {
                ModificationLists.Add(
                    bo.Key,
                    new BusinessObjectChangeNotification(EChangeNotificationType.Deleted, bo));
            }
            else
            {
                // Another on hold change is pending
                IBusinessObjectChangeNotification changeNotification = ModificationLists.ChangedObjects[bo.Key];
                // Merging with a pending change: Modified then Deleted becomes Deleted, while
                // Added then Deleted cancels out so nothing is sent for the object; an existing
                // Deleted entry is left as is.
                switch (changeNotification.ChangeNotificationType)
                {
                    case EChangeNotificationType.Modified:
                        ((BusinessObjectChangeNotification)changeNotification).ChangeNotificationType = EChangeNotificationType.Deleted;
                        break;

                    case EChangeNotificationType.Added:
                        ModificationLists.Remove(bo.Key);
                        break;
                }
            }
        }

        public void OnInsert(IBusinessObject bo)
        {
            if (!Enabled)
            {
                return;
            }

            if (!ModificationLists.ChangedObjects.ContainsKey(bo.Key))
            {
                ModificationLists.Add(
                    bo.Key,
                    new BusinessObjectChangeNotification(EChangeNotificationType.Added, bo));
            }
            else
            {
                IBusinessObjectChangeNotification changeNotification = ModificationLists.ChangedObjects[bo.Key];
                // Deleted then inserted again cancels out and the entry is removed; a pending
                // Added or Modified entry is kept unchanged.
                if (changeNotification.ChangeNotificationType == EChangeNotificationType.Deleted)
                {
                    ModificationLists.Remove(bo.Key);
                }
            }
        }

        public void OnUpdate(IBusinessObject bo)
        {
            if (!Enabled)
            {
                return;
            }

            // A Modified entry is added only for keys with no pending change, so an existing Added
            // or Deleted entry keeps its type.
            if (!ModificationLists.ChangedObjects.ContainsKey(bo.Key))
            {
                ModificationLists.Add(
                    bo.Key,
                    new BusinessObjectChangeNotification(EChangeNotificationType.Modified, bo));
            }
        }

        public void OnModified(IBusinessObject bo)
        {
            if (!Enabled)
            {
                return;
            }

            if (!ModificationLists.ChangedObjects.ContainsKey(bo.Key))
            {
                ModificationLists.Add(
                    bo.Key,
                    new BusinessObjectChangeNotification(EChangeNotificationType.Modified, bo));
            }
        }

        /// <summary>
        /// The release notification list.
        /// </summary>
        /// <returns>
        /// The modification list.
        /// </returns>
        internal ModificationLists ReleaseNotificationList()
        {
            // Hands the current lists to the caller and starts empty ones, so later changes cannot
            // alter the batch being sent.
            ModificationLists changedLists = ModificationLists;
            ModificationLists = new ModificationLists();
            return changedLists;
        }

        /// <summary>
        /// The get objects.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// The business objects with the given change type.
        /// </returns>
        public IList<IBusinessObject> GetObjects(EChangeNotificationType type)
        {
            // Reads the pending, not yet sent, changes; for example, with entries A Added and B
            // Modified, asking for Added returns only A's object.
            return ModificationLists.ChangedObjects.Values.Where(
                changeNotification => (changeNotification.ChangeNotificationType == type)).Select(
                    changeNotification => changeNotification.BusinessObject).ToList<IBusinessObject>();
        }

        private void OnTransactionOpened(IBusinessTransaction transaction)
        {
            Lock();            
        }

        private void OnTransactionClosed(IBusinessTransaction transaction)
        {
            Unlock();
        }
    }
}
