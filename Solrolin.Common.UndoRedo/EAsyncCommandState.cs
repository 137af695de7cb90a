/*
 * The three states an async command reports through its State property.
 */
namespace Solrolin.Common.UndoRedo
{
  public enum EAsyncCommandState
  {
    Running,
    Finished,
    Canceled,
  }
}
