/*
 * Typed view over a shared untyped Property. Reads return a copy and writes store a copy, so
 * changes reach storage only through the setter, which then raises PropertyChanged with the name
 * "Value". Once Delete has cleared the underlying Property, both Value accessors throw.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Solrolin.Common.Properties {
    internal sealed class Property<TValue> : PropertyBase, IProperty<TValue> {

        private const string VALUE = "Value";

        /// <summary>
        /// Checks the stored value's type when the wrapper is made, so a wrong TValue fails here
        /// rather than on the first read.
        /// </summary>
        public Property(Property property)
            : base(property) {

            if (property.Value is TValue == false) {
                throw new SerializationException(string.Format("Property data of type '{0}' cannot be converted to '{1}'.", 
                                                                property.Value.GetType().FullName, 
                                                                typeof(TValue).FullName));
            }
        }

        public string Name {
            get {
                return this.InternalProperty.Name;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue Value {
            get {
                if(this.InternalProperty == null) {
                    throw new Exception("Property has been deleted.");
                }
                
                // disconnect from orginal data source
                return Clone((TValue)this.InternalProperty.Value);
            }
            set {
                if(this.InternalProperty == null) {
                    throw new Exception("Property has been deleted.");
                }
                
                // disconnect from orginal data source
                this.InternalProperty.Value = Clone(value);

                if(this.PropertyChanged != null) {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(VALUE));
                }
            }
        }

        /// <summary>
        /// An ICloneable value uses its own Clone, whose depth depends on that type. Anything else
        /// takes a BinaryFormatter round trip through memory, which throws SerializationException
        /// for a type not marked serializable. Example: a List&lt;int&gt; is copied by serializing
        /// and deserializing it.
        /// </summary>
        private static TValue Clone(TValue value) {
            if(value is ICloneable) {
                return (TValue)((ICloneable)value).Clone();
            }

            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, value);
            stream.Position = 0;
            return (TValue)formatter.Deserialize(stream);
        }
    }
}
