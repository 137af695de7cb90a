/*
 * These helpers run around a flush. They take the newly created objects from the factory, put them
 * in the session cache and save them, clear the modification data, and after the flush reload any
 * added objects flagged for refresh.
 */
using System.Collections.Generic;

using Iesi.Collections.Generic;

using NHibernate.Event.Default;

namespace NHibernate.BusinessObjects.Listener
{
	/// <summary>
	/// Provides flush consistency for manually created objects and bulk database operations.
	/// </summary>
	internal static class FlushListenerExtension
	{
		public static void ResetModificationData(BusinessSession session)
		{
			// Clears all business objects modification data to prevent modified objects to be saved.
			session.ResetModificationData();
		}

		/// <summary>
		/// Returns the released list even when it is empty, so the caller can always pass it on to
		/// ReloadAddedObjectsIfNeeded.
		/// </summary>
		public static IList<BusinessObject> SaveAddedObjects(BusinessSession session)
		{
			// Get and release the current added objects.
			IList<BusinessObject> added = session.BusinessObjectFactory.ReleaseNewObjectList();
			// If no object was added we are done.
			if (added.Count == 0)
				return added;

			ISession s = session.NHibernateSession;

			// Move the added objects to the session cache and commit dirty flag.
			foreach (BusinessObject bo in added)
			{
				session.Cache.Add(bo.Key, bo);
                // Clears NeedsFlush and sets Persistent while keeping every other state bit; for
                // example, NeedsFlush plus LinksChanged becomes Persistent plus LinksChanged.
                bo.State = (bo.State & ~EBusinessObjectState.NeedsFlush) | EBusinessObjectState.Persistent;
			}

			// After they are added to the session cache, save them to prevent loading the object from the database again.
			foreach (BusinessObject bo in added)
				s.Save(bo);

			return added;
		}

		public static void ReloadAddedObjectsIfNeeded(IList<BusinessObject> added)
		{
			// Reloads added objects to keep their references (Key) to children.
			foreach (BusinessObject bo in added)
			{
				if ((bo.State & EBusinessObjectState.NeedsRefresh) == EBusinessObjectState.NeedsRefresh)
					bo.Reload(true);
				// LinksChanged is cleared for every added object, whether or not it was reloaded.
				bo.State &= ~EBusinessObjectState.LinksChanged;
			}
		}
	}
}
