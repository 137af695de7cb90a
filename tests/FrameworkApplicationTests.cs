/*
 * Tests FrameworkApplication, built from application info, a directory provider and an entry
 * command that records its calls. Run passes its run mode and the progress given to
 * SetLoadProgress to the entry command. An exception from the command goes to the registered
 * exception handlers, or is rethrown when none is registered. CanClose asks a shutdown handler,
 * either one set on the application or the one registered in the container. That handler's
 * ShutdownRequest subscribers run in order until one rejects. Repulse tasks added along the way
 * run only when closing is allowed.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Solrolin.Framework;
using Solrolin.Framework.Commands;
using Xunit;

namespace Solrolin.Tests
{
    public class FrameworkApplicationTests
    {
        private class EntryCommand : IEntryPointCommand
        {
            /// <summary>
            /// When set, Execute throws this after recording the call, so a failed run still shows
            /// up in Calls.
            /// </summary>
            public Exception Failure;
            /// <summary>
            /// One entry per Execute call, so a test can check both the run mode and the progress
            /// passed.
            /// </summary>
            public readonly List<Tuple<RunMode, ILoadProgress>> Calls = new List<Tuple<RunMode, ILoadProgress>>();

            public void Execute(RunMode runMode, ILoadProgress loadProgress = null)
            {
                Calls.Add(Tuple.Create(runMode, loadProgress));
                if (Failure != null)
                    throw Failure;
            }
        }

        /// <summary>
        /// A progress that does nothing; it serves only to check that the same instance reaches the
        /// entry command.
        /// </summary>
        private class NoProgress : ILoadProgress
        {
            public int Sections { get; set; }
            public int Progress { get { return 0; } }
            public int MinProgress { get { return 0; } }
            public int MaxProgress { get { return 100; } }
            public event ProgressChangedHandler ProgressChanged { add { } remove { } }
            public void StartProgressSection(int steps) { }
            public void Step(int step = 1) { }
            public void SetFull() { }
        }

        /// <summary>
        /// Acts as both a rejection and a repulse. Its Task is itself, so running the task appends
        /// "executed" and the name to the shared log, and the log then shows when repulse tasks run
        /// relative to the handlers.
        /// </summary>
        private class Answer : IFrameworkApplicationShutdownRejection, IFrameworkApplicationShutdownRepulse, ICommand
        {
            public readonly List<string> Log;
            public Answer(List<string> log, string name) { Log = log; Name = name; }
            public string Message { get { return Name; } }
            public string Type { get { return "test"; } }
            public string Name { get; private set; }
            public string Info { get { return "saving"; } }
            public ICommand Task { get { return this; } }
            public void Execute() { Log.Add("executed " + Name); }
        }

        /// <summary>
        /// Each call builds a new application around the given command, with a directory provider
        /// made from the same info.
        /// </summary>
        private static FrameworkApplication Application(EntryCommand command)
        {
            var info = new FrameworkApplicationInfoProvider("App", "Application", "Vendor", "The vendor");
            return new FrameworkApplication(info, new FrameworkDirectoryProvider(info), command);
        }

        [Theory]
        [InlineData(RunMode.Application)]
        [InlineData(RunMode.Automated)]
        public void RunExecutesTheEntryCommandWithTheLoadProgress(RunMode runMode)
        {
            var command = new EntryCommand();
            var progress = new NoProgress();
            Application(command).SetLoadProgress(progress).Run(runMode);

            // Tuples compare by value, so this checks the mode, and checks that the progress
            // object reached the command exactly once.
            Assert.Equal(new[] { Tuple.Create(runMode, (ILoadProgress)progress) }, command.Calls);
        }

        [Fact]
        public void AFailureGoesToTheExceptionHandlersOrIsRethrown()
        {
            var failure = new InvalidOperationException("entry failed");
            var command = new EntryCommand { Failure = failure };
            var application = Application(command);
            // A null progress is refused at once, before any run.
            Assert.Throws<ArgumentNullException>(() => application.SetLoadProgress(null));

            // With no exception handler registered, Run rethrows the very same exception object.
            Assert.Same(failure, Assert.Throws<InvalidOperationException>(() => application.Run()));

            var handled = new List<Exception>();
            EventHandler<ExceptionEventArgs> handler = (sender, e) => handled.Add(e.Exception);
            // Once a handler is added, the failure is passed to it and Run returns without
            // throwing.
            application.AddExceptionHandler(handler).Run(RunMode.Automated);
            Assert.Equal(new[] { failure }, handled);

            application.RemoveExceptionHandler(handler);
            // After the only handler is removed, the failure is rethrown again.
            Assert.Throws<InvalidOperationException>(() => application.Run(RunMode.Automated));
        }

        [Fact]
        public void CanCloseAsksTheShutdownHandlerThatStopsAtARejection()
        {
            var builder = new ContainerBuilder();
            // The application maps the required shutdown handler to the framework module's default one.
            builder.Register(c => c.ResolveNamed<IFrameworkApplicationShutdownHandler>("Framework.DefaultApplicationShutdownHandler"))
                   .Named<IFrameworkApplicationShutdownHandler>("Framework.ApplicationShutdownHandler");
            var container = Composition.Locate(builder);
            var handler = container.ResolveNamed<IFrameworkApplicationShutdownHandler>("Framework.DefaultApplicationShutdownHandler");
            Assert.IsType<DefaultFrameworkApplicationShutdownHandler>(handler);
            var application = Application(new EntryCommand());
            var log = new List<string>();

            // With no ShutdownRequest subscribers nothing rejects, so the application may close.
            Assert.True(application.CanClose());

            handler.ShutdownRequest += (sender, e) => { log.Add("first"); e.AddRepulse(new Answer(log, "properties")); };
            handler.ShutdownRequest += (sender, e) => log.Add("second");
            Assert.True(application.CanClose());
            // Both subscribers run, and then, since closing is allowed, the repulse task added by
            // "first" runs after them.
            Assert.Equal(new[] { "first", "second", "executed properties" }, log);

            log.Clear();
            handler.ShutdownRequest += (sender, e) => { log.Add("third"); e.Reject(new Answer(log, "busy")); };
            handler.ShutdownRequest += (sender, e) => log.Add("fourth");
            // "third" rejects, so "fourth" never runs and the repulse task from "first" is not
            // executed.
            Assert.False(application.CanClose());
            Assert.Equal(new[] { "first", "second", "third" }, log);
        }

        [Fact]
        public void AShutdownHandlerSetOnTheApplicationDecidesCanClose()
        {
            var handler = new DefaultFrameworkApplicationShutdownHandler();
            handler.ShutdownRequest += (sender, e) => e.Reject(new Answer(new List<string>(), "busy"));
            var application = Application(new EntryCommand());
            application.ApplicationShutdownHandler = handler;

            // The getter returns the handler set here, and CanClose follows that handler's
            // rejection.
            Assert.Same(handler, application.ApplicationShutdownHandler);
            Assert.False(application.CanClose());
        }
    }
}
