/*
 * Shared base for listeners: holds the change manager and finds the change handler for a business
 * object's session.
 */
namespace NHibernate.BusinessObjects.Notification
{
    class EventListener
    {
        #region Common

        /// <summary>
        /// Must be set before GetChangedHandler is called.
        /// </summary>
        public BusinessObjectChangeManager ChangeManager { get; set; }

        protected BusinessObjectChangeHandler GetChangedHandler(IBusinessObject bo)
        {
            return ChangeManager.GetChangeHandler(bo.Session);
        }

        #endregion
    }
}
