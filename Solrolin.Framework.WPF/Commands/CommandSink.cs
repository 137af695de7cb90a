/*
 * Answers for the commands a view model handles: each registered command has its own test and
 * action, and a command nobody registered is left unhandled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Solrolin.Framework.WPF.Commands
{
    public interface ICommandSink
    {
        /// <summary>
        /// handled reports whether this sink knows the command at all, so a caller can try another
        /// sink when it is false.
        /// </summary>
        bool CanExecuteCommand(ICommand command, object parameter, out bool handled);

        void ExecuteCommand(ICommand command, object parameter, out bool handled);
    }

    public class CommandSink : ICommandSink
    {
        /// <summary>
        /// Keyed by command instance, so each command has at most one test and action.
        /// </summary>
        private readonly Dictionary<ICommand, Tuple<Predicate<object>, Action<object>>> _commands = new Dictionary<ICommand, Tuple<Predicate<object>, Action<object>>>();

        public void RegisterCommand(ICommand command, Predicate<object> canExecute, Action<object> execute)
        {
            // The indexer replaces any earlier registration of the same command instead of
            // throwing.
            _commands[command] = Tuple.Create(canExecute, execute);
        }

        public bool CanExecuteCommand(ICommand command, object parameter, out bool handled)
        {
            Tuple<Predicate<object>, Action<object>> entry;
            handled = _commands.TryGetValue(command, out entry);
            // An unregistered command gives false with handled false. A registered one with a null
            // test is always executable, and otherwise the test decides for the given parameter.
            return handled && (entry.Item1 == null || entry.Item1(parameter));
        }

        public void ExecuteCommand(ICommand command, object parameter, out bool handled)
        {
            Tuple<Predicate<object>, Action<object>> entry;
            handled = _commands.TryGetValue(command, out entry);
            // The action runs only for a registered command; otherwise nothing happens and handled
            // is false.
            if (handled)
                entry.Item2(parameter);
        }
    }
}
