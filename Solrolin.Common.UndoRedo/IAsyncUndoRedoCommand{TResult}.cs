/*
 * Generic variant whose Canceled and Finished events also pass the command's TResult value.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IAsyncUndoRedoCommand<TResult> : IUndoRedoCommand<TResult>, Framework.Commands.ICommand<TResult>
  {
    event OnCanceledEventHandler<TResult> Canceled;
    event OnFinishedEventHandler<TResult> Finished;
  }
}
