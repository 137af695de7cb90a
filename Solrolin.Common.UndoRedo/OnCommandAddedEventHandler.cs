/*
 * Callback type for OnCommandAdded, passing the handler the command was added to.
 */
namespace Solrolin.Common.UndoRedo
{
  public delegate void OnCommandAddedEventHandler(IUndoRedoHandler undoRedoHandler);
}
