/*
 * Framework command carrying a Number that matches the handler's Redo(int number) parameter.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IRedoCommand : Framework.Commands.ICommand
  {
    int Number { get; set; }
  }
}
