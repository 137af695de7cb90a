/*
 * Cancel callbacks; the generic form also passes the command's TResult value.
 */
namespace Solrolin.Common.UndoRedo
{
  public delegate void OnCanceledEventHandler(IAsyncUndoRedoCommand command);
  public delegate void OnCanceledEventHandler<TResult>(IAsyncUndoRedoCommand<TResult> command, TResult result);
}
