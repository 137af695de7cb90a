/*
 * Tests of object locks. All tests of the class share one document from DocumentFixture. A lock is
 * a row in the BusinessObjectLock table keyed by the object's key. GiveLockTo rewrites that row
 * with direct SQL to act as another owner. The tests then check what GetLockInfo and AcquireLock
 * report to the owner that held the lock. Each test opens its own session and closes it in
 * finally, and gives its folders names of their own because the database is shared.
 */
using System;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using NHibernate.BusinessObjects;
using Xunit;

namespace Solrolin.Tests
{
    public class BusinessObjectLockTests : IClassFixture<DocumentFixture>
    {
        private readonly IBusinessDocument _document;

        public BusinessObjectLockTests(DocumentFixture fixture)
        {
            _document = fixture.Document;
        }

        /// <summary>
        /// Another owner takes the lock row of the object over, as a user elsewhere would: with its
        /// own name and time (in whole seconds, as NHibernate writes it).
        /// </summary>
        private void GiveLockTo(IBusinessObject bo, string owner)
        {
            // Connects beside the business document, not through it. Pooling is off, so disposing
            // the connection closes it and leaves nothing open on the database.
            var builder = new FbConnectionStringBuilder { DataSource = Firebird.Server, Database = _document.Database, UserID = Firebird.User, Password = Firebird.Password, Pooling = false };
            using (var connection = new FbConnection(builder.ConnectionString))
            using (var command = new FbCommand("UPDATE BusinessObjectLock SET LockedBy = @owner, LockedAt = @at WHERE ObjectId = @id", connection))
            {
                command.Parameters.AddWithValue("@owner", owner);
                command.Parameters.AddWithValue("@at", new DateTime(2030, 1, 1, 12, 0, 0));
                command.Parameters.AddWithValue("@id", bo.Key.ToString());
                connection.Open();
                // Exactly one row must change. The object must therefore already have a lock row,
                // so GiveLockTo only works after an AcquireLock on the same object.
                Assert.Equal(1, command.ExecuteNonQuery());
            }
        }

        /// <summary>
        /// Commits at once, so the folder is stored and has a key before any lock is taken on it.
        /// </summary>
        private IFolder CreateFolder(IBusinessSession session, string name)
        {
            var transaction = session.BeginTransaction();
            var folder = session.CreateObject<IFolder>();
            folder.Name = name;
            transaction.Commit();
            return folder;
        }

        [Fact]
        public void AnotherOwnersTakeOverIsSeenByTheOwnerThatHeldTheLock()
        {
            var session = _document.OpenSession();
            try
            {
                var folder = CreateFolder(session, "taken over");
                // The lock is free here, so AcquireLock(false) takes it and reports Locked.
                Assert.Equal(ELockingState.Locked, folder.AcquireLock(false).Info.State);

                GiveLockTo(folder, "elsewhere:other");
                var info = folder.GetLockInfo();
                // After the takeover, the former holder sees NoOwner, and LockedBy names the new
                // owner. A further AcquireLock(false) does not take the lock over; it reports
                // LockDenied.
                Assert.Equal(ELockingState.NoOwner, info.State);
                Assert.Equal("elsewhere:other", info.LockedBy);
                Assert.Equal(ELockingState.LockDenied, folder.AcquireLock(false).Info.State);
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ALockIsReleasedOnAThreadWithoutABusinessSession()
        {
            var session = _document.OpenSession();
            // The lock is released after the session is closed. This shows that releasing does not
            // need a business session on the thread.
            var own = CreateFolder(session, "released").AcquireLock(false);
            session.Close();
            own.Release();

            session = _document.OpenSession();
            try
            {
                // Read in a new session, which shows the release reached the database.
                Assert.Equal(ELockingState.Unlocked, session.Query<IFolder>().Single(f => f.Name == "released").GetLockInfo().State);
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ALockIsAcquiredDeniedToAnotherOwnerTakenOverAndReleased()
        {
            var session = _document.OpenSession();
            try
            {
                var folder = CreateFolder(session, "locked");
                var source = CreateFolder(session, "unlocked");
                var create = session.BeginTransaction();
                var note = source.Notes.CreateNote();
                create.Commit();

                // A new folder has no lock.
                Assert.Equal(ELockingState.Unlocked, folder.GetLockInfo().State);
                var own = folder.AcquireLock(false);
                Assert.Equal(ELockingState.Locked, own.Info.State);
                var info = folder.GetLockInfo();
                Assert.Equal(ELockingState.Locked, info.State);
                // LockedBy joins the machine name and the database user with a colon.
                Assert.Equal(Environment.MachineName + ":" + Firebird.User, info.LockedBy);
                // Acquiring a lock the caller already holds still reports Locked, not LockDenied.
                Assert.Equal(ELockingState.Locked, folder.AcquireLock(false).Info.State);

                GiveLockTo(folder, "elsewhere:someone");
                // The source folder stays unlocked, so the move below can be refused only because
                // of the target's foreign lock.
                var target = CreateFolder(session, "locked elsewhere");
                target.AcquireLock(false);
                GiveLockTo(target, "elsewhere:someone");
                var transaction = session.BeginTransaction();
                // Setting a property of an object locked by another owner, and moving a note into
                // such an object's list, both fail with AccessDenied. The note stays in its source
                // list.
                Assert.Equal(EBusinessError.AccessDenied, Assert.Throws<BusinessException>(() => folder.Name = "refused").BusinessError);
                Assert.Equal(EBusinessError.AccessDenied, Assert.Throws<BusinessException>(() => source.Notes.Move(note, target.Notes)).BusinessError);
                Assert.Contains(note, source.Notes);
                // Rolled back, because the transaction's changes were refused.
                transaction.Rollback();

                info = folder.GetLockInfo();
                Assert.Equal(ELockingState.NoOwner, info.State);
                Assert.Equal("elsewhere:someone", info.LockedBy);
                Assert.Equal(ELockingState.LockDenied, folder.AcquireLock(false).Info.State);

                // AcquireLock(true) takes the lock over from the other owner. Release then frees
                // it, and GetLockInfo reports Unlocked again.
                var taken = folder.AcquireLock(true);
                Assert.Equal(ELockingState.Locked, taken.Info.State);
                Assert.Equal(ELockingState.Locked, folder.GetLockInfo().State);
                taken.Release();
                Assert.Equal(ELockingState.Unlocked, folder.GetLockInfo().State);
            }
            finally
            {
                session.Close();
            }
        }
    }
}
