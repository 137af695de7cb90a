/*
 * Registers one shared property service in Autofac, resolvable by name, and on its activation
 * subscribes to the framework shutdown handler so that shutdown requests can be repulsed for it.
 */
using System.Windows;
using Autofac;
using Common.Logging;
using Solrolin.Framework;

namespace Solrolin.Common.Properties.Module {
    public class PropertiesModule : Autofac.Module {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        protected override void Load(ContainerBuilder builder) {
            base.Load(builder);

            s_log.Debug(m => m("Registering Solrolin.Common.Properties ..."));

            s_log.Debug(m => m("Registering property service. "));
            builder.Register(c => new PropertyService()).
                OnActivating(handler => {
                    // Activation fails if no handler is registered under this name.
                    var frameworkApplicationShutdownHandler = handler.Context.ResolveNamed<IFrameworkApplicationShutdownHandler>(RequiredExtension.Framework.ApplicationShutdownHandler);
                    // Every shutdown request gets a new repulse that wraps this same service
                    // instance.
                    frameworkApplicationShutdownHandler.ShutdownRequest += (o, e) => e.AddRepulse(new PropertyServiceShutdownRepulse(handler.Instance));
                }).
                Named<IPropertyService>(ProvidedExtension.Properties.PropertyService).SingleInstance();
        }
    }
}
