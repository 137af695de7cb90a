/*
 * Common base for the objects built from XML type descriptions. It stores the XML element a
 * descriptor was read from and the dictionary of all type descriptors, which subclasses use to
 * resolve type names on demand. Deriving from MarshalByRefObject lets descriptors be used by
 * reference across application domain boundaries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Abstract base class for all descriptors.
    /// </summary>
    public abstract class Descriptor : MarshalByRefObject
    {
        #region Construction and Disposal

        /// <summary>
        /// Constructs a new Descriptor.
        /// </summary>
        /// <param name="typeDescriptors">Dictionary with all known typedescriptors.</param>
        /// <param name="description">Pointer to the description content of the current element.</param>
        protected Descriptor( Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description )
        {
            // The dictionary is stored by reference, not copied, so every descriptor sees types
            // added to it after construction.
            TypeDescriptors = typeDescriptors;
            Description = description;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A dictionary holding all typedescriptors that are needed for this document.
        /// </summary>
        protected Dictionary<string, TypeDescriptor> TypeDescriptors { get; private set; }

        /// <summary>
        /// Pointer to description-content.
        /// </summary>
        protected XmlElement Description { get; private set; }

        #endregion

    }

}
