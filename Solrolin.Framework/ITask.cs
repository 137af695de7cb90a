namespace Solrolin.Framework
{
   /// <summary>
   ///  Any task that can be executed
   /// </summary>
   public interface ITask
   {
      /// <summary>
      /// Executes this instance of a task.
      /// </summary>
      void Execute();
   }
}
