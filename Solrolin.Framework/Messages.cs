/*
 * Strongly typed access to the texts of Messages.resx; each text is a format for the arguments
 * its callers pass.
 */
namespace Solrolin.Framework
{
   using System.Globalization;
   using System.Resources;

   /// <summary>
   /// Each property reads the resource whose key equals the property's name, so a key renamed in
   /// one place only reads as null.
   /// </summary>
   internal static class Messages
   {
      /// <summary>
      /// Created on first use of ResourceManager.
      /// </summary>
      private static ResourceManager s_resourceManager;

      internal static ResourceManager ResourceManager
      {
         // The base name is the class's full name, "Solrolin.Framework.Messages", looked up in
         // this class's assembly.
         get { return s_resourceManager ?? (s_resourceManager = new ResourceManager(typeof(Messages).FullName, typeof(Messages).Assembly)); }
      }

      /// <summary>
      /// Null unless set, in which case the ResourceManager uses the current UI culture.
      /// </summary>
      internal static CultureInfo Culture { get; set; }

      internal static string LinkedItemAdapter_ItemKeyNotInitialized
      {
         // GetString returns null when the key is in no culture's resources, neutral included.
         get { return ResourceManager.GetString("LinkedItemAdapter_ItemKeyNotInitialized", Culture); }
      }

      internal static string ResourceResolver_FailedToResolveResource
      {
         get { return ResourceManager.GetString("ResourceResolver_FailedToResolveResource", Culture); }
      }

      internal static string ResourceResolver_FailedToResolve_Object
      {
         get { return ResourceManager.GetString("ResourceResolver_FailedToResolve_Object", Culture); }
      }

      internal static string ResourceResolver_FailedToResolve_Stream
      {
         get { return ResourceManager.GetString("ResourceResolver_FailedToResolve_Stream", Culture); }
      }

      internal static string ResourceResolver_FailedToResolve_String
      {
         get { return ResourceManager.GetString("ResourceResolver_FailedToResolve_String", Culture); }
      }

      internal static string ResourceResolver_ParseResourceToken_Object
      {
         get { return ResourceManager.GetString("ResourceResolver_ParseResourceToken_Object", Culture); }
      }

      internal static string ResourceResolver_ParseResourceToken_Stream
      {
         get { return ResourceManager.GetString("ResourceResolver_ParseResourceToken_Stream", Culture); }
      }

      internal static string ResourceResolver_ParseResourceToken_String
      {
         get { return ResourceManager.GetString("ResourceResolver_ParseResourceToken_String", Culture); }
      }

      internal static string ResourceResolver_ResourceNotFound
      {
         get { return ResourceManager.GetString("ResourceResolver_ResourceNotFound", Culture); }
      }
   }
}
