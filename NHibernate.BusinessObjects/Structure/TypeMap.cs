/*
 * Maps the type names of the description files to the .NET type and the NHibernate type of a
 * member. Enums declared in description files register themselves under their qualified name.
 */
using System;
using System.Collections.Generic;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Shared by all callers: one dictionary holds the built-in names and the enums added at run
    /// time, and every read or write of it locks on the dictionary itself.
    /// </summary>
    internal static class TypeMap
    {
        // Type name in a description file: system type, NHibernate type.
        private static readonly Dictionary<string, string[]> s_types = new Dictionary<string, string[]>
        {
            { "Guid", new[] { "System.Guid", "Guid" } },
            { "Boolean", new[] { "System.Boolean", "Boolean" } },
            { "Byte", new[] { "System.Byte", "Byte" } },
            { "Int16", new[] { "System.Int16", "Int16" } },
            { "Int32", new[] { "System.Int32", "Int32" } },
            { "Int64", new[] { "System.Int64", "Int64" } },
            { "Single", new[] { "System.Single", "Single" } },
            { "Double", new[] { "System.Double", "Double" } },
            { "Decimal", new[] { "System.Decimal", "Decimal" } },
            { "String", new[] { "System.String", "String" } },
            { "DateTime", new[] { "System.DateTime", "DateTime" } },
            { "TimeStamp", new[] { "System.DateTime", "Timestamp" } },
            { "Ticks", new[] { "System.DateTime", "Ticks" } },
            { "TimeSpan", new[] { "System.TimeSpan", "TimeSpan" } },
            { "Binary", new[] { "System.Byte[]", "BinaryBlob" } },
            { "CultureInfo", new[] { "System.Globalization.CultureInfo", "CultureInfo" } },
            { "Type", new[] { "System.Type", "Type" } },
        };

        public static string GetSystemType(string type)
        {
            // Slot 0 is the .NET type name; for example "TimeStamp" and "Ticks" both give
            // "System.DateTime".
            return Lookup(type)[0];
        }

        public static string GetORMType(string type)
        {
            // Slot 1 is the NHibernate type name, which can differ from the key: "TimeStamp" gives
            // "Timestamp" and "Binary" gives "BinaryBlob".
            return Lookup(type)[1];
        }

        /// <summary>
        /// An enum maps to its qualified name in both slots; registering the same qualified name
        /// again replaces the entry instead of throwing, because the indexer is used rather than
        /// Add.
        /// </summary>
        public static void AddUserType(EnumDescriptor descriptor)
        {
            lock (s_types)
                s_types[descriptor.QualifiedName] = new[] { descriptor.QualifiedName, descriptor.QualifiedName };
        }

        private static string[] Lookup(string type)
        {
            string[] types;
            lock (s_types)
            {
                // Keys match case-sensitively, so "int32" is unknown; an unknown name throws
                // ArgumentException with the parameter name "type".
                if (!s_types.TryGetValue(type, out types))
                    throw new ArgumentException(string.Format("Unknown type '{0}'.", type), "type");
            }
            return types;
        }
    }
}
