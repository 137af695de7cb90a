namespace Solrolin.Framework
{
   using System.Reflection;
   using Solrolin.Framework.Validation;

   /// <summary>
   ///   Provides functions for assembly resolving.
   /// </summary>
   public interface IAssemblyProvider
   {
      /// <summary>
      /// Loads the assembly.
      /// </summary>
      /// <param name="assemblyName">The assembly name.</param>
      /// <param name="loadingPolicy">The loading policy.</param>
      /// <returns>Loaded assembly or <see langword="null"/> of not found.</returns>
      [CanBeNull]
      Assembly LoadAssembly ([NotNull] AssemblyName assemblyName, AssemblyLoadingPolicy loadingPolicy);
   }
}
