namespace Solrolin.Framework.Events
{
   using System;

   /// <summary>
   ///   Defines the thread a subscriber's action runs on when an event is published.
   /// </summary>
   public abstract class DispatchThread
   {
      /// <summary> Runs the action on the thread this strategy stands for. </summary>
      /// <param name="action">The subscriber's action, bound to the payload.</param>
      public abstract void Dispatch(Action action);
   }
}
