using NHibernate.BusinessObjects.Structure;

namespace NHibernate.BusinessObjects
{
    #region BusinessObject<TKey>
    /// <summary>
    /// A <see cref="BusinessObject"/> derived class for a specified key type.
    /// </summary>
    /// <typeparam name="TKey"> The type of the key for objects of the class.</typeparam>
    public abstract class BusinessObject<TKey> : BusinessObject, IBusinessObject<TKey>
        where TKey : struct
    {
        private TKey _id;

        /// <summary>
        /// Initializes a new <c>BusinessObject</c> instance.
        /// </summary>
        protected BusinessObject()
        {
        }

        /// <summary>
        /// Initializes a new <c>BusinessObject</c> instance.
        /// </summary>
        /// <param name="id">The new object's key.</param>
        protected BusinessObject(TKey id)
        {
            _id = id;
            _key = new BusinessObjectKey(_id, GetType().Name);
        }

        /// <summary>
        /// Returns the object's key.
        /// </summary>
        public TKey Id { get { return _id; } }
    }
    #endregion
}
