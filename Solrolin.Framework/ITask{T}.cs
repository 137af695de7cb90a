namespace Solrolin.Framework
{
   /// <summary>
   ///  Any task that can be executed and return a value
   /// </summary>
   /// <typeparam name="T">The Type of the return value.</typeparam>
   public interface ITask<T> 
   {
      /// <summary>
      /// Executes this instance.
      /// </summary>
      /// <returns>Returns the result of a task as generic.</returns>
      T Execute ();
   }
}
