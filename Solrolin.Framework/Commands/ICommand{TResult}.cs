namespace Solrolin.Framework.Commands
{
   /// <summary>
   /// A simple command definition with a generic result.
   /// </summary>
   public interface ICommand<out TResult> : ICommand
   {
      /// <summary>
      /// Gets the result value of the command.
      /// </summary>
      /// <value>The result.</value>
      TResult Execute();
   }
}
