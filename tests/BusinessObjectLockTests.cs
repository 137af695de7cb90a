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
        /// Another owner takes the lock row of the object over, as a user elsewhere would.
        /// </summary>
        private void GiveLockTo(IBusinessObject bo, string owner)
        {
            var builder = new FbConnectionStringBuilder { DataSource = Firebird.Server, Database = _document.Database, UserID = Firebird.User, Password = Firebird.Password, Pooling = false };
            using (var connection = new FbConnection(builder.ConnectionString))
            using (var command = new FbCommand("UPDATE BusinessObjectLock SET LockedBy = @owner WHERE ObjectId = @id", connection))
            {
                command.Parameters.AddWithValue("@owner", owner);
                command.Parameters.AddWithValue("@id", bo.Key.ToString());
                connection.Open();
                Assert.Equal(1, command.ExecuteNonQuery());
            }
        }

        [Fact]
        public void ALockIsAcquiredDeniedToAnotherOwnerTakenOverAndReleased()
        {
            var session = _document.OpenSession();
            try
            {
                var transaction = session.BeginTransaction();
                var folder = session.CreateObject<IFolder>();
                folder.Name = "locked";
                transaction.Commit();

                Assert.Equal(ELockingState.Unlocked, folder.GetLockInfo().State);
                var own = folder.AcquireLock(false);
                Assert.Equal(ELockingState.Locked, own.Info.State);
                var info = folder.GetLockInfo();
                Assert.Equal(ELockingState.Locked, info.State);
                Assert.Equal(Environment.MachineName + ":" + Firebird.User, info.LockedBy);
                Assert.Equal(ELockingState.Locked, folder.AcquireLock(false).Info.State);

                GiveLockTo(folder, "elsewhere:someone");
                transaction = session.BeginTransaction();
                Assert.Equal(EBusinessError.AccessDenied, Assert.Throws<BusinessException>(() => folder.Name = "refused").BusinessError);
                transaction.Rollback();

                info = folder.GetLockInfo();
                Assert.Equal(ELockingState.NoOwner, info.State);
                Assert.Equal("elsewhere:someone", info.LockedBy);
                Assert.Equal(ELockingState.LockDenied, folder.AcquireLock(false).Info.State);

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
