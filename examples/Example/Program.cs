/*
 * The example: composes the framework module and the database modules in an Autofac container, as
 * an application does, and runs a FrameworkApplication whose entry command connects to the
 * Firebird database given on the command line through the command factory, prints the server and
 * database the database manager is connected to, and disconnects.
 *
 *   mono Example.exe server database user password
 */
using System;
using System.IO;
using Autofac;
using Microsoft.Practices.ServiceLocation;
using Solrolin.Common.Database;
using Solrolin.Common.Database.Commands;
using Solrolin.Common.Database.Module;
using Solrolin.Framework;
using Solrolin.Framework.Commands;
using Solrolin.Framework.Module;

namespace Solrolin.Example
{
    /// <summary>
    /// Entry command that FrameworkApplication runs. Main lets it be built only with exactly four
    /// arguments, so the indexes 0 to 3 read below are always in range.
    /// </summary>
    internal class ConnectAndDisconnect : IEntryPointCommand
    {
        private readonly string[] _arguments;

        public ConnectAndDisconnect(string[] arguments)
        {
            _arguments = arguments;
        }

        /// <summary>
        /// runMode and loadProgress are not used. The database manager is looked up through
        /// ServiceLocator.Current, which Main points at the container before Run, so this method
        /// must not run before that.
        /// </summary>
        public void Execute(RunMode runMode, ILoadProgress loadProgress = null)
        {
            var commands = CommandFactory.GetInstance();
            var connect = commands.CreateCommand<IConnectCommand>();
            connect.Server = _arguments[0];
            connect.Database = _arguments[1];
            connect.User = _arguments[2];
            connect.Password = _arguments[3];
            connect.Execute();

            // Read after the connect command has run, so Server and Database describe the
            // connection just made.
            var manager = ServiceLocator.Current.GetInstance<IDatabaseManager>("Database.DatabaseManager");
            Console.WriteLine("Connected to the database {0} on the server {1}.", manager.Database, manager.Server);

            // If the connect command throws, this line is never reached and the exception leaves
            // Execute.
            commands.CreateCommand<IDisconnectCommand>().Execute();
            Console.WriteLine("Disconnected.");
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Exit codes: 2 for wrong usage, 1 when the application's exception handler was called at
        /// least once, 0 otherwise.
        /// </summary>
        private static int Main(string[] arguments)
        {
            if (arguments.Length != 4)
            {
                Console.Error.WriteLine("Usage: Example.exe server database user password");
                return 2;
            }

            // This one info instance is shared by the named registration, the directory provider
            // and the FrameworkApplication built below.
            var info = new FrameworkApplicationInfoProvider("Example", "Back end example", "Solrolin", "Solrolin");
            var builder = new ContainerBuilder();
            builder.RegisterModule<FrameworkModule>();
            builder.RegisterModule<DatabaseModule>();
            builder.RegisterModule<CommandModule>();

            // The names the modules require; the WPF ones come with the WPF modules of a desktop application.
            builder.RegisterInstance<IFrameworkApplicationInfoProvider>(info).Named<IFrameworkApplicationInfoProvider>("Framework.FrameworkApplicationInfoProvider");
            // SingleInstance makes every resolve of this name return one provider, including the
            // one Main resolves for FrameworkApplication.
            builder.Register<IFrameworkDirectoryProvider>(c => new FrameworkDirectoryProvider(info)).Named<IFrameworkDirectoryProvider>("Framework.FrameworkDirectoryProvider").SingleInstance();
            // Forwards the shutdown handler name to the registration named
            // Framework.DefaultApplicationShutdownHandler at each resolve. ResolveNamed throws if
            // nothing is registered under that name.
            builder.Register(c => c.ResolveNamed<IFrameworkApplicationShutdownHandler>("Framework.DefaultApplicationShutdownHandler"))
                   .Named<IFrameworkApplicationShutdownHandler>("Framework.ApplicationShutdownHandler");
            // The command captures the arguments already checked to number four.
            builder.RegisterInstance<IEntryPointCommand>(new ConnectAndDisconnect(arguments)).Named<IEntryPointCommand>("Framework.Program");
            // Both settings are plain strings, told apart only by their names: the base directory
            // for the data model description, and hibernate.cfg.xml beside the executable for the
            // configuration.
            builder.RegisterInstance(AppDomain.CurrentDomain.BaseDirectory).Named<string>("Database.DataModelDescription");
            builder.RegisterInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hibernate.cfg.xml")).Named<string>("Database.ConfigurationFile");

            using (var container = builder.Build())
            {
                // The locator is installed before Run so that anything resolving through
                // ServiceLocator.Current during Run, the entry command among them, reaches this
                // container. The using block keeps the container alive until Main returns.
                var locator = container.ResolveNamed<IServiceLocator>("Framework.ServiceLocator");
                ServiceLocator.SetLocatorProvider(() => locator);

                // Set only by the exception handler below and turned into the exit code after Run
                // returns.
                var failed = false;
                new FrameworkApplication(info, container.ResolveNamed<IFrameworkDirectoryProvider>("Framework.FrameworkDirectoryProvider"),
                                         container.ResolveNamed<IEntryPointCommand>("Framework.Program"))
                    .AddExceptionHandler((sender, e) =>
                    {
                        failed = true;
                        // Prints the message of the outer exception and then of each inner
                        // exception in turn, down to the innermost.
                        for (var exception = e.Exception; exception != null; exception = exception.InnerException)
                            Console.Error.WriteLine(exception.Message);
                    })
                    .Run();
                return failed ? 1 : 0;
            }
        }
    }
}
