namespace Solrolin.Framework
{
   /// <summary> Specifies the run mode of the application. </summary>
   public enum RunMode
   {
      /// <summary> Let the framework handle the applications creation. </summary>
      Application,

      /// <summary> Let the clients handle the applications creation. </summary>
      Automated
   }
}
