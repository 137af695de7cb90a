/*
 * Framework command that carries the async undo-redo command to cancel.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface ICancelCommand : Framework.Commands.ICommand
  {
    IAsyncUndoRedoCommand Command { get; set; }
  }
}
