using Autofac;
using Solrolin.Framework.Commands;
using Xunit;

namespace Solrolin.Tests
{
    [Collection("ServiceLocator")]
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
            builder.Register<ICommandFactory>(c => new CommandFactory()).Named<ICommandFactory>("Framework.CommandFactory").SingleInstance();
            builder.Register<IGreetCommand>(c => new GreetCommand("hello"));
            builder.Register<IGreetCommand>(c => new GreetCommand("formal")).Named<IGreetCommand>("Formal");
            ServiceLocatorCollection.Locate(builder);

            var factory = CommandFactory.GetInstance();
            Assert.Equal("hello", factory.CreateCommand<IGreetCommand>().Text);
            Assert.Equal("formal", factory.CreateCommand<IGreetCommand>("Formal").Text);
            Assert.NotSame(factory.CreateCommand<IGreetCommand>(), factory.CreateCommand<IGreetCommand>());
        }
    }
}
