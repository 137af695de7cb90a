/*
 * Root property set of a loaded container. Each constructor makes the object its own Container,
 * and the base setter pushes that to every nested set, so MarkContainerDirty anywhere in the tree
 * sets IsDirty here. PropertyService reads SaveStrategy and IsDirty to decide on saving. Only the
 * base data is serialized, so both start at their defaults after loading.
 */
using System;
using System.Runtime.Serialization;

using Solrolin.Common.Generic;
using System.Diagnostics.Contracts;

namespace Solrolin.Common.Properties {
    [Serializable]
   internal sealed class PropertyContainer : PropertySet, IPropertyContainer {
        
        public PropertyContainer() : this(null) {
        }

        public PropertyContainer(string name)
            : base(name, null) {
            this.Container = this;
        }

        public PropertyContainer(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            this.Container = this;
        }

        public bool IsDirty {
            get;
            set;
        }

        public ESaveStrategy SaveStrategy {
            get;
            set;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            Contract.Requires(info != null, "info != null");
            base.GetObjectData(info, context);
        }
    }
}
