/*
 * Registers the core framework services with Autofac: a service locator, a command factory, an
 * event aggregator and a default shutdown handler. Each one is built by a lambda, exposed only
 * under its ProvidedExtension.Framework name, and shared as a single instance, so consumers must
 * resolve it by that name.
 */
using Microsoft.Practices.ServiceLocation;
using Solrolin.Framework.Commands;
using Solrolin.Framework.Events;
using Autofac;
using Common.Logging;
using JetBrains.Annotations;

namespace Solrolin.Framework.Module
{
    /// <summary>
    /// Autofac module for Solrolin.Framework.
    /// </summary>
    public class FrameworkModule : Autofac.Module
    {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        /// <inheritdoc />
        protected override void Load([NotNull] ContainerBuilder builder)
        {
            base.Load(builder);
            // The lambda form lets Common.Logging skip building the message unless debug logging
            // is enabled.
            s_log.Debug(m => m("Registering Solrolin.Framework ..."));
            s_log.Debug(m => m("Registering service locator. "));
            // The locator wraps the IComponentContext resolved from c, not c itself, because c is
            // only valid during this activation while the singleton keeps the context for later
            // lookups.
            builder.Register<IServiceLocator>(c => new AutofacServiceLocator(c.Resolve<IComponentContext>()))
                .Named<IServiceLocator>(ProvidedExtension.Framework.ServiceLocator)
                .SingleInstance();

            s_log.Debug(m => m("Registering command factory. "));
            builder.Register<ICommandFactory>(c => new CommandFactory())
                .Named<ICommandFactory>(ProvidedExtension.Framework.CommandFactory)
                .SingleInstance();

            s_log.Debug(m => m("Registering event aggregator. "));
            builder.Register<IEventAggregator>(c => new EventAggregator())
                .Named<IEventAggregator>(ProvidedExtension.Framework.EventAggregator)
                .SingleInstance();

            s_log.Debug(m => m("Registering default shutdown handler. "));
            builder.Register<IFrameworkApplicationShutdownHandler>(c => new DefaultFrameworkApplicationShutdownHandler())
                .Named<IFrameworkApplicationShutdownHandler>(ProvidedExtension.Framework.DefaultApplicationShutdownHandler)
                .SingleInstance();
        }
    }
}
