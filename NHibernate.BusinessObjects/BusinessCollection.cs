/*
 * Wraps a set of child business objects so that every read goes through the owner's session test
 * and every change goes through the owner's record lock. The set is fetched through a delegate on
 * each access rather than cached, and the InternalSet getter runs the session test on the current
 * set before it hands out the delegate. Clear, Remove, Move and CreateObject first test the
 * owner's lock (Move the target owner's too), then change the set, then mark the owner modified so
 * the collection is written on flush. Direct Add is refused, so new children only arrive through
 * CreateObject.
 */
using System;
using System.Collections.Generic;
using Iesi.Collections.Generic;

namespace NHibernate.BusinessObjects
{
    public class BusinessCollection<TBO> : IBusinessCollection<TBO>, ICollection<TBO>
        where TBO : class, IBusinessObject
    {
        /// <summary>
        /// Called on every access, so the set is fetched fresh each time and never held by this
        /// collection.
        /// </summary>
        public delegate Iesi.Collections.Generic.ISet<TBO> GetInternalSetDelegate();
        public delegate IBusinessSession GetSessionDelegate();

        private GetInternalSetDelegate _internalSet;

        public BusinessCollection(IBusinessObject owner, GetInternalSetDelegate internalSet, GetSessionDelegate session)
        {
            Owner = (BusinessObject)owner;
            Session = session;
            InternalSet = internalSet;
        }

        /// <summary>
        /// Every read of this property runs the session test against the current set before
        /// returning the delegate, so each InternalSet() call fetches the set twice: once for the
        /// test and once by the caller.
        /// </summary>
        protected GetInternalSetDelegate InternalSet
        {
            get
            {
                TestSession(_internalSet());
                return _internalSet;
            }
            set
            {
                _internalSet = value;
            }
        }
        protected GetSessionDelegate Session { get; set; }

        #region IBusinessCollection<TBO> Members

        /// <summary>
        /// Moves business object in this collection to anther collection.
        /// Somehow a same as adding item in this list to the new collection and remove from this.
        /// </summary>
        /// <typeparam name="TTarget">Target collection type.</typeparam>
        /// <param name="bo">Business object to move.</param>
        /// <param name="target">Target collection to move business object to.</param>
        public void Move<TTarget>(TBO bo, IBusinessCollection<TTarget> target)
            where TTarget : IBusinessObject
        {
            // Same type of collection?
            if (!(typeof(TTarget).IsInstanceOfType(bo)))
                throw new BusinessException(Session(), EBusinessError.Session, "Business object cannot be moved. Wrong type of target list.");

            // The type check above only compares the object with TTarget; this one also requires
            // the object to belong to this collection before anything is changed.
            if (!InternalSet().Contains(bo))
                throw new BusinessException
                    (Session(), EBusinessError.Session, "Business object cannot be moved. It is not a contained in the current child list.");

            // The target must be a collection of this type; it is checked before anything changes.
            BusinessCollection<TBO> targetCollection = target as BusinessCollection<TBO>;
            if (targetCollection == null)
                throw new BusinessException(Session(), EBusinessError.Session, "Business object cannot be moved. Wrong type of target list.");

            // Both owners change, so both owners' locks are tested.
            TestObjectLock();
            targetCollection.TestObjectLock();

            // Remove from child list.
            InternalSet().Remove(bo);
            SetModified();
            // Add in new list.
            targetCollection.InternalSet().Add(bo);
            // The target's owner is marked modified too, so both collections are written on flush.
            targetCollection.SetModified();
            // Update parent to new owner.
            ((BusinessObject)(object)bo).Parent = targetCollection.Owner;
        }
        /// <summary>
        /// The owner whose lock every change tests and which every change marks modified; it is set
        /// only by the constructor.
        /// </summary>
        protected BusinessObject Owner { get; private set; }
        /// <summary>
        /// Casts the delegate's session to the concrete type that provides DeleteObject,
        /// CreateObject, SetModified and TestSession.
        /// </summary>
        private BusinessSession SessionImpl
        {
            get { return (BusinessSession)Session(); }
        }
        IBusinessSession IBusinessCollection<TBO>.Session
        {
            get { return Session(); }
        }
        #endregion
        #region IEnumerable<TBO> Implementation
        IEnumerator<TBO> IEnumerable<TBO>.GetEnumerator()
        {
            return InternalSet().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return InternalSet().GetEnumerator();
        }
        #endregion

        #region ICollection<TBO> Implementation
        void ICollection<TBO>.Add(TBO item)
        {
            // Can not add anything directly to the list, as the dependency
            // between the collection target and the objects in the collection cannot
            // be ensured. One cannot add the object to an arbitrary collection, only to 'this'...
            throw new InvalidOperationException("Cannot add objects to the list. Use the Create...() method to add new objects to the list.");
        }
        /// <summary>
        /// Each child is passed to the session's DeleteObject while the set still holds it, and
        /// only then is the set emptied.
        /// </summary>
        void ICollection<TBO>.Clear()
        {
            TestObjectLock();
            // Set all objects to be deleted...
            foreach (TBO bo in InternalSet())
                SessionImpl.DeleteObject(bo);
            // Get rid of all objects ...
            InternalSet().Clear();
            // The collection must be updated in the database...
            SetModified();
        }
        bool ICollection<TBO>.Contains(TBO item)
        {
            return InternalSet().Contains(item);
        }
        void ICollection<TBO>.CopyTo(TBO[] array, int arrayIndex)
        {
            InternalSet().CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Returns false without testing the lock when the item is absent; only an actual removal
        /// needs the lock and hands the object to DeleteObject.
        /// </summary>
        bool ICollection<TBO>.Remove(TBO item)
        {
            // Remove the requested object from the collection...
            if (InternalSet().Contains(item))
            {
                TestObjectLock();
                SessionImpl.DeleteObject(item);
                InternalSet().Remove(item);
                // The collection must be updated in the database...
                SetModified();
                return true;
            }
            return false;
        }

        int ICollection<TBO>.Count
        {
            get { return InternalSet().Count; }
        }
        bool ICollection<TBO>.IsReadOnly
        {
            get { return InternalSet().IsReadOnly; }
        }
        #endregion
        #region Helpers
        /// <summary>
        /// The lock test comes first, so a lock failure throws before the session creates anything
        /// or the set changes.
        /// </summary>
        protected TNewBO CreateObject<TNewBO>()
            where TNewBO : class, TBO
        {
            // Test if this object may be manipulated...
            TestObjectLock();

            // Create a new object of the requested concrete type...
            TNewBO res = SessionImpl.CreateObject<TNewBO>();
            // When it could be created it must be added to the collection and session...
            InternalSet().Add(res);
            SetModified();
            return res;
        }
        protected void SetModified()
        {
            SessionImpl.SetModified(Owner);
        }

        /// <summary>
        /// Hands the current set and the owner to the session's test; runs on every read of
        /// InternalSet.
        /// </summary>
        private void TestSession(Iesi.Collections.Generic.ISet<TBO> set)
        {
            SessionImpl.TestSession(set, Owner);
        }
        /// <summary>
        /// The locking module returns at once when the owner holds no lock object, and otherwise
        /// checks the owner's lock row in the database.
        /// </summary>
        private void TestObjectLock()
        {
            Locking.BusinessObjectLocking.TestLock(Owner);
        }
        #endregion
    }
}
