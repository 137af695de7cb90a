/*
 * Callback type for the handler's OnUndo event, receiving that handler.
 */
namespace Solrolin.Common.UndoRedo
{
  public delegate void OnUndoEventHandler(IUndoRedoHandler undoRedoHandler);
}
