/*
 * Framework command carrying a Number that matches the handler's Undo(int number) parameter.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface IUndoCommand : Framework.Commands.ICommand
  {
    int Number { get; set; }
  }
}
