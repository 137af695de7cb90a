/*
 * Writes one mapping file per type, grouped by namespace. For each namespace that has at least one
 * type, it creates a MappingFiles directory through CreateDirectory and renders the BOHibernate
 * template once per type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using NHibernate.BusinessObjects.CodeGenerator.TextTemplating;

namespace NHibernate.BusinessObjects.CodeGenerator
{
    class MappingFileGenerator : BOGenerator
    {
        public static void Run(Structure.StructureDescriptor structureDescriptors, string targetPath)
        {
            foreach (string ns in structureDescriptors.Namespaces)
            {
                CreateBOMappingFiles(ns, structureDescriptors.GetTypeDescriptorsFromNamespace(ns), targetPath);
            }
        }

        private static void CreateBOMappingFiles(string @namespace, IEnumerable<Structure.TypeDescriptor> typeDescriptors, string targetPath)
        {
            // Empty namespaces are skipped before any message is printed or any directory is
            // created.
            if (typeDescriptors.Count() == 0) return;
            Console.WriteLine(String.Format("Generating hibernate mapping files for namespace '{0}'...", @namespace));
            string path = CreateDirectory(targetPath, @namespace, "MappingFiles");

            foreach (var item in typeDescriptors)
            {
                CreateBOMappingFile(path, item);
            }
        }

        private static void CreateBOMappingFile(string path, Structure.TypeDescriptor typeDescriptor)
        {
            // For a type named Order, the file is Order.hbm.xml inside the namespace's mapping
            // directory.
            string filename = Path.Combine(path, String.Format("{0}.hbm.xml", typeDescriptor.Name));
            Generate("BOHibernate", filename, typeDescriptor);
        }
    }
}
