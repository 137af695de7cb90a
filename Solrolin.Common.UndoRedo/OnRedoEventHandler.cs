/*
 * Callback type for the handler's OnRedo event, receiving that handler.
 */
namespace Solrolin.Common.UndoRedo
{
  public delegate void OnRedoEventHandler(IUndoRedoHandler undoRedoHandler);
}
