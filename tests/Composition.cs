using Autofac;
using Microsoft.Practices.ServiceLocation;
using Solrolin.Framework.Module;

namespace Solrolin.Tests
{
    public static class Composition
    {
        /// <summary>
        /// Builds a container with the framework module and the given registrations, and points the
        /// ServiceLocator at the service locator the module registers, as an application does.
        /// </summary>
        public static IContainer Locate(ContainerBuilder builder)
        {
            builder.RegisterModule<FrameworkModule>();
            var container = builder.Build();
            var locator = container.ResolveNamed<IServiceLocator>("Framework.ServiceLocator");
            ServiceLocator.SetLocatorProvider(() => locator);
            return container;
        }
    }
}
