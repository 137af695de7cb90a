/*
 * Integration tests of the document lifecycle against a Firebird server. BusinessDocumentFactory
 * creates, finds, opens and deletes a database, and the tests check opening, closing, sessions,
 * and the schema operations Clear, Reset and Initialize. Each test creates its own database named
 * by Firebird.NewDatabase, so no test sees another's data. Get and Names let a test reach an
 * existing database by name and read back the folder names stored there.
 */
using System;
using System.Linq;
using NHibernate.BusinessObjects;
using Xunit;

namespace Solrolin.Tests
{
    public class BusinessDocumentTests
    {
        /// <summary>
        /// Gets a document for an existing database without creating it.
        /// </summary>
        private static IBusinessDocument Get(string database)
        {
            return BusinessDocumentFactory.GetDocument(Firebird.Server, database, Firebird.User, Firebird.Password, Firebird.Descriptions, Firebird.Configuration);
        }

        /// <summary>
        /// Closes the session in finally even when the query throws. Callers can then close the
        /// document afterwards, including where the query is expected to fail.
        /// </summary>
        private static string[] Names(IBusinessDocument document)
        {
            var session = document.OpenSession();
            try
            {
                return session.Query<IFolder>().Select(f => f.Name).ToArray();
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ADocumentIsCreatedOpenedClosedAndDeleted()
        {
            var database = Firebird.NewDatabase();
            // A new name must not exist yet, so the later check proves that CreateDocument made
            // the database.
            Assert.False(BusinessDocumentFactory.ExistsDocument(Firebird.Server, database, Firebird.User, Firebird.Password, Firebird.Configuration));

            // The database exists as soon as the document is created, before Open is called.
            var document = BusinessDocumentFactory.CreateDocument(Firebird.Server, database, null, Firebird.User, Firebird.Password, Firebird.Descriptions, Firebird.Configuration);
            try
            {
                Assert.True(BusinessDocumentFactory.ExistsDocument(Firebird.Server, database, Firebird.User, Firebird.Password, Firebird.Configuration));
                document.Open();
                Assert.True(document.IsOpen);
                Assert.Equal(Firebird.Server, document.Server);
                Assert.Equal(database, document.Database);

                var session = document.OpenSession();
                var transaction = session.BeginTransaction();
                session.CreateObject<IFolder>().Name = "first";
                transaction.Commit();
                session.Close();
                document.Close();
                Assert.False(document.IsOpen);

                // A second document object on the same database shows that the committed folder
                // was written to the database, not only held by the first document.
                var again = Get(database);
                again.Open();
                Assert.Equal(new[] { "first" }, Names(again));
                again.Close();
            }
            finally
            {
                // Delete runs in finally, so the database is removed even when an assertion fails.
                // Exists is checked after it.
                document.Delete();
            }
            Assert.False(document.Exists);
        }

        [Fact]
        public void CloseEndsTheSessionOfTheCallingThread()
        {
            var document = BusinessDocumentFactory.CreateDocument(Firebird.Server, Firebird.NewDatabase(), null, Firebird.User, Firebird.Password, Firebird.Descriptions, Firebird.Configuration);
            document.Open();
            var session = document.OpenSession();
            // Closing the document while a session is still open ends that session instead of
            // refusing the close.
            document.Close();
            Assert.Equal(EBusinessSessionState.Closed, session.State);

            document.Open();
            // This session is left open, so Delete is shown to work on an open document with an
            // open session.
            document.OpenSession();
            document.Delete();
            Assert.False(document.Exists);
        }

        [Fact]
        public void SchemaIsClearedResetAndInitializedOnlyWhileClosed()
        {
            var database = Firebird.NewDatabase();
            var document = BusinessDocumentFactory.CreateDocument(Firebird.Server, database, null, Firebird.User, Firebird.Password, Firebird.Descriptions, Firebird.Configuration);
            try
            {
                document.Open();
                // A second Open fails with the Document error. Initialize and Reset also throw
                // while the document is open.
                Assert.Equal(EBusinessError.Document, Assert.Throws<BusinessException>(() => document.Open()).BusinessError);
                Assert.Throws<BusinessException>(() => document.Initialize());
                Assert.Throws<BusinessException>(() => document.Reset());

                var session = document.OpenSession();
                // CurrentSession is the calling thread's session, and a thread has at most one. A
                // second OpenSession throws, and after Close CurrentSession is null.
                Assert.Same(session, document.CurrentSession);
                Assert.Throws<BusinessException>(() => document.OpenSession());
                var transaction = session.BeginTransaction();
                session.CreateObject<IFolder>().Name = "kept until cleared";
                transaction.Commit();
                session.Close();
                Assert.Null(document.CurrentSession);

                // Clear closes the document and renews the schema.
                document.Clear();
                Assert.False(document.IsOpen);
                document.Open();
                // The folder committed above is gone after Clear.
                Assert.Empty(Names(document));
                document.Close();

                // After Reset, reading folders fails with a HibernateException. After Initialize,
                // the same query succeeds and finds no folders.
                document.Reset();
                document.Open();
                Assert.ThrowsAny<NHibernate.HibernateException>(() => Names(document));
                document.Close();

                document.Initialize();
                document.Open();
                Assert.Empty(Names(document));
                document.Close();
            }
            finally
            {
                document.Delete();
            }
        }
    }
}
