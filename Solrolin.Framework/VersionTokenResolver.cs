/*
 * Resolves an assembly name to that assembly's version text, for resources tagged with the "ver"
 * token. ResolveObject and ResolveStream both pass through ResolveString. ResolveString first
 * tries a reflection-only load by name. If the file is not found, it falls back to
 * AssemblyResolver.LoadAssembly with the reflection-only policy. Any failure is logged and the
 * resource text itself is returned, so callers always get a non-null string instead of an
 * exception.
 */
namespace Solrolin.Framework
{
   using System;
   using System.Diagnostics.Contracts;
   using System.Globalization;
   using System.IO;
   using System.Reflection;
   using Common.Logging;
   using Solrolin.Framework.Validation;

   /// <summary>
   /// The Version resource resolver.
   /// </summary>
   public class VersionTokenResolver : IResourceTokenResolver
   {
      /// <summary>
      ///   The log.
      /// </summary>
      [NotNull]
      private static readonly ILog Log = LogManager.GetCurrentClassLogger();

      /// <summary>
      ///   Gets the token.
      /// </summary>
      [NotNull]
      public string Token
      {
         // The token is a fixed lowercase literal, as the interface's ^[a-z]+$ pattern demands.
         get { return "ver"; }
      }

      /// <summary>
      /// Resolves the specified object as string.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>Version string.</returns>
      /// <exception cref="ArgumentException">Invalid resource format provided.</exception>      
      /// <exception cref="ArgumentException">The <paramref name="resource"/> is null or empty.</exception>
      [NotNull]
      public object ResolveObject ([NotNullOrEmpty, ResourceTokenWithResource(ResourceTokens.VersionToken)] string resource)
      {
         Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
         // The resource must also match ResourceTokenResolver.ResourceMatch before resolving.
         Contract.Requires<ArgumentException>(ResourceTokenResolver.ResourceMatch.IsMatch(resource));
         Contract.Ensures(Contract.Result<object>() != null);

         // ResolveString never returns null, so the boxed result keeps the non-null guarantee.
         return ResolveString(resource);
      }

      /// <summary>
      /// Resolves the specified object as stream.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>Version stream.</returns>
      /// <exception cref="ArgumentException">Invalid resource format provided.</exception>      
      /// <exception cref="ArgumentException">The <paramref name="resource"/> is null or empty.</exception>
      [NotNull]
      public Stream ResolveStream([NotNullOrEmpty, ResourceTokenWithResource(ResourceTokens.VersionToken)] string resource)
      {
         Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
         Contract.Requires<ArgumentException>(ResourceTokenResolver.ResourceMatch.IsMatch(resource));
         Contract.Ensures(Contract.Result<Stream>() != null);

         MemoryStream stream = new MemoryStream();

         using (StreamWriter writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true))
         {
            // The ?? guard writes empty text rather than passing null to the writer.
            writer.Write(ResolveString(resource) ?? "");
            // Flush moves the writer's buffered characters into the memory stream before the
            // position is reset.
            writer.Flush();

            // Rewinding to the start lets a reader see the version from the first byte; otherwise
            // the position would sit at the end and reads would return nothing.
            stream.Seek(0, SeekOrigin.Begin);
         }

         return stream;
      }

      /// <summary>
      /// Resolves the specified object as string.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>Version string.</returns>
      /// <exception cref="ArgumentException">Invalid resource format provided.</exception>      
      /// <exception cref="ArgumentException">The <paramref name="resource"/> is null or empty.</exception>
      [NotNull]
      public string ResolveString([NotNullOrEmpty, ResourceTokenWithResource(ResourceTokens.VersionToken)] string resource)
      {
         Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resource));
         Contract.Ensures(Contract.Result<string>() != null);

         string result;

         try
         {
            if (null != resource)
            {
               try
               {
                  result = Assembly.ReflectionOnlyLoad(resource)
                                   .GetName()
                                   .Version
                                   .ToString();
               }
               catch (FileNotFoundException)
               {
                  //HINT: Assembly.ReflectionOnlyLoad might not find the file as there is another currently running part of the appdomain
                  //that has that assembly already loaded. In this case we try our own type of file searching
                  Assembly asm = AssemblyResolver.LoadAssembly(resource, AssemblyLoadingPolicy.ReflectionOnly);

                  // The bare throw rethrows the original FileNotFoundException, which the outer
                  // catch then logs.
                  if (null == asm)
                     throw; //HINT: we give up, we were not able to resolve our main file
                  else
                     result = asm.GetName().Version.ToString();
               }
            }
            else
               result = "";
         }
         catch (Exception ex)
         {
            // Each CRLF in the exception message is followed by ">>  ", so continuation lines stay
            // visibly grouped under one log entry; the lambda defers formatting until the error is
            // actually written.
            Log.Error(CultureInfo.InvariantCulture, m => m(Messages.ResourceResolver_FailedToResolveResource, ex.Message.Replace("\r\n", "\r\n>>  ")), ex);
            // On any failure the input name itself becomes the result, e.g. an unloadable "Foo"
            // yields "Foo" instead of a version.
            result = resource ?? "";
         }

         return result;
      }
   }
}
