/*
 * Tree of named properties and nested property sets, addressed by dot-separated paths that each
 * method splits one segment at a time and hands on to the child set. Stored values live as untyped
 * Property objects, and typed Property<TValue> wrappers are created on demand and cached per name.
 * Every set in a tree shares one container, and creating, deleting or changing a property marks
 * that container dirty. Deleting a set flags it and its whole subtree, so any later call on them
 * throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics.Contracts;

namespace Solrolin.Common.Properties {
    [Serializable]
    public class PropertySet :
        IPropertySet,
        ISerializable {

        private const string NAME = "Name";
        private const string PROPERTIES = "Properties";
        private const string PROPERTYSETS = "PropertySets";

        public PropertySet() : this(null, null) {

        }

        /// <summary>
        /// Starts with empty dictionaries. A null container is allowed, and such a set then never
        /// marks anything dirty.
        /// </summary>
        public PropertySet(string name, IPropertyContainer container) {
            _propertySets = new Dictionary<string, IPropertySet>();
            _properties = new Dictionary<string, IProperty>();
            _internalProperties = new Dictionary<string, Property>();
            Name = name;
            Container = container;
        }

        /// <summary>
        /// _properties starts empty because wrappers are not serialized: GetProperty rebuilds them
        /// lazily. Container is left unset here, and PropertyContainer assigns it from the root.
        /// Entries are keyed by their stored Name, so two with the same name would make
        /// ToDictionary throw.
        /// </summary>
        public PropertySet(SerializationInfo info, StreamingContext context) {
            _properties = new Dictionary<string, IProperty>();
            Name = info.GetValue<string>(NAME);
            _propertySets = info.GetValue<PropertySet[]>(PROPERTYSETS)
                .ToDictionary(key => key.Name, value => (IPropertySet)value);
            _internalProperties = info.GetValue<Property[]>(PROPERTIES)
                .ToDictionary(key => key.Name, value => value);
        }

        public IPropertyContainer Container {
            get {
                CheckDeleted();
                return _container;
            }
            // Recurses into every current nested set so the whole subtree shares one container.
            // Sets created later receive it through the constructor call in CreatePropertySet.
            protected set {
                _container = value;

                foreach(PropertySet set in _propertySets.Values) {
                    set.Container = this.Container;
                }
            }
        }

        public string Name {
            get;
            internal set;
        }

        public IEnumerable<IProperty> Properties {
            get {
                CheckDeleted();
                // Returns a copy and lists only wrappers created so far: a property loaded from
                // storage shows up here only after GetProperty has wrapped it.
                return _properties.Values.ToList();
            }
        }

        public IEnumerable<IPropertySet> PropertySets {
            get {
                CheckDeleted();
                return _propertySets.Values.ToList();
            }
        }

        /// <summary>
        /// Intermediate sets are reused or created on demand, and only the leaf name must be new.
        /// Example: "a.b.c" finds or creates set a, then b inside it, then stores c there. If c
        /// already exists it throws ArgumentException.
        /// </summary>
        public IProperty<TValue> CreateProperty<TValue>(string path, TValue value) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            if(string.IsNullOrEmpty(remaining)) {
                if(_internalProperties.ContainsKey(name)) {
                    throw new ArgumentException("Property already exists.");
                }
                // Only the untyped Property is serialized; the wrapper is a typed view of it.
                // Subscribing makes later Value sets mark the container dirty and raise this set's
                // PropertyChanged.
                Property internalProperty = new Property(name, value);
                Property<TValue> property = new Property<TValue>(internalProperty);
                RegisterForPropertyChangedEvent(property);
                _internalProperties.Add(name, internalProperty);
                _properties.Add(name, property);
                MarkContainerDirty();
                return property;
            } else {
                IPropertySet propertySet = _propertySets.ContainsKey(name) ? _propertySets[name] : CreatePropertySet(name);
                return propertySet.CreateProperty<TValue>(remaining, value);
            }
        }

        /// <summary>
        /// Existing sets along the path are reused, and only the last segment must be new. Example:
        /// with a present, "a.b" descends into a and creates b, while "a" alone throws
        /// ArgumentException.
        /// </summary>
        public IPropertySet CreatePropertySet(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            IPropertySet existing;
            if(_propertySets.TryGetValue(name, out existing) == true) {
                if(string.IsNullOrEmpty(remaining)) {
                    throw new ArgumentException("Property already exists.");
                }
                return existing.CreatePropertySet(remaining);
            }
            // The new set gets this set's container, so changes inside it dirty the same
            // container.
            PropertySet propertySet = new PropertySet(name, Container);
            _propertySets.Add(name, propertySet);
            MarkContainerDirty();

            if(string.IsNullOrEmpty(remaining)) {
               return propertySet;
            } else {
                return propertySet.CreatePropertySet(remaining);
            }
        }

        public bool HasProperty(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            if(string.IsNullOrEmpty(remaining)) {
                // Checks the stored values, not the wrappers, so loaded properties that were never
                // fetched still count.
                return this._internalProperties.ContainsKey(name);
            } else {
                IPropertySet propertySet;
                if(this._propertySets.TryGetValue(name, out propertySet)) {
                    return propertySet.HasProperty(remaining);
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Wraps the stored value on first access and caches the wrapper. The wrapper constructor
        /// rejects a stored value that is not a TValue. Later calls only cast the cached wrapper to
        /// IProperty&lt;TValue&gt;, so the type asked for first fixes that wrapper's type. A
        /// missing set or name throws ArgumentException.
        /// </summary>
        public IProperty<TValue> GetProperty<TValue>(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            if(string.IsNullOrEmpty(remaining)) {
                if(_internalProperties.ContainsKey(name) == false) {
                    throw new ArgumentException("Invalid property.");
                } else {
                    IProperty property;
                    if(_properties.TryGetValue(name, out property) == false) {
                        property = new Property<TValue>(_internalProperties[name]);
                        RegisterForPropertyChangedEvent(property);
                        _properties.Add(name, property);
                    }

                    return (IProperty<TValue>)property;
                }
            } else {
                IPropertySet propertySet;
                if(_propertySets.TryGetValue(name, out propertySet) == false) {
                    throw new ArgumentException("Invalid property.");
                } else {
                    return propertySet.GetProperty<TValue>(remaining);
                }
            }
        }

        public bool HasPropertySet(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            IPropertySet propertySet;
            if(_propertySets.TryGetValue(name, out propertySet) == false) {
                return false;
            }

            if(string.IsNullOrEmpty(remaining)) {
                return true;
            } else {
                return propertySet.HasPropertySet(remaining);
            }
        }

        public IPropertySet GetPropertySet(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            IPropertySet propertySet;
            if(_propertySets.TryGetValue(name, out propertySet) == false) {
                throw new ArgumentException("Invalid property set.");
            }

            if(string.IsNullOrEmpty(remaining)) {
                return propertySet;
            } else {
                return propertySet.GetPropertySet(remaining);
            }
        }
            
        /// <summary>
        /// Removes both the wrapper and the stored value. A missing intermediate set is ignored,
        /// and so is a missing leaf name, since Remove on an absent key just returns false.
        /// </summary>
        public void DeleteProperty(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            if(string.IsNullOrEmpty(remaining)) {
                this._properties.Remove(name);
                this._internalProperties.Remove(name);
                MarkContainerDirty();
                return;
            }

            IPropertySet set;
            if(this._propertySets.TryGetValue(name, out set) == false) {
                return;
            }

            set.DeleteProperty(remaining);
        }

        /// <summary>
        /// A missing set anywhere along the path is ignored. The removed set is marked deleted
        /// before it is dropped, so callers still holding it, its descendants or their wrappers get
        /// an exception on use.
        /// </summary>
        public void DeletePropertySet(string path) {
            CheckDeleted();
            string name;
            string remaining;
            SplitPath(path, out name, out remaining);

            IPropertySet set;
            if(this._propertySets.TryGetValue(name, out set) == false) {
                return;
            }

            if(string.IsNullOrEmpty(remaining)) {
                PropertySet propertySet = (PropertySet)_propertySets[name];
                propertySet.Delete();
                this._propertySets.Remove(name);
                MarkContainerDirty();
            } else {
                set.DeletePropertySet(remaining);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
            Contract.Requires(info != null, "info != null");

            info.AddValue(NAME, this.Name);

            PropertySet[] sets = this._propertySets.Values.Cast<PropertySet>().ToArray();
            info.AddValue(PROPERTYSETS, sets);

            Property[] properties = this._internalProperties.Values.ToArray();
            info.AddValue(PROPERTIES, properties);
        }

        /// <summary>
        /// Marks the whole subtree: nested sets first, then every created wrapper loses its
        /// Property so its Value accessors throw.
        /// </summary>
        private void Delete() {
            foreach(PropertySet set in this._propertySets.Values) {
                set.Delete();
            }
            foreach(PropertyBase property in this._properties.Values) {
                property.Delete();
            }
            this._deleted = true;
        }

        /// <summary>
        /// Does nothing for a set with no container; otherwise the container is cast to
        /// PropertyContainer to set IsDirty.
        /// </summary>
        private void MarkContainerDirty() {
            if(Container != null) {
                ((PropertyContainer)Container).IsDirty = true;
            }
        }

        private void CheckDeleted() {
            if(_deleted == true) {
                throw new Exception("Property set has been deleted.");
            }
        }
        
        /// <summary>
        /// The handler captures this set and the wrapper. The event it raises carries the
        /// property's own name, not the "Value" name the wrapper reports.
        /// </summary>
        private void RegisterForPropertyChangedEvent(IProperty property) {
             ((INotifyPropertyChanged)property).PropertyChanged += delegate {
                MarkContainerDirty();

                if(PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs(property.Name));
                }
             };
        }

        /// <summary>
        /// Splits at the first dot only. Example: "a.b.c" gives name "a" and remaining "b.c", while
        /// "a" gives "a" and an empty remaining. A trailing dot ("a.") also leaves remaining empty,
        /// so it acts like "a".
        /// </summary>
        private static void SplitPath(string path, out string name, out string remaining) {
            int index = path.IndexOf('.');
            if(index < 0) {
                name = path;
                remaining = string.Empty;
            } else {
                name = path.Substring(0, index);
                remaining = path.Substring(index + 1);
            }
        }

        /// <summary>
        /// _internalProperties holds every stored value. _properties holds only the wrappers
        /// created so far, under the same names.
        /// </summary>
        private readonly IDictionary<string, Property> _internalProperties;
        private readonly IDictionary<string, IProperty> _properties;
        private readonly IDictionary<string, IPropertySet> _propertySets;
        private IPropertyContainer _container;
        private bool _deleted = false;
    }
}
