/*
 * Finish callbacks; the generic form also passes the command's TResult value.
 */
namespace Solrolin.Common.UndoRedo
{
  public delegate void OnFinishedEventHandler(IAsyncUndoRedoCommand command);
  public delegate void OnFinishedEventHandler<TResult>(IAsyncUndoRedoCommand<TResult> command, TResult result);
}
