/*
 * Holds pending change notifications twice over: a dictionary for lookup by object key and a list
 * of the keys in the order they were added.
 */
using System.Collections.Generic;

namespace NHibernate.BusinessObjects.Notification
{
    internal class ModificationLists
    {
        public ModificationLists()
        {
            ChangedObjects = new Dictionary<BusinessObjectKey, IBusinessObjectChangeNotification >();
            ChangedObjectIds = new List<BusinessObjectKey>();
        }

        public Dictionary<BusinessObjectKey, IBusinessObjectChangeNotification> ChangedObjects { get; private set; }

        public List<BusinessObjectKey> ChangedObjectIds { get; private set; }

        /// <summary>
        /// Both collections are updated together; a duplicate key makes Dictionary.Add throw before
        /// the list is touched.
        /// </summary>
        public void Add(BusinessObjectKey id, IBusinessObjectChangeNotification notificationObject)
        {
            ChangedObjects.Add(id, notificationObject);
            ChangedObjectIds.Add(id);
        }

        public void Remove(BusinessObjectKey id)
        {
            ChangedObjects.Remove(id);
            ChangedObjectIds.Remove(id);
        }
    }
}
