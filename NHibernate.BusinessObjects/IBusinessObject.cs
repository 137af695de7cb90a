namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// An object stored in a business document.
    /// </summary>
    public interface IBusinessObject
    {
        BusinessObjectKey Key { get; }

        IBusinessSession Session { get; }

        /// <summary>The object that holds this one as a child, or null.</summary>
        IBusinessObject Parent { get; }

        EBusinessObjectState State { get; }

        /// <summary>Locks the object for this owner, taking the lock from another owner if asked to.</summary>
        IBusinessObjectLock AcquireLock(bool takeOver);

        IBusinessObjectLockInfo GetLockInfo();

        /// <summary>Reads the object again from the database.</summary>
        void Reload(bool suppressNotification);

        /// <summary>The nearest ancestor of the given type, or null.</summary>
        TParent FindParent<TParent>() where TParent : IBusinessObject;
    }

    /// <summary>
    /// A business object with a key of the given type.
    /// </summary>
    public interface IBusinessObject<TKey> : IBusinessObject
    {
        TKey Id { get; }
    }
}
