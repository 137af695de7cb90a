/*
 * Generic variant of IUndoRedoCommand for commands with a TResult value.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IUndoRedoCommand<TResult> : IUndoRedoCommand
  {
  }
}
