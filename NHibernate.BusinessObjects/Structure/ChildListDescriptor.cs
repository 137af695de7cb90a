/*
 * Reads one child-list element of a type description into a name, mapping name, type name and
 * ordered flag. The element type's descriptor is resolved from the shared dictionary on first use.
 * Parent queries join through the list by its Name to find the owners holding a given object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Descriptor for child lists.
    /// </summary>
    public class ChildListDescriptor : ElementDescriptor
    {
        /// <summary>
        /// Cache filled by the first successful lookup in TypeDescriptor.
        /// </summary>
        private TypeDescriptor _typeDescriptor = null;

        /// <summary>
        /// Constructs a new ChildListDescriptor.
        /// </summary>
        /// <param name="owner">Parent element.</param>
        /// <param name="typeDescriptors">Dictionary with all known define types.</param>
        /// <param name="description">Description part for the element.</param>
        public ChildListDescriptor( TypeDescriptor owner, Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description )
            : base( owner, typeDescriptors, description )
        {
            Read( );
        }

        #region Properties

        /// <summary>
        /// Looks up the TypeDescriptor for elements of this list.
        /// </summary>
        public TypeDescriptor TypeDescriptor
        {
            get
            {
                // Resolved lazily, as in ChildDescriptor, so the element type may be added to the
                // dictionary after this descriptor is built. A failed lookup leaves the cache null
                // and is retried on the next access.
                if( _typeDescriptor == null )
                {
                    string type = Description.Attributes[ "Type" ].Value;
                    if( !TypeDescriptors.TryGetValue( type, out _typeDescriptor ) )
                    {
                        string fileName = Path.GetFileName(
                            new Uri( Description.BaseURI ).AbsolutePath );
                        // Reports the unknown type and its source file on the console before
                        // throwing; the message names a child list instead of a child.
                        Console.WriteLine( string.Format( "Error: Unknown type" + "'{0}' used in child list.", type ) );
                        Console.WriteLine( string.Format( "File: {0}",
                            fileName ) );
                        throw new Exception( string.Format(
                            "Unknown type'{0}' used in child list.",
                            type ) );
                    }
                }
                return _typeDescriptor;
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets the nhibernate mapping name for this element.
        /// </summary>
        public string MappingName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this property is ordered.
        /// </summary>
        public bool Ordered { get; private set; }

        #endregion

        #region Internal

        private void Read( )
        {
            XmlAttributeCollection attributes = Description.Attributes;
            // Name and Type must be present; reading Value of a missing attribute throws
            // NullReferenceException.
            Name = attributes[ "Name" ].Value;
            // The default mapping name comes from the owning type, not from the list: a list Items
            // in type Basket maps to BasketId. Two lists in one type therefore share that default
            // unless MappingName is given.
            MappingName = attributes[ "MappingName" ] != null ? attributes[ "MappingName" ].Value : Owner.Name + "Id";
            Type = attributes[ "Type" ].Value;
            // Lists are unordered unless Ordered is present, and its value must parse as a boolean
            // or bool.Parse throws.
            Ordered = attributes[ "Ordered" ] != null ? bool.Parse( attributes[ "Ordered" ].Value ) : false;
        }

        #endregion
    }

}
