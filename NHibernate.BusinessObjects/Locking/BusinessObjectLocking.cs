/*
 * Keeps pessimistic locks as Lock rows in the database, one per object key, each owned by a
 * machine:user string. Every operation opens its own short session from the business object's
 * session factory and runs in a serializable transaction, keeping lock reads and writes apart from
 * the business session. GetState reports who holds the row and brings the object's cached
 * ObjectLock in line with it. TryGetLock builds on GetState to acquire, renew or take over a row,
 * TestLock rechecks a held lock before a change and recreates a missing row, and ReleaseLock
 * deletes the row only for its owner. Database errors are rethrown as FatalError and other
 * exceptions as Document errors.
 */
using System;
using System.Data;
using System.Linq;
using NHibernate.Exceptions;
using NHibernate.Linq;

namespace NHibernate.BusinessObjects.Locking
{
    static class BusinessObjectLocking
    {
        /// <summary>
        /// Returns Locked when the row belongs to this owner, NoOwner when another owner holds it,
        /// Unlocked when there is no row and the object held none, and Deleted when the object held
        /// a lock whose row has gone. The cached ObjectLock is set only in the Locked case and is
        /// cleared in the others.
        /// </summary>
        public static BusinessObjectLockInfo GetState(BusinessObject bo)
        {
            // Get the underlaying nhibernate session we
            // will be using for the lock queries...
            ISession lockSession = GetLockSession(bo);
            try
            {
                using (ITransaction transaction
                    = lockSession.BeginTransaction(IsolationLevel.Serializable))
                {
                    try
                    {
                        string lockOwner = BuildLockOwner(bo);
                        Lock lockItem = bo.ObjectLock;

                        // Check if we already has a lock

                        if (lockItem != null)
                        {
                            // The cached row is reattached with an upgrade lock and then updated;
                            // a stale version means the row was changed or removed meanwhile, so
                            // the code falls back to a fresh query by key.
                            try
                            {
                                // This can give a StaleObjectStateException
                                lockSession.Lock(lockItem, LockMode.Upgrade);
                                // Update Timestamp...
                                lockSession.Update(lockItem);
                            }
                            catch (StaleObjectStateException)
                            {
                                // The stale row leaves the session, so that the query below reads the current one.
                                lockSession.Evict(lockItem);
                                lockItem = null;
                            }
                        }

                        if (lockItem == null)
                        {
                            // The key is compared in its string form, the same form that is stored
                            // in ObjectId.
                            lockItem = lockSession.Query<Lock>()
                                        .Where(lockData => lockData.ObjectId == bo.Key.ToString()).FirstOrDefault();
                        }

                        if (lockItem == null)
                        {
                            // No one has a lock, therefore it is unlocked...
                            if (bo.ObjectLock == null)
                            {
                                return new BusinessObjectLockInfo(ELockingState.Unlocked);
                            }
                            else
                            {
                                // The object must have been removed by another user!
                                bo.ObjectLock = null;
                                return new BusinessObjectLockInfo(ELockingState.Deleted);
                            }
                        }

                        // Get locking user...
                        string user = lockItem.LockedBy;
                        DateTime at = lockItem.LockedAt;

                        // Another user has the lock, this user does not have a lock...
                        if (lockItem.LockedBy != lockOwner)
                        {
                            bo.ObjectLock = null;
                            return new BusinessObjectLockInfo(ELockingState.NoOwner, user, at);
                        }

                        // This user has the lock. Registrer the lock in the current object, if it haven't done so...
                        bo.ObjectLock = lockItem;

                        return new BusinessObjectLockInfo(ELockingState.Locked, user, at);
                    }
                    catch (NHibernate.Exceptions.DataException ex)
                    {
                        throw new BusinessException(bo.Session, EBusinessError.FatalError, ex.Message, ex);
                    }
                    catch (Exception ex)
                    {
                        throw new BusinessException(bo.Session, EBusinessError.Document, "Caught unhandled exception.", ex);
                    }
                    finally
                    {
                        // We must commit our session,
                        // otherwise the session in the cache has no data.
                        transaction.Commit();
                        lockSession.Close();
                    }
                }
            }
            finally
            {
                // This outer finally disposes the session opened before the transaction, whether
                // or not the transaction could begin.
                if (lockSession != null)
                    lockSession.Dispose();
            }
        }
        /// <summary>
        /// Test the state of the bo lock, by checking the connection to the session.
        /// If test fails, an exception is thrown.
        /// </summary>
        public static void TestLock(BusinessObject bo)
        {
            if (bo.ObjectLock == null) return; // No need to test.
            using (ISession lockSession = GetLockSession(bo))
            using (ITransaction transaction = lockSession.BeginTransaction(IsolationLevel.Serializable))
            {
                try
                {
                    string currentOwner;
                    string lockOwner = BuildLockOwner(bo);
                    // LockedBy reports only whether a row exists and who owns it, without the
                    // Deleted and NoOwner distinctions that GetState makes.
                    ELockingState state = LockedBy(lockSession, bo, out currentOwner);

                    switch (state)
                    {
                        // A foreign owner clears the cached lock before the throw, so the next
                        // TestLock on this object returns early at the null check.
                        case ELockingState.Locked:
                            // Check if we are owning the lock
                            if (lockOwner.Equals(currentOwner, StringComparison.InvariantCultureIgnoreCase)) return;
                            // Performed by another user ...
                            bo.ObjectLock = null;
                            throw new BusinessException(bo.Session, EBusinessError.AccessDenied,
                                "Business object has been locked by another user.");
                        // A missing row is recreated with this owner and the current UTC time and
                        // becomes the cached lock, and the caller's change goes ahead.
                        case ELockingState.Unlocked:
                            // Someone removed our lock while this user was manipulating the object!
                            // Register lock in the database
                            Lock itemLock = new Lock() { LockedBy = lockOwner, LockedAt = DateTime.UtcNow, ObjectId = bo.Key.ToString() };
                            lockSession.Save(itemLock);
                            bo.ObjectLock = itemLock;
                            break;
                        default:
                            throw new BusinessException(bo.Session, EBusinessError.AccessDenied, "Business object has been locked by another user.");
                    }
                }
                finally
                {
                    // We must commit our session,
                    // otherwise the session in the cache has no data.
                    transaction.Commit();
                    lockSession.Close();
                }
            }
        }

