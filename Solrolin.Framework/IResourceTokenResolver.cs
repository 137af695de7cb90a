namespace Solrolin.Framework
{
   using System.IO;
   using Solrolin.Framework.Validation;

   /// <summary>
   /// Tokenizes the string
   /// </summary>
   public interface IResourceTokenResolver
   {
      /// <summary>
      ///   Gets the token.
      /// </summary>
      [NotNullOrEmpty, ResourceTokenWithResource, RegexPattern(@"^[a-z]+$")]
      string Token { get; }

      /// <summary>
      /// Resolves the specified object.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>The resolved object.</returns>
      [NotNull]
      object ResolveObject ([NotNullOrEmpty, ResourceToken(IgnoreResource = true)] string resource);

      /// <summary>
      /// Resolves the specified resource.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>The resolved stream.</returns>
      [NotNull]
      Stream ResolveStream ([NotNullOrEmpty, ResourceToken(IgnoreResource = true)] string resource);

      /// <summary>
      /// Resolves the specified resource.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>The resolved string.</returns>
      [NotNull]
      string ResolveString([NotNullOrEmpty, ResourceToken(IgnoreResource = true)] string resource);
   }
}
