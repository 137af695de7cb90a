using System;
using System.Collections.Generic;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// The kind of failure a <see cref="BusinessException"/> reports.
    /// </summary>
    public enum EBusinessError
    {
        Document,
        Session,
        Transaction,
        ReadError,
        WriteError,
        Schema,
        AccessDenied,
        FatalError
    }

    /// <summary>
    /// The state of a business object; the flags combine.
    /// </summary>
    [Flags]
    public enum EBusinessObjectState
    {
        /// <summary>The object is stored in the database.</summary>
        Persistent = 1,
        /// <summary>The object is not (or no longer) stored in the database.</summary>
        Transient = 2,
        /// <summary>The object must be written at the next flush.</summary>
        NeedsFlush = 4,
        /// <summary>The object must be read again after it has been written, as the database fills some of its values.</summary>
        NeedsRefresh = 8,
        /// <summary>The links of the object to other objects have changed.</summary>
        LinksChanged = 16,
        /// <summary>The session of the object is no longer active.</summary>
        Disconnected = 32
    }

    /// <summary>
    /// The state of a business session.
    /// </summary>
    public enum EBusinessSessionState
    {
        Active,
        /// <summary>NHibernate failed in the session; it can only be rolled back and closed.</summary>
        Faulted,
        Closed
    }

    /// <summary>
    /// The state of the lock on a business object.
    /// </summary>
    public enum ELockingState
    {
        Unlocked,
        Locked,
        /// <summary>Another owner holds the lock.</summary>
        NoOwner,
        LockDenied,
        /// <summary>The lock this owner held has been removed by another.</summary>
        Deleted
    }

    /// <summary>
    /// The kind of change a change notification reports.
    /// </summary>
    public enum EChangeNotificationType
    {
        Added,
        Modified,
        Deleted
    }

    /// <summary>
    /// The modifier of a type in a description file.
    /// </summary>
    public enum ETypeModifier
    {
        Value,
        Abstract
    }

    public delegate void BusinessSessionOpenedDelegate(IBusinessSession session);

    public delegate void BusinessSessionClosedDelegate(IBusinessSession session);

    public delegate void BusinessObjectsChangedDelegate(IBusinessSession session, IList<IBusinessObjectChangeNotification> changes);

    public delegate void LockedHandler();

    public delegate void UnlockedHandler();
}
