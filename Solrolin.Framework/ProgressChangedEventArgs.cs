namespace Solrolin.Framework
{
   using System;

   /// <summary>
   ///   Event arguments carrying the new progress value of a load progress.
   /// </summary>
   public class ProgressChangedEventArgs : EventArgs
   {
      public ProgressChangedEventArgs(int progress)
      {
         Progress = progress;
      }

      /// <summary>
      ///   Gets the progress.
      /// </summary>
      public int Progress { get; private set; }
   }
}