        /// <summary>
        /// Sets user to the row's owner, or leaves it null when there is no row; the upgrade lock
        /// taken while reading holds the row for the rest of the caller's transaction.
        /// </summary>
        private static ELockingState LockedBy(ISession lockSession, IBusinessObject bo, out string user)
        {
            try
            {
                user = null;

                Lock lockItem = GetLockFromDatabase(lockSession, bo.Key);
                if (lockItem == null)
                {
                    return ELockingState.Unlocked;
                }
                else
                {
                    user = lockItem.LockedBy;
                    return ELockingState.Locked;
                }
            }
            catch (NHibernate.Exceptions.DataException ex)
            {
                throw new BusinessException(bo.Session, EBusinessError.FatalError, ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new BusinessException(bo.Session, EBusinessError.Document, "Caught unhandled exception.", ex);
            }
        }

        /// <summary>
        /// Always returns Unlocked: when no row exists, when another owner holds it, and after
        /// deleting this owner's row. The finally clears the cached ObjectLock in every case, even
        /// when the row belonged to someone else.
        /// </summary>
        public static ELockingState ReleaseLock(BusinessObject bo)
        {
            try
            {
                using (ISession lockSession = GetLockSession(bo))
                using (ITransaction transation = lockSession.BeginTransaction(IsolationLevel.Serializable))
                {
                    try
                    {
                        string lockOwner = BuildLockOwner(bo);
                        Lock lockItem = GetLockFromDatabase(lockSession, bo.Key);
                        if (lockItem == null)
                            return ELockingState.Unlocked;
                        if (lockItem.LockedBy != lockOwner)
                        {
                            return ELockingState.Unlocked;
                        }
                        lockSession.Delete(lockItem);
                        // Flushing inside the transaction sends the delete before the commit that
                        // runs in the finally.
                        lockSession.Flush();
                        return ELockingState.Unlocked;
                    }
                    finally
                    {
                        transation.Commit();
                        lockSession.Close();
                        bo.ObjectLock = null;
                    }
                }
            }
            catch (NHibernate.Exceptions.DataException ex)
            {
                throw new BusinessException(bo.Session, EBusinessError.FatalError, ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new BusinessException(bo.Session, EBusinessError.Document, "Caught unhandled exception.", ex);
            }
        }

        /// <summary>
        /// Returns Locked when this owner already holds the row, takes it over, or inserts a new
        /// one. Returns LockDenied when another owner holds it and takeOver is false, or when any
        /// step inside the transaction throws; in that case the transaction is rolled back and the
        /// cached lock cleared.
        /// </summary>
        public static IBusinessObjectLockInfo TryGetLock(BusinessObject bo, bool takeOver)
        {
            try
            {
                using (ISession lockSession = GetLockSession(bo))
                {
                    Lock lockItem;
                    using (ITransaction transation = lockSession.BeginTransaction(IsolationLevel.Serializable))
                    {
                        try
                        {
                            // Start by building the lock owner...
                            string lockOwner = BuildLockOwner(bo);
                            DateTime now = DateTime.UtcNow;

                            // GetState opens a session of its own, separate from the one opened
                            // here, and updates bo.ObjectLock as a side effect.
                            BusinessObjectLockInfo state = GetState(bo);

                            // Lock is held by the other or current user.
                            if (state.State == ELockingState.Locked || state.State == ELockingState.NoOwner)
                            {
                                // For example, with this owner WS1:reader and a row held by
                                // WS1:reader only the time is renewed, while a row held by
                                // WS2:reader needs takeOver.
                                if (state.LockedBy == lockOwner)
                                {
                                    lockItem = GetLockFromDatabase(lockSession, bo.Key);
                                    // LockedAt is changed on a row loaded in this session, so the
                                    // commit below writes the new time; the info returned still
                                    // carries the time that GetState read.
                                    lockItem.LockedAt = now;
                                    bo.ObjectLock = lockItem;
                                    transation.Commit();
                                    return new BusinessObjectLockInfo(ELockingState.Locked, state.LockedBy, state.LockedAt);
                                }
                                else
                                {
                                    if (!takeOver)
                                    {
                                        return new BusinessObjectLockInfo(ELockingState.LockDenied, state.LockedBy, state.LockedAt);
                                    }
                                    else
                                    {
                                        // Take-over reuses the existing row and rewrites its owner
                                        // and time, so the row keeps its Id.
                                        lockItem = GetLockFromDatabase(lockSession, bo.Key);
                                        lockItem.ObjectId = bo.Key.ToString();
                                        lockItem.LockedBy = lockOwner;
                                        lockItem.LockedAt = now;
                                        bo.ObjectLock = lockItem;
                                        transation.Commit();
                                        return new BusinessObjectLockInfo(ELockingState.Locked, lockOwner, now);
                                    }
                                }
                            }
                            else
                            {
                                // Go an try to lock the object for the current user. If NHibernate
                                // and the underlaying database manages the concurrency correctly.
                                // A StaleObjectStateException should not be thrown (handels the worst case)...
                                // therefore no need to explicitly try/catch and report know locking problems!
                                lockItem = new Lock() { LockedBy = lockOwner, LockedAt = DateTime.UtcNow, ObjectId = bo.Key.ToString() };
                                // Reached when GetState reported Unlocked or Deleted.
                                lockSession.Save(lockItem);
                                transation.Commit();
                                // Evicting detaches the new row from this session before it
                                // closes, leaving it as the object's cached lock for later lock
                                // sessions to reattach.
                                lockSession.Evict(lockItem);
                            }
                        }
                        catch (Exception)
                        {
                            // We failded to add the lock, which can happen for many reasons:
                            // 1) Concurrency conflicts, if two users covers the unlocked check at the same time...
                            // 2) System failure or crash

                            // Report failed locking...
                            bo.ObjectLock = null;
                            transation.Rollback();
                            return new BusinessObjectLockInfo(ELockingState.LockDenied);
                        }
                        finally
                        {
                            lockSession.Close();
                        }
                    }
                    // Only the insert path gets here; the other successful and denied paths return
                    // inside the transaction block.
                    bo.ObjectLock = lockItem;
                    return new BusinessObjectLockInfo(ELockingState.Locked, lockItem.LockedBy, lockItem.LockedAt);
                }
            }
            catch (NHibernate.Exceptions.DataException ex)
            {
                throw new BusinessException(bo.Session, EBusinessError.FatalError, ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new BusinessException(bo.Session, EBusinessError.Document, "Caught unhandled exception.", ex);
            }
        }

        /// <summary>
        /// Builds machine:user, taking the user from the connection info or, when that is empty,
        /// from the process's domain and user name. For example, machine WS1 with connection user
        /// reader gives WS1:reader.
        /// </summary>
        internal static string BuildLockOwner(BusinessObject bo)
        {
            ConnectionInfo info = bo.SessionImpl.InternalDocument.ConnectionInfo;
            string user = info.User;
            if (string.IsNullOrEmpty(user))
            {
                user = Environment.UserDomainName + "\\" + Environment.UserName;
            }
            return Environment.MachineName + ":" + user;
        }

        /// <summary>
        /// Each call opens a fresh session from the same factory as the business session; the
        /// caller owns it and must dispose it.
        /// </summary>
        private static ISession GetLockSession(BusinessObject bo)
        {
            // This method opens a session for lock handling.
            return bo.SessionImpl.SessionFactory.OpenSession();
        }

        /// <summary>
        /// Finds the row by the key's string form and takes an upgrade lock on it, so other lock
        /// sessions cannot change it before the current transaction ends; returns null when no row
        /// exists.
        /// </summary>
        private static Lock GetLockFromDatabase(ISession session, BusinessObjectKey id)
        {
            Lock lockItem = session.Query<Lock>()
                        .Where(lockData => lockData.ObjectId == id.ToString())
                        .FirstOrDefault();

            if (lockItem != null)
            {
                // This can give a StaleObjectStateException
                session.Lock(lockItem, LockMode.Upgrade);
            }
            return lockItem;
        }
    }
}
