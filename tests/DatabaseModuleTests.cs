/*
 * Builds a container from the WPF framework, database and command modules. The model folder and
 * the connect configuration are registered under the names "Database.DataModelDescription" and
 * "Database.ConfigurationFile". The test checks that commands created through CommandFactory act
 * on the manager named "Database.DatabaseManager". It also checks that the database module's
 * strings reach the framework localizer, which throws ResourceException for an unknown key.
 */
using Autofac;
using Solrolin.Common.Database;
using Solrolin.Common.Database.Commands;
using Solrolin.Common.Database.Module;
using Solrolin.Framework;
using Solrolin.Framework.Commands;
using Solrolin.Framework.Module;
using Solrolin.Framework.WPF.Resources;
using Xunit;

namespace Solrolin.Tests
{
    public class DatabaseModuleTests : IClassFixture<DocumentFixture>
    {
        private readonly string _database;

        public DatabaseModuleTests(DocumentFixture fixture)
        {
            _database = fixture.Document.Database;
        }

        [Fact]
        public void TheCommandsOfTheModulesConnectTheOneDatabaseManager()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<FrameworkWPFModule>();
            builder.RegisterModule<DatabaseModule>();
            builder.RegisterModule<CommandModule>();
            builder.RegisterInstance(Firebird.Model).Named<string>("Database.DataModelDescription");
            builder.RegisterInstance(Firebird.ConnectConfiguration).Named<string>("Database.ConfigurationFile");
            var container = Composition.Locate(builder);

            var manager = container.ResolveNamed<IDatabaseManager>("Database.DatabaseManager");
            var connected = 0;
            // The handler is subscribed before the command runs, so the single Connected event
            // that connect.Execute raises is counted.
            manager.Connected += (sender, e) => connected++;

            var commands = CommandFactory.GetInstance();
            var connect = commands.CreateCommand<IConnectCommand>();
            connect.Server = Firebird.Server;
            connect.Database = _database;
            connect.User = Firebird.User;
            connect.Password = Firebird.Password;
            connect.Execute();

            Assert.Equal(1, connected);
            Assert.True(manager.IsConnected);
            Assert.Equal(_database, manager.Database);

            // The disconnect command is created separately but acts on the same manager, which the
            // IsConnected check confirms.
            commands.CreateCommand<IDisconnectCommand>().Execute();
            Assert.False(manager.IsConnected);

            // The module's string resources reach the localizer of the framework.
            var localizer = container.ResolveNamed<IWPFLocalizer>("Framework.WPF.Localizer");
            Assert.Equal("Connect to a database", localizer.GetString("Database.ConnectionDialogTitle"));
            Assert.Throws<ResourceException>(() => localizer.GetString("Database.Unknown"));
        }
    }
}
