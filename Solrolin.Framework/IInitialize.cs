namespace Solrolin.Framework
{
   /// <summary>
   ///   Identifies an initializer.
   /// </summary>
   public interface IInitialize
   {
      /// <summary>
      /// This function should create or finalize any data that must be created before it could be used.
      /// </summary>
      void Init ();
   }
}
