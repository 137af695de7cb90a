/*
 * Replaces the default auto flush before a query for the document's current session, as
 * FlushEventListener does for the flush: new objects are saved first, so that the query finds
 * them. Auto flushes from any other session go straight to the default behaviour.
 */
using NHibernate.Event;
using NHibernate.Event.Default;

namespace NHibernate.BusinessObjects.Listener
{
    internal class AutoFlushEventListener : DefaultAutoFlushEventListener
    {
        public BusinessDocument Document { get; private set; }

        public AutoFlushEventListener(BusinessDocument document)
        {
            Document = document;
        }

        public override void OnAutoFlush(AutoFlushEvent @event)
        {
            BusinessSession session = (BusinessSession)Document.CurrentSession;

            if (session != null && @event.Session.Equals(session.NHibernateSession))
            {
                if (session.BeginInternalTransaction())
                {
                    var added = FlushListenerExtension.SaveAddedObjects(session);
                    FlushListenerExtension.ResetModificationData(session);
                    base.OnAutoFlush(@event);
                    FlushListenerExtension.ReloadAddedObjectsIfNeeded(added);
                }
            }
            else
            {
                base.OnAutoFlush(@event);
            }
        }
    }
}
