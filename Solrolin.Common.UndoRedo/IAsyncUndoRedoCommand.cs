/*
 * Adds a state, a lock object, cancellation and two completion events to IUndoRedoCommand.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IAsyncUndoRedoCommand : IUndoRedoCommand
  {
    EAsyncCommandState State { get; } 

    object SyncRoot { get; }
    void Cancel();

    event OnCanceledEventHandler Canceled;
    event OnFinishedEventHandler Finished;
  }
}
