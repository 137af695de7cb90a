/*
 * Command contract with Executable and Undoable checks, Undo and Redo, the owning handler, and
 * AppendCommand to chain another command.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IUndoRedoCommand
  {
    bool Executable { get; }
    bool Undoable { get; }
    string Name { get; }

    IUndoRedoHandler UndoRedoHandler { get; }

    void Undo();
    void Redo();
    void AppendCommand(IUndoRedoCommand undoRedoCommand);
  }
}
