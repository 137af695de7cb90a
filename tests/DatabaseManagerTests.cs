/*
 * Tests DatabaseManager through ConnectCommand and DisconnectCommand against the document that the
 * shared DocumentFixture creates on the Firebird server. xUnit builds a new test class instance
 * for each test, so each test gets a new manager and counters that start at zero. Handlers on
 * Connected and Disconnected count the events each test raises. A connect must set the server and
 * the database and open a document. A disconnect must reset these to empty strings and null. A
 * failed connect must throw BusinessException and leave the manager disconnected.
 */
using System.IO;
using System.Linq;
using NHibernate.BusinessObjects;
using Solrolin.Common.Database;
using Solrolin.Common.Database.Commands;
using Xunit;

namespace Solrolin.Tests
{
    public class DatabaseManagerTests : IClassFixture<DocumentFixture>
    {
        private readonly string _database;
        /// <summary>
        /// The model folder and connection configuration come from the Firebird settings. A
        /// description path with no folder behind it makes Connect throw
        /// DirectoryNotFoundException, as the last assertion shows.
        /// </summary>
        private readonly DatabaseManager _manager = new DatabaseManager { DataModelDescription = Firebird.Model, ConfigurationFile = Firebird.ConnectConfiguration };
        private int _connected;
        private int _disconnected;

        public DatabaseManagerTests(DocumentFixture fixture)
        {
            _database = fixture.Document.Database;
            _manager.Connected += (sender, e) => _connected++;
            _manager.Disconnected += (sender, e) => _disconnected++;
        }

        private void Connect(string database, string password)
        {
            new ConnectCommand(_manager) { Server = Firebird.Server, Database = database, User = Firebird.User, Password = password }.Execute();
        }

        [Fact]
        public void TheCommandsConnectAndDisconnectTheManager()
        {
            Connect(_database, Firebird.Password);
            Assert.True(_manager.IsConnected);
            Assert.Equal(Firebird.Server, _manager.Server);
            Assert.Equal(_database, _manager.Database);
            Assert.True(_manager.Document.IsOpen);
            Assert.Equal(1, _connected);

            // The model of the description files in the model folder is the document's.
            var session = _manager.Document.OpenSession();
            // The query works only if the session maps the test model; the new database holds no
            // folder named "none", so the result is empty.
            Assert.Empty(session.Query<IFolder>().Where(f => f.Name == "none").ToList());
            session.Close();

            new DisconnectCommand(_manager).Execute();
            Assert.False(_manager.IsConnected);
            Assert.Equal("", _manager.Server);
            Assert.Equal("", _manager.Database);
            Assert.Null(_manager.Document);
            Assert.Equal(1, _disconnected);
            // Disconnecting raises Disconnected once and leaves the Connected count at one.
            Assert.Equal(1, _connected);
        }

        [Fact]
        public void AFailedConnectLeavesTheManagerDisconnected()
        {
            // A password prefixed with "wrong " must be refused by the server.
            Assert.Throws<BusinessException>(() => Connect(_database, "wrong " + Firebird.Password));
            // A fresh path from NewDatabase names a database that was never created.
            Assert.Throws<BusinessException>(() => Connect(Firebird.NewDatabase(), Firebird.Password));

            Assert.False(_manager.IsConnected);
            Assert.Equal("", _manager.Server);
            Assert.Null(_manager.Document);
            Assert.Equal(0, _connected);
            Assert.Throws<DirectoryNotFoundException>(() => new DatabaseManager { DataModelDescription = Firebird.NewDatabase() }.Connect(Firebird.Server, _database, Firebird.User, Firebird.Password));
        }
    }
}
