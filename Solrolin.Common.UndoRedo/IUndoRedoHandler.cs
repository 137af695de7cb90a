/*
 * Handler contract: list limits and array views of both lists, four change events, and Undo, Redo
 * and Cancel calls, each paired with a Can check.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IUndoRedoHandler
  {
    bool Active { get; set; }
    int MaxUndoCommands { get; set; }
    int MaxRedoCommands { get; set; }
    /// <summary>
    /// Only get accessors are declared, so commands reach the handler through AddCommand rather
    /// than through these arrays.
    /// </summary>
    IUndoRedoCommand[] UndoList { get; }
    IUndoRedoCommand[] RedoList { get; }
    event OnUndoEventHandler OnUndo;
    event OnRedoEventHandler OnRedo;
    event OnClearEventHandler OnClear;
    event OnCommandAddedEventHandler OnCommandAdded;

    void AddCommand(IUndoRedoCommand command);
    void Clear();
    bool CanUndo();
    bool CanRedo();
    void Undo(int number);
    void Redo(int number);
    void Cancel(IAsyncUndoRedoCommand command);
    bool CanCancel();
  }
}
