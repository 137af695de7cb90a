/*
 * A result contract that exposes only whether the command succeeded.
 */
namespace Solrolin.Common.UndoRedo
{
  public interface ICommandResult
  {
    bool Success { get; }
  }
}
