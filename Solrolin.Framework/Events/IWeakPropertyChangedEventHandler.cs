namespace Solrolin.Framework.Events
{
   using System.ComponentModel;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///    Defines a weak reference interface for a property changed handler.
   /// </summary>
   /// <seealso cref="WeakEventHandlerManager"/>
   /// <seealso cref="WeakEventHandlerManager.RemoveWeakReferencePropertyChangedEventHandler"/>
   /// <seealso cref="WeakEventHandlerManager.AddWeakReferencePropertyChangedEventHandler"/>
   public interface IWeakPropertyChangedEventHandler
   {
      /// <summary>
      ///    Gets the handler.
      /// </summary>
      /// <value>The handler.</value>
      [NotNull]
      PropertyChangedEventHandler Handler { get; }
   }
}
