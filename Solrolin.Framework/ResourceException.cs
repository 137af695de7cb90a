/*
 * The exception the resource resolvers raise when a resource cannot be parsed, found or read. Its
 * message is the given format filled with the resource name, base name and assembly name.
 */
namespace Solrolin.Framework
{
   using System;
   using System.Globalization;

   public class ResourceException : Exception
   {
      public ResourceException(string format, string resource)
         : this(format, resource, null, null, null)
      {
      }

      public ResourceException(string format, string resource, Exception innerException)
         : this(format, resource, null, null, innerException)
      {
      }

      public ResourceException(string format, string resource, string baseName, string assemblyName)
         : this(format, resource, baseName, assemblyName, null)
      {
      }

      public ResourceException(string format, string resource, string baseName, string assemblyName, Exception innerException)
         : base(string.Format(CultureInfo.InvariantCulture, format, resource, baseName, assemblyName), innerException)
      {
      }
   }
}
