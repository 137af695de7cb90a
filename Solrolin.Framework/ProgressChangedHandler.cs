namespace Solrolin.Framework
{
   using Solrolin.Framework.Validation;

   /// <summary>
   ///   Delegate for prgress event arguments
   /// </summary>
   /// <param name="e">The progress event arguments.</param>
   public delegate void ProgressChangedHandler ( [Required] ProgressChangedEventArgs e );
}
