/*
 * Looks keys up in the resources the modules register, each given by its base name and assembly,
 * in the order they were registered.
 */
using System;
using System.Collections.Generic;

namespace Solrolin.Framework.WPF.Resources
{
    public interface IResourceDescriptor
    {
        string BaseName { get; }

        string AssemblyName { get; }
    }

    public class ResourceDescriptor : IResourceDescriptor
    {
        public ResourceDescriptor(string baseName, string assemblyName)
        {
            BaseName = baseName;
            AssemblyName = assemblyName;
        }

        public string BaseName { get; private set; }

        public string AssemblyName { get; private set; }
    }

    public interface IWPFLocalizer
    {
        string GetString(string key);

        object GetObject(string key);

        void RegisterResources(IEnumerable<IResourceDescriptor> descriptors);
    }

    public class WPFLocalizer : IWPFLocalizer
    {
        /// <summary>
        /// Kept in registration order, and duplicates are kept; this order decides which resources
        /// win.
        /// </summary>
        private readonly List<IResourceDescriptor> _descriptors = new List<IResourceDescriptor>();

        public string GetString(string key)
        {
            // Returns the value from the first registered resources that have the key.
            return Find(key, d => ResourceResolver.ResolveString(key, d.BaseName, d.AssemblyName));
        }

        public object GetObject(string key)
        {
            return Find(key, d => ResourceResolver.ResolveObject(key, d.BaseName, d.AssemblyName));
        }

        public void RegisterResources(IEnumerable<IResourceDescriptor> descriptors)
        {
            // Appends to the list, so resources registered earlier still take precedence over
            // later ones.
            _descriptors.AddRange(descriptors);
        }

        /// <summary>
        /// Tries each descriptor in order. Only a ResourceException moves on to the next; any other
        /// exception propagates at once. With no descriptors registered, it throws straight away.
        /// </summary>
        private T Find<T>(string key, Func<IResourceDescriptor, T> resolve)
        {
            foreach (var descriptor in _descriptors)
            {
                try
                {
                    return resolve(descriptor);
                }
                catch (ResourceException)
                {
                    // Not in these resources; the next ones may have it.
                }
            }
            // Reached only when every descriptor failed. For example, with two registered sets
            // that both lack the key, two exceptions are swallowed and this one names the key.
            throw new ResourceException("The resource '{0}' is in none of the registered resources.", key);
        }
    }
}
