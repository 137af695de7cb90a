/*
 * Keeps one BusinessObjectChangeHandler per open business session and wires NHibernate pre-insert,
 * pre-update, pre-delete and refresh listeners, each pointing back to this manager, into the
 * configuration. Initialize must run first: it stores the document, subscribes to its
 * session-opened event and registers the listeners. After that, each opened session gets a handler
 * that is dropped again when the session closes. Listeners find the handler for their session
 * through GetChangeHandler, and Uninitialize unsubscribes from the document and releases the
 * dictionary and document.
 */
using System.Collections.Generic;
using System.Linq;
using Iesi.Collections.Generic;
using NHibernate.Cfg;
using NHibernate.Event;

namespace NHibernate.BusinessObjects.Notification
{
    internal class BusinessObjectChangeManager
    {
        /// <summary>
        /// Maps each open session to its handler; read and written under _changeHandlersLock.
        /// </summary>
        private Dictionary<IBusinessSession, BusinessObjectChangeHandler> ChangeHandlers { get; set; }

        // Sessions of several threads open and close through the one dictionary.
        private readonly object _changeHandlersLock = new object();

        private BusinessDocument Document { get; set; }

        public void Initialize(Configuration configuration, BusinessDocument document)
        {
            Document = document;
            Document.BusinessSessionOpened += AddSession;

            ChangeHandlers = new Dictionary<IBusinessSession, BusinessObjectChangeHandler>();
            // The listeners are appended to those already configured, keeping any existing ones in
            // the arrays.
            RegisterEventListener(configuration);
        }

        public void Uninitialize()
        {
            // Unsubscribing stops new sessions from getting handlers; handlers of sessions already
            // open stay subscribed to their session's transaction events.
            Document.BusinessSessionOpened -= AddSession;

            ChangeHandlers = null;
            Document = null;
        }

        private void AddSession(IBusinessSession session)
        {
            // Dictionary.Add throws if the same session is added twice, so each session must be
            // reported only once.
            lock (_changeHandlersLock)
                ChangeHandlers.Add(session, new BusinessObjectChangeHandler((BusinessSession)session));

            // The closed handler removes the entry under the same lock, so a lookup from another
            // thread never sees the dictionary mid-change; the lambda uses the captured session
            // rather than its argument.
            session.BusinessSessionClosed += p => { lock (_changeHandlersLock) ChangeHandlers.Remove(session); };
        }

        private void RegisterEventListener(Configuration configuration)
        {
            EventListeners eventListeners = configuration.EventListeners;

            // Each new listener is given this manager through its ChangeManager property and
            // placed after the existing listeners for its type.
            configuration.SetListeners(ListenerType.PreInsert,
                                       eventListeners.PreInsertEventListeners.Concat(new[]
                                                                                         {
                                                                                             new PreInsertEventListener
                                                                                             {
                                                                                                 ChangeManager = this
                                                                                             }
                                                                                         }).ToArray());
            configuration.SetListeners(ListenerType.PreUpdate,
                                        eventListeners.PreUpdateEventListeners.Concat(new[]
                                                                                         {
                                                                                             new PreUpdateEventListener
                                                                                             {
                                                                                                 ChangeManager = this
                                                                                             }
                                                                                         }).ToArray());
            configuration.SetListeners(ListenerType.PreDelete,
                                        eventListeners.PreDeleteEventListeners.Concat(new IPreDeleteEventListener[]
                                                                                         {
                                                                                             new PreDeleteEventListener
                                                                                             {
                                                                                                 ChangeManager = this
                                                                                             }
                                                                                         }).ToArray());
            // Refresh events are hooked the same way as the three pre-events.
            configuration.SetListeners(ListenerType.Refresh,
                                        eventListeners.RefreshEventListeners.Concat(new[]
                                                                                       {
                                                                                           new RefreshEventListener()
                                                                                           {
                                                                                               ChangeManager = this
                                                                                           }
                                                                                       }).ToArray());
        }

        public BusinessObjectChangeHandler GetChangeHandler(IBusinessSession session)
        {
            BusinessObjectChangeHandler changeHandler;
            lock (_changeHandlersLock)
                ChangeHandlers.TryGetValue(session, out changeHandler);
            return changeHandler;
        }
    }
}
