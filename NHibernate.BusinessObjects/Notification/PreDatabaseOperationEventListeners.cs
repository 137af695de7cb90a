/*
 * Report each business object that NHibernate is about to insert, update or delete to its
 * session's change handler, as RefreshEventListener does for refreshed objects; entities that are
 * not business objects are ignored. None of them vetoes the operation.
 */
using NHibernate.Event;

namespace NHibernate.BusinessObjects.Notification
{
    class PreInsertEventListener : PreEventListener, IPreInsertEventListener
    {
        public bool OnPreInsert(PreInsertEvent @event)
        {
            IBusinessObject bo = GetBusinessObject(@event);
            if (bo != null)
                GetChangedHandler(bo).OnInsert(bo);
            return false;
        }
    }

    class PreUpdateEventListener : PreEventListener, IPreUpdateEventListener
    {
        public bool OnPreUpdate(PreUpdateEvent @event)
        {
            IBusinessObject bo = GetBusinessObject(@event);
            if (bo != null)
                GetChangedHandler(bo).OnUpdate(bo);
            return false;
        }
    }

    class PreDeleteEventListener : PreEventListener, IPreDeleteEventListener
    {
        public bool OnPreDelete(PreDeleteEvent @event)
        {
            IBusinessObject bo = GetBusinessObject(@event);
            if (bo != null)
                GetChangedHandler(bo).OnDelete(bo);
            return false;
        }
    }
}
