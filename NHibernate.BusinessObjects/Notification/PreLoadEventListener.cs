/*
 * Provides a base for pre-operation listeners that reads an event's entity as a business object,
 * and the pre-load listener type derived from it.
 */
using NHibernate.Event;

namespace NHibernate.BusinessObjects.Notification
{
    class PreEventListener : EventListener
    {
        /// <summary>
        /// Returns null when the entity is not a business object, so callers must check for null.
        /// </summary>
        protected IBusinessObject GetBusinessObject(IPreDatabaseOperationEventArgs eventArgs)
        {
            return eventArgs.Entity as IBusinessObject;
        }
    }

    class PreLoadEventListener : PreEventListener, IPreLoadEventListener
    {
        #region IPreLoadEventListener Members

        public void OnPreLoad(PreLoadEvent @event)
        {
        }

        #endregion
    }
}
