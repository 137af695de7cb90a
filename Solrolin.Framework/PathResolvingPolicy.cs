namespace Solrolin.Framework
{
   /// <summary> Enum describing constants for different directories. </summary>
   public enum PathResolvingPolicy
   {
      /// <summary>A platforms default path resolving algorithm.</summary>
      Flat,

      /// <summary>A path resolving algorithm that uses recursive resolving.</summary>
      Recursive
   }
}
