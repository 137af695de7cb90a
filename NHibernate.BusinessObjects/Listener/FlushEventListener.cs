/*
 * Replaces the default flush for the document's current session. New objects are saved first, then
 * modification data is reset, then the standard flush runs, and last the added objects are
 * reloaded when flagged. Flushes from any other session go straight to the default behaviour.
 */
using System;
using System.Collections.Generic;

using NHibernate.Event.Default;
using NHibernate.Engine;

namespace NHibernate.BusinessObjects.Listener
{
	/// <summary>
	/// Intercepts the flush event and adds some bo-logic.
	/// <remarks>
	/// Some details about the order of session operations:
	/// 1) Update local links between the business objects.
	/// 2) First save the added objects.
	/// 3) Reset the modification data; now only modified object remains.
	/// 4) Let NHibernate save the modified objects.
	/// 5) Before the objects are loaded from the cache, check that the objects has the needed information.
	/// 6) Load the objects.
	/// </remarks>
	/// </summary>
	internal class FlushEventListener : DefaultFlushEventListener
	{
        public BusinessDocument Document { get; private set; }

        public FlushEventListener(BusinessDocument document)
            : base()
        {
            Document = document;
        }

        public override void OnFlush(NHibernate.Event.FlushEvent @event)
        {
            // The current session is read on every flush, so the listener follows whichever
            // session the document holds at that moment.
            BusinessSession session = (BusinessSession)Document.CurrentSession;

            // We only intercept flush calls from our session; a thread without one has none.
            if (session != null && @event.Session.Equals(session.NHibernateSession))
            {
                // When BeginInternalTransaction returns false nothing is flushed, not even by the
                // base flush.
                if (session.BeginInternalTransaction())
                {
                    // First add the new objects ...
                    IList<BusinessObject> added =
                        Listener.FlushListenerExtension.SaveAddedObjects(session);
                    // ... then reset the modified data to prevent the just added objects to be modified...
                    Listener.FlushListenerExtension.ResetModificationData(session);

                    // Do the real flush ...
                    base.OnFlush(@event);

                    // and finaly reload added objects if they needs to be reloaded ...
                    Listener.FlushListenerExtension.ReloadAddedObjectsIfNeeded(added);
                }
            }
            else
            {
                base.OnFlush(@event);
            }
        }
    }
}
