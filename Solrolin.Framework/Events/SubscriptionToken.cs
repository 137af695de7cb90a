namespace Solrolin.Framework.Events
{
   /// <summary>
   ///   Identifies one subscription to an event; tokens compare by reference.
   /// </summary>
   public sealed class SubscriptionToken
   {
   }
}
