/*
 * Callback type for the handler's OnClear event, receiving that handler.
 */
namespace Solrolin.Common.UndoRedo
{
  public delegate void OnClearEventHandler(IUndoRedoHandler undoRedoHandler);
}
