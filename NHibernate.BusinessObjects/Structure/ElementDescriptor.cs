/*
 * Adds to Descriptor the type descriptor that owns an element, such as the type declaring a child,
 * child list or id.
 */
using System.Collections.Generic;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Abstract base clas for descriptors of elements.
    /// </summary>
    public abstract class ElementDescriptor : Descriptor
    {
        #region Construction and Disposal

        /// <summary>
        /// Constructs a new ElementDecriptor.
        /// </summary>
        /// <param name="owner">Parent element.</param>
        /// <param name="typeDescriptors">Dictionary with all known define types.</param>
        /// <param name="description">Description part for the element.</param>
        protected ElementDescriptor( TypeDescriptor owner, Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description )
            : base( typeDescriptors, description )
        {
            // Owner is set before subclass constructors run their Read, so ChildListDescriptor can
            // use Owner.Name while parsing.
            Owner = owner;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parent element.
        /// </summary>
        public TypeDescriptor Owner { get; private set; }

        #endregion
    }

}
