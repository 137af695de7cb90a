/*
 * Keeps loaded property containers by name, each paired with the file it came from, and writes
 * them back as XML according to each container's SaveStrategy. Containers come from a file, which
 * may not exist yet, or from a stream. A container can then be fetched by name and saved, and it
 * is saved again as it is unloaded. Dispose unloads everything, and the shutdown command below
 * runs Dispose at application shutdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Solrolin.Framework;
using Solrolin.Framework.Commands;

using Solrolin.Common.Generic;

namespace Solrolin.Common.Properties {
	public class PropertyService :
		IPropertyService,
		IDisposable {

        /// <summary>
        /// Reads the container from the file if it exists, otherwise starts an empty one. Either
        /// way the given name replaces any stored name and the path is kept for later saves. A name
        /// already registered throws before the file is touched.
        /// </summary>
        public IPropertyContainer LoadContainer(string file, string name, ESaveStrategy saveStrategy) {
            if(_containers.ContainsKey(name)) {
                throw new Exception(string.Format("A container with name '{0}' has already been loaded. Use GetContainer(name) to retrieve a loaded container.", name));
            }

            IPropertyContainer container;
            if(File.Exists(file)) {
                using(Stream stream = File.Open(file, FileMode.OpenOrCreate)) {
                    container = LoadContainer(stream);
                }
            } else {
                container = new PropertyContainer(name);
            }
            ((PropertyContainer)container).Name = name;
            container.SaveStrategy = saveStrategy;

            _containers.Add(name, new ContainerDescriptor(file, container));

            return container;
        }

        /// <summary>
        /// Registered with no file and the Never strategy, so SaveProperties never writes it. There
        /// is no up-front name check here: a duplicate name makes the dictionary Add throw
        /// ArgumentException after the stream has already been read.
        /// </summary>
        public IPropertyContainer LoadContainer(Stream source, string name) {
            IPropertyContainer container = LoadContainer(source);
            ((PropertyContainer)container).Name = name;
            container.SaveStrategy = ESaveStrategy.Never;

            _containers.Add(name, new ContainerDescriptor(null, container));
            
            return container;
        }

        public void UnloadContainer(IPropertyContainer container) {
            if(_containers.ContainsKey(container.Name) == false) {
                throw new ArgumentException("Invalid container.");
            }

            ESaveStrategy saveStrategy = container.SaveStrategy;
            // Saves on unload only for Always, or for AlwaysIfDirty while IsDirty is set. Example:
            // ExplicitIfDirty with changes is removed without writing.
            if(saveStrategy == ESaveStrategy.Always || (saveStrategy == ESaveStrategy.AlwaysIfDirty && container.IsDirty)) {
                SaveProperties(container);
            }

            _containers.Remove(container.Name);
        }

        public void UnloadAllContainers() {
            // Copies the descriptors first because UnloadContainer removes entries, which would
            // break a live enumeration of the dictionary.
            List<ContainerDescriptor> containers = _containers.Values.ToList();
            foreach(ContainerDescriptor descriptor in containers) {
                UnloadContainer(descriptor.Container);
            }
        }

        public bool HasContainer(string name) {
            return _containers.ContainsKey(name);
        }

        public IPropertyContainer GetContainer(string name) {
            ContainerDescriptor descriptor;

            if(_containers.TryGetValue(name, out descriptor) == false) {
                throw new ArgumentException("Invalid container name.");
            }

            return descriptor.Container;
        }

        /// <summary>
        /// Returns without writing for Never, for the two IfDirty strategies while IsDirty is
        /// false, and for containers registered without a file. Any other strategy writes whatever
        /// IsDirty says. After a write, IsDirty is cleared, so an AlwaysIfDirty container unloaded
        /// right after is not written again.
        /// </summary>
        public void SaveProperties(IPropertyContainer container) {
            ESaveStrategy saveStrategy = container.SaveStrategy;
            if(saveStrategy == ESaveStrategy.Never) {
                return;
            }

            if(saveStrategy == ESaveStrategy.ExplicitIfDirty || saveStrategy == ESaveStrategy.AlwaysIfDirty) {
                if(container.IsDirty == false) {
                    return;
                }
            }

            // The indexer throws KeyNotFoundException when the container's name is not registered.
            string file = _containers[container.Name].File;
            if(string.IsNullOrEmpty(file) == true) {
                return;
            }

            // A bare file name gives an empty directory, so nothing is created and the file goes
            // to the working directory.
            string directory = Path.GetDirectoryName(file);
            if(string.IsNullOrEmpty(directory) == false && Directory.Exists(directory) == false) {
                Directory.CreateDirectory(directory);
            }

            // FileMode.Create truncates an existing file, so each save rewrites the whole
            // container.
            using(Stream stream = File.Open(file, FileMode.Create)) {
                XmlFormatter serializer = new XmlFormatter(container.GetType());
                serializer.Serialize(stream, container);
            }
            ((PropertyContainer)container).IsDirty = false;
        }

        /// <summary>
        /// Each container still applies its own strategy, so Never and clean IfDirty containers are
        /// skipped here too.
        /// </summary>
        public void SaveAllProperties() {
            foreach(ContainerDescriptor descriptor in _containers.Values) {
                SaveProperties(descriptor.Container);
            }
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. The first call unloads every container, saving
        /// those whose strategy asks for it.
        /// </summary>
        public void Dispose() {
            if(_disposed == false) {
                _disposed = true;
                UnloadAllContainers();
            }
        }

        /// <summary>
        /// Always deserializes as PropertyContainer, whose deserializing constructor makes it its
        /// own Container.
        /// </summary>
        private static IPropertyContainer LoadContainer(Stream source) {
            XmlFormatter formatter = new XmlFormatter(typeof(PropertyContainer));
            return (IPropertyContainer)formatter.Deserialize(source);
        }

        /// <summary>
        /// Pairs a container with its file path. The path is null for stream-loaded containers, and
        /// SaveProperties then skips them.
        /// </summary>
        private class ContainerDescriptor {
            public ContainerDescriptor(string file, IPropertyContainer container) {
                this.File = file;
                this.Container = container;
            }

            public string File {
                get;
                private set;
            }

            public IPropertyContainer Container {
                get;
                private set;
            }
        }

        /// <summary>
        /// Keyed by container name, the same name LoadContainer assigns and the other methods look
        /// up by.
        /// </summary>
        private readonly IDictionary<string, ContainerDescriptor> _containers = new Dictionary<string, ContainerDescriptor>();
        private bool _disposed = false;
	}

    /// <summary>
    /// Shutdown command that disposes the given property service on Execute. Task returns the
    /// object itself, so running the task runs Execute. Type, Name and Info are plain settable
    /// values not used in this class.
    /// </summary>
    public class PropertyServiceShutdownRepulse :
		IFrameworkApplicationShutdownRepulse,
        ICommand {

        public PropertyServiceShutdownRepulse(IPropertyService propertyService) {
            this.PropertyService = propertyService;
        }

        private IPropertyService PropertyService {
            get;
            set;
        }

        public void Execute() {
            this.PropertyService.Dispose();
        }

		public string Type {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		public string Info {
			get;
			set;
		}

		public ICommand Task {
			get {
				return this;
			}
		}
	}
}
