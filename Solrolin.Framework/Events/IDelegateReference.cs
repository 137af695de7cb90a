namespace Solrolin.Framework.Events
{
   using System;
   using Solrolin.Framework.Validation;

   /// <remarks> Represents a wrapper for a Delegate used by the <see cref="DelegateReferenceCollection"/> application. </remarks>
   public interface IDelegateReference
   {
      /// <summary> Gets the target delegate. </summary>
      /// <value> The target. May be null or dangling. </value>
      [CanBeNull]
      Delegate Target { get; }
   }
}
