/*
 * Checks that the command factory, reached through the static GetInstance once Composition.Locate
 * has set the service locator, builds commands from the container's registrations. An unnamed
 * request gets the unnamed registration, a named request gets the registration with that name, and
 * each call returns a new object. The framework module's named event aggregator resolves to one
 * shared instance.
 */
using Autofac;
using Solrolin.Framework.Commands;
using Solrolin.Framework.Events;
using Xunit;

namespace Solrolin.Tests
{
    public class CommandFactoryTests
    {
        public interface IGreetCommand : ICommand { string Text { get; } }

        private class GreetCommand : IGreetCommand
        {
            public GreetCommand(string text) { Text = text; }
            public string Text { get; private set; }
            public void Execute() { }
        }

        [Fact]
        public void CreatesRegisteredCommandsByTypeAndByName()
        {
            var builder = new ContainerBuilder();
            builder.Register<IGreetCommand>(c => new GreetCommand("hello"));
            // Named replaces the default service, so this registration answers only CreateCommand
            // with "Formal", and unnamed requests still get "hello".
            builder.Register<IGreetCommand>(c => new GreetCommand("formal")).Named<IGreetCommand>("Formal");
            var container = Composition.Locate(builder);
            Assert.Same(container.ResolveNamed<IEventAggregator>("Framework.EventAggregator"), container.ResolveNamed<IEventAggregator>("Framework.EventAggregator"));

            var factory = CommandFactory.GetInstance();
            Assert.IsType<CommandFactory>(factory);
            Assert.Equal("hello", factory.CreateCommand<IGreetCommand>().Text);
            Assert.Equal("formal", factory.CreateCommand<IGreetCommand>("Formal").Text);
            // Autofac creates a new instance for each resolve by default, so two calls give two
            // different GreetCommand objects.
            Assert.NotSame(factory.CreateCommand<IGreetCommand>(), factory.CreateCommand<IGreetCommand>());
        }
    }
}
