namespace Solrolin.Framework
{
   using System;
   using System.Collections.Generic;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///   Defines a searchable links between items.
   /// </summary>
   /// <typeparam name="TKey">The type of the key.</typeparam>
   /// <typeparam name="TSubject">The type of the subject.</typeparam>
   public interface ILinkedItem<TKey, TSubject> where TKey : IComparable<TKey>
   {
      /// <summary>
      ///   Gets the key.
      /// </summary>
      /// <value>The key.</value>
      [NotNullOrEmpty]
      TKey Key { get; }

      /// <summary>
      ///   Gets the callers.
      /// </summary>
      /// <value>The callers.</value>
      [NotNull]
      IEnumerable<TKey> Before { get; }

      /// <summary>
      ///   Gets the recipient.
      /// </summary>
      /// <value>The recipient.</value>
      [NotNull]
      IEnumerable<TKey> After { get; }

      /// <summary>
      ///   Gets the subject.
      /// </summary>
      /// <value>The subject.</value>
      [NotNull]
      TSubject Subject { get; }
   }
}
