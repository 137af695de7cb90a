/*
 * Serves as the base for session-bound business records: it derives identity from the record's Id
 * and type name, reaches the session for reloading, parent lookup, creation, deletion and checks,
 * and hands out locks. Property changes go straight to subscribers unless the session's change
 * handler is locked. While it is locked they are queued, and the first queued change subscribes to
 * the handler's Unlocked event, which then sends each distinct queued name once.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using NHibernate.BusinessObjects.Locking;
using NHibernate.BusinessObjects.Notification;

namespace NHibernate.BusinessObjects
{
	public abstract class BusinessObject : IBusinessObject, IVisitable
	{
		#region delegates

		protected event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region members

		private readonly List<string> _notificationCache = new List<string>();
		/// <summary>
		/// Caches a locked reading so that Unlocked is subscribed only once per lock period;
		/// OnUnlock resets it.
		/// </summary>
		private bool _isLocked;
		
		protected BusinessObjectKey _key;
		private IBusinessObject _parent;
		private EBusinessObjectState _state;

		#endregion


		#region constructor

		/// <summary>
		/// New instances start as Persistent; the State getter still reports Disconnected while the
		/// session is inactive.
		/// </summary>
		protected BusinessObject()
		{
			State = EBusinessObjectState.Persistent;
		}

		#endregion

		#region properties

		internal BusinessSession SessionImpl
		{
			get;
			set;
		}

		/// <summary>
		/// Used to track the locking of this object.
		/// </summary>
		internal Locking.Lock ObjectLock
		{
			get;
			set;
		}

		private bool IsLocked
		{
			// Queries the change handler only while not already locked; on the first locked
			// reading it subscribes OnUnlock, so later reads return the cached true without
			// subscribing again.
			get
			{
				if (!_isLocked)
				{
					_isLocked = SessionImpl.ChangeHandler.IsLocked;
					if (_isLocked)
						SessionImpl.ChangeHandler.Unlocked += OnUnlock; 
				}

				return _isLocked;
			}
		}

		#region IBusinessObject Members

		public BusinessObjectKey Key
		{
			// Built once by reflection from the runtime type's Id property and type name, then
			// cached, so Id must already be set before Key, Equals or GetHashCode is first used,
			// or the stale key stays.
			get {
			    return _key ?? (_key = new BusinessObjectKey(GetType().GetProperty("Id").GetValue(this, null), GetType().Name));
			}
		}

		#endregion

		#endregion

		#region IBusinessObject Members

		public IBusinessObjectLock AcquireLock(bool takeOver)
		{
			return new BusinessObjectLock(this, takeOver);
		}

		public IBusinessObjectLockInfo GetLockInfo()
		{
			return BusinessObjectLocking.GetState(this);
		}

		#region Session

		public IBusinessSession Session
		{
			get { return SessionImpl; }
		}

		public void Reload(bool suppressNotification)
		{
			// BusinessExceptions pass through unchanged; any other failure, including from
			// TestSession, is wrapped as a ReadError.
			try
			{
				TestSession();
                SessionImpl.Reload(this, suppressNotification);
			}
            catch (BusinessException)
            {
                throw;
            }
            catch (Exception ex)
			{
				throw new BusinessException(Session, EBusinessError.ReadError, "Reload has failed.", ex);
			}
		}

		#endregion

		#region Parent

		public IBusinessObject Parent
		{
			get
			{
				try
				{
					// A null result is not cached, so the session is asked again on each read
					// until a parent is found or assigned.
					return _parent ?? (_parent = SessionImpl.GetParent(this));
				}
				catch (Exception ex)
				{
					throw new BusinessException(Session, EBusinessError.ReadError, "Fetching parent object failed.", ex);
				}
			}
			internal set
			{
				// Compares references, so assigning the same instance raises no change
				// notification.
				if (!ReferenceEquals(_parent, value))
				{
					_parent = value;
					NotifyPropertyChanged("Parent");
				}
			}
		}

		public TParent FindParent<TParent>() where TParent : IBusinessObject
		{
			try
			{
				return SessionImpl.FindParent<TParent>(this);
			}
			catch (Exception ex)
			{
				throw new BusinessException(Session, EBusinessError.ReadError, "Fetching parent object failed.", ex);
			}
		}

		#endregion

		#region State

		public EBusinessObjectState State
		{
			// Reads the session's state on every call, so the same object turns Disconnected once
			// its session stops being active.
			get { return Session.State == EBusinessSessionState.Active ? _state : EBusinessObjectState.Disconnected; }
			internal set { _state = value; }
		}

		#endregion

		#endregion

		#region IVisitable Members

		public virtual T Apply<T>(IVisitor<T> visitor)
		{
			// Only visitors implementing IBusinessObjectVisitor<T> are accepted; any other visitor
			// raises a FatalError naming both types.
			var businessObjectVisitor = visitor as IBusinessObjectVisitor<T>;
			if (businessObjectVisitor != null)
				return businessObjectVisitor.Visit(this);
			throw new BusinessException(Session, EBusinessError.FatalError, 
				string.Format(
					"Visitor of type '{0}' does not support visiting objects of type '{1}'.", 
					visitor.GetType().FullName,
					GetType().FullName));
		}
		#endregion

		#region public methods

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			// Any IBusinessObject with an equal Key counts as equal, even when it is a different
			// instance or class.
			if (!(obj is IBusinessObject))
				return false;

			return Key.Equals(((IBusinessObject) obj).Key);
		}

		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		#endregion

		#region protected methods

		protected TBO CreateObject<TBO>() where TBO : class, IBusinessObject
		{
			return SessionImpl.CreateObject<TBO>();
		}

		protected void DeleteObject<TBO>(TBO bo)  where TBO : class, IBusinessObject
		{
			SessionImpl.DeleteObject(bo);
		}

		protected void TestSession()
		{
			SessionImpl.TestSession(this);
		}

		protected void TestSession(object proxy)
		{
			SessionImpl.TestSession(proxy, this);
		}

		protected void TestObjectLock()
		{
			BusinessObjectLocking.TestLock(this);
		}

		protected void SetModified()
		{
			SessionImpl.SetModified(this);
		}

		protected void CheckNewReference(IBusinessObject reference)
		{
			SessionImpl.CheckNewReference(this, reference);
		}

		protected void CheckNewChild(IBusinessObject child)
		{
			SessionImpl.CheckNewReference(this, child);
		}

		protected void NotifyPropertyChanged(string propertyName)
		{
			VerifyPropertyName(propertyName);

			// With no subscribers the name is neither sent nor queued, so it is lost.
			if (PropertyChanged == null)
				return;

			if (!IsLocked)
				SendPropertyChangedNotification(propertyName);
			else
				_notificationCache.Add(propertyName);
		}

		#endregion

		#region open concept

		/// <summary>
		/// Calls are dropped from builds without DEBUG, so a wrong name fails only in debug builds.
		/// </summary>
		[Conditional("DEBUG")]
		[DebuggerStepThrough]
		private void VerifyPropertyName(string propertyName)
		{
			if (TypeDescriptor.GetProperties(this)[propertyName] == null)
				throw new Exception(string.Format("Invalid property name: {0}", propertyName));
		}

		private void SendPropertyChangedNotification(string propertyName)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private void OnUnlock()
		{
			// Unsubscribes first, so one Unlocked event flushes this object only once.
			SessionImpl.ChangeHandler.Unlocked -= OnUnlock;
			_isLocked = false;
			// Queued names are discarded when nobody is listening any more.
			if(PropertyChanged == null)
			{
				_notificationCache.Clear();
				return;
			}

			// Distinct keeps the first-seen order: a queue of Name, Parent, Name sends Name, then
			// Parent.
			var propNamesToNotify = _notificationCache.Distinct().ToList();
			_notificationCache.Clear();

			foreach (var propName in propNamesToNotify)
				SendPropertyChangedNotification(propName);
		}

		#endregion
	}
}
