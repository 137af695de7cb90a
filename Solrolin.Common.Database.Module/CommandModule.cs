/*
 * Contributes connect and disconnect commands to the Autofac container, each built around the
 * database manager resolved by its internal name.
 */
using Autofac;
using Common.Logging;
using Solrolin.Common.Database.Commands;

namespace Solrolin.Common.Database.Module
{
    public class CommandModule : Autofac.Module
    {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        protected override void Load(Autofac.ContainerBuilder builder)
        {
            base.Load(builder);

            s_log.Debug(m => m("Registering module Solrolin.Common.Database (Commands)..."));
            // InstancePerDependency gives every resolution a fresh command. The internal name has
            // the same text as the name DatabaseModule publishes, so each command receives that
            // single shared manager.
            builder.Register<IConnectCommand>(c => new ConnectCommand(c.ResolveNamed<IDatabaseManager>(InternalExtension.Database.DatabaseManager))).InstancePerDependency();
            builder.Register<IDisconnectCommand>(c => new DisconnectCommand(c.ResolveNamed<IDatabaseManager>(InternalExtension.Database.DatabaseManager))).InstancePerDependency();
        }
    }
}
