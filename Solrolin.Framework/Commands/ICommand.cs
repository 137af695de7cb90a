namespace Solrolin.Framework.Commands
{
   /// <summary>
   /// A simple void command definition.
   /// </summary>
   public interface ICommand
   {
      /// <summary>
      /// Runs the controller
      /// </summary>
      void Execute();
   }
}
