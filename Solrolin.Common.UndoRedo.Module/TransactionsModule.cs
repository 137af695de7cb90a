/*
 * Registers undo/redo services with Autofac: one shared handler under a fixed name, plus undo,
 * redo and cancel commands built anew on each resolve, each given that handler.
 */
using Autofac;
using Common.Logging;

namespace Solrolin.Common.UndoRedo.Module
{
    public class TransactionsModule : Autofac.Module
    {
        private static readonly ILog s_log = LogManager.GetCurrentClassLogger();

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            s_log.Debug(m => m("Registering module Solrolin.Common.UndoRedo ..."));

            s_log.Debug(m => m("Register UndoRedo Handler"));
            // Named alone makes it resolvable only through ResolveNamed with this key, not as
            // plain IUndoRedoHandler; SingleInstance keeps one handler per container.
            builder.Register<IUndoRedoHandler>(c => new UndoRedoHandler())
                   .Named<IUndoRedoHandler>(ProvidedExtension.UndoRedo.DefaultUndoRedoHandler)
                   .SingleInstance();

            s_log.Debug(m => m("Register Undo Command"));
            // Resolving by the same key makes every undo, redo and cancel command share that one
            // handler.
            builder.Register<IUndoCommand>(c => new UndoCommand(c.ResolveNamed<IUndoRedoHandler>(ProvidedExtension.UndoRedo.DefaultUndoRedoHandler)))
                   .InstancePerDependency();

            s_log.Debug(m => m("Register Redo Command"));
            builder.Register<IRedoCommand>(c => new RedoCommand(c.ResolveNamed<IUndoRedoHandler>(ProvidedExtension.UndoRedo.DefaultUndoRedoHandler)))
                   .InstancePerDependency();

            s_log.Debug(m => m("Register Cancel Command"));
            builder.Register<ICancelCommand>(c => new CancelCommand(c.ResolveNamed<IUndoRedoHandler>(ProvidedExtension.UndoRedo.DefaultUndoRedoHandler)))
                   .InstancePerDependency();
        }
    }
}
