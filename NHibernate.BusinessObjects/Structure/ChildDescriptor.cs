/*
 * Reads one single-child element of a type description into a name, mapping name, type name and
 * required flag at construction. The child's TypeDescriptor is resolved from the shared dictionary
 * only when first asked for. The parent queries use this pair of TypeDescriptor and MappingName to
 * find the objects that hold a given child.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Descriptor for single child element.
    /// </summary>
    public class ChildDescriptor : ElementDescriptor
    {
        /// <summary>
        /// Cache for the resolved descriptor; it stays null until the first successful lookup.
        /// </summary>
        private TypeDescriptor _typeDescriptor = null;

        /// <summary>
        /// Constructs a new ChildDescriptor.
        /// </summary>
        /// <param name="owner">Parent element.</param>
        /// <param name="typeDescriptors">Dictionary with all known define types.</param>
        /// <param name="description">Description part for the element.</param>
        public ChildDescriptor( TypeDescriptor owner, Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description )
            : base( owner, typeDescriptors, description )
        {
            Read( );
        }

        #region Properties

        /// <summary>
        /// Looks up the TypeDescriptor for this element.
        /// </summary>
        public TypeDescriptor TypeDescriptor
        {
            get
            {
                // Deferring the lookup lets a child name a type that is added to the dictionary
                // after this descriptor was built.
                if( _typeDescriptor == null )
                {
                    string type = Description.Attributes[ "Type" ].Value;
                    // A failed TryGetValue leaves the cache null, so every later access retries
                    // the lookup and throws again until the type is added.
                    if( !TypeDescriptors.TryGetValue( type, out _typeDescriptor ) )
                    {
                        string fileName = Path.GetFileName(
                            new Uri( Description.BaseURI ).AbsolutePath );
                        Console.WriteLine( string.Format( "Error: Unknown type" + "'{0}' used in child.", type ) );
                        Console.WriteLine( string.Format( "File: {0}",
                            fileName ) );
                        // The console output includes the source file name, but the exception
                        // message carries only the type name.
                        throw new Exception( string.Format(
                            "Unknown type'{0}' used in child.",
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
        /// Gets the nhibernate mapping name for this element.
        /// </summary>
        public string MappingName { get; private set; }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this property is required.
        /// </summary>
        public bool Required { get; private set; }

        #endregion

        #region Internal

        private void Read( )
        {
            XmlAttributeCollection attributes = Description.Attributes;
            // A missing Required attribute means required. A present one must be "true" or "false"
            // in any letter case, otherwise bool.Parse throws FormatException.
            Required = attributes[ "Required" ] != null ? bool.Parse( attributes[ "Required" ].Value ) : true;
            // Name and Type are mandatory: for a missing attribute the indexer returns null, and
            // reading Value then throws NullReferenceException.
            Name = attributes[ "Name" ].Value;
            // Without MappingName, the property name plus Id is used; for example, Name Address
            // gives AddressId.
            MappingName = attributes[ "MappingName" ] != null ? attributes[ "MappingName" ].Value : Name + "Id";
            Type = attributes[ "Type" ].Value;
        }

        #endregion
    }

}
