/*
 * Holds one named, untyped value that PropertySet stores and serializes, while typed
 * Property<TValue> wrappers read and write it through Value. Name is fixed once set and Value can
 * be replaced. Serialization writes the pair under the "Name" and "Value" keys, and the second
 * constructor reads them back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics.Contracts;

namespace Solrolin.Common.Properties {

    [Serializable]
    internal sealed class Property : ISerializable {

        private const string NAME = "Name";
        private const string VALUE = "Value";

        public Property(string name, object value) {
            this.Name = name;
            this.Value = value;
        }

        public Property(SerializationInfo info, StreamingContext context) {
            this.Name = info.GetValue<string>(NAME);
            this.Value = info.GetValue<object>(VALUE);
        }

        public string Name {
            get;
            private set;
        }

        public object Value {
            get;
            set;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            Contract.Requires(info != null, "info != null");

            info.AddValue(NAME, this.Name);
            // The runtime type of Value is passed as the stored type, not object, so the entry is
            // recorded with the value's concrete type.
            info.AddValue(VALUE, this.Value, this.Value.GetType());
        }
    }
}
