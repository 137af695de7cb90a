namespace Solrolin.Framework
{
   /// <summary>
   /// Specifies the policy to use for loading assemblies.
   /// </summary>
   public enum AssemblyLoadingPolicy
   {
      /// <summary>
      /// The default assembly loading policy.
      /// </summary>
      Normal,

      /// <summary>
      /// Provides reflection-only load policy, which loads the assembly for reflection but not for execution.
      /// </summary>
      ReflectionOnly
   }
}
