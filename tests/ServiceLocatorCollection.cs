using Autofac;
using Microsoft.Practices.ServiceLocation;
using Xunit;

namespace Solrolin.Tests
{
    /// <summary>
    /// Tests that point the process-wide ServiceLocator at a container run one at a time.
    /// </summary>
    [CollectionDefinition("ServiceLocator")]
    public class ServiceLocatorCollection
    {
        public static IContainer Locate(ContainerBuilder builder)
        {
            var container = builder.Build();
            var locator = new AutofacServiceLocator(container);
            ServiceLocator.SetLocatorProvider(() => locator);
            return container;
        }
    }
}
