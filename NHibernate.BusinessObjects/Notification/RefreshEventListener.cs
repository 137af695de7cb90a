/*
 * Reports each refreshed business object to its session's change handler as an update; entities
 * that are not business objects are ignored.
 */
using NHibernate.Event;

namespace NHibernate.BusinessObjects.Notification
{
	class RefreshEventListener : EventListener, IRefreshEventListener
	{
		#region IRefreshEventListener Members
		public void OnRefresh(RefreshEvent @event)
		{
            IBusinessObject bo = GetBusinessObject(@event);
            if (bo != null)
            {
                GetChangedHandler(bo).OnUpdate(bo);
            }
		}

		public void OnRefresh(RefreshEvent @event, System.Collections.IDictionary refreshedAlready)
		{
		}
		#endregion

        protected IBusinessObject GetBusinessObject(RefreshEvent eventArgs)
        {
            return eventArgs.Entity as IBusinessObject;
        }
    }
}
