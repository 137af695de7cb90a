/*
 * Finds an assembly by name where a plain load does not: first among the assemblies the
 * application domain has loaded, then as a file in the application folder, loaded as the policy
 * says. Returns null when neither has it.
 */
namespace Solrolin.Framework
{
   using System;
   using System.IO;
   using System.Linq;
   using System.Reflection;

   public static class AssemblyResolver
   {
      public static Assembly LoadAssembly(string assemblyName, AssemblyLoadingPolicy loadingPolicy)
      {
         var name = new AssemblyName(assemblyName);
         var domain = AppDomain.CurrentDomain;

         var loaded = domain.GetAssemblies();
         if (loadingPolicy == AssemblyLoadingPolicy.ReflectionOnly)
            loaded = loaded.Concat(domain.ReflectionOnlyGetAssemblies()).ToArray();

         var assembly = loaded.FirstOrDefault(a => AssemblyName.ReferenceMatchesDefinition(name, a.GetName()));
         if (assembly != null)
            return assembly;

         foreach (var extension in new[] { ".dll", ".exe" })
         {
            var file = Path.Combine(domain.BaseDirectory, name.Name + extension);
            if (File.Exists(file))
               return loadingPolicy == AssemblyLoadingPolicy.ReflectionOnly ? Assembly.ReflectionOnlyLoadFrom(file) : Assembly.LoadFrom(file);
         }

         return null;
      }
   }
}
