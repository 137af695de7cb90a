/*
 * Base of the typed property wrappers: it holds the shared Property, and Delete clears that link
 * so later value access throws.
 */
namespace Solrolin.Common.Properties {
    internal abstract class PropertyBase {

        protected PropertyBase(Property property) {
            this.InternalProperty = property;
        }

        internal Property InternalProperty {
            get;
            set;
        }

        internal void Delete() {
            this.InternalProperty = null;
        }
    }
}
