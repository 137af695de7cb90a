/*
 * Persistent lock row: one per locked object, found by the string form of the object's key and
 * naming the owner and the time it was taken.
 */
using System;

namespace NHibernate.BusinessObjects.Locking
{
	/// <summary>
	/// Persistent lock data.
	/// </summary>
	class Lock
	{
		/// <summary>
		/// Each Lock gets a new Guid on construction, so every row created in code has its
		/// identifier before it is saved.
		/// </summary>
		public Lock()
		{
            Id = Guid.NewGuid();
		}

        /// <summary>
        /// The members are virtual so the mapper can proxy them.
        /// </summary>
        public virtual Guid Id { get; set; }
        public virtual string ObjectId { get; set; }
        public virtual string LockedBy { get; set; }
        public virtual DateTime LockedAt { get; set; }
	}
}
