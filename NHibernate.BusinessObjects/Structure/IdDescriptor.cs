/*
 * Describes the identifier of a type. Its name is always Id, and its type defaults to Guid when
 * the description has no id element or no Type attribute. At construction the final type name is
 * passed to TypeMap to get the SystemType and ORMType strings.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Descriptor class for the id of a type.
    /// </summary>
    public class IdDescriptor : ElementDescriptor
    {
        #region Construction

        /// <summary>
        /// Constructs a new id definition.
        /// </summary>
        /// <param name="owner">Typedescriptor for Owner.</param>
        /// <param name="typeDescriptors">Collection of other typedefinitions.</param>
        /// <param name="description">Xml definition</param>
        public IdDescriptor(
            TypeDescriptor owner,
            Dictionary<string, TypeDescriptor> typeDescriptors,
            XmlElement description )
            : base( owner, typeDescriptors, description )
        {
            Read( );
            Validate( );
        }
        #endregion

        #region Properties

        /// <summary>
        /// Geets the name of the property.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the nhibernate mapping name for this element.
        /// </summary>
        public string MappingName { get; private set; }

        /// <summary>
        /// Gets the type for this element.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets the systemtype usesd for this document element.
        /// </summary>
        public string SystemType { get; private set; }


        /// <summary>
        /// Gets the mappingtype for this element.
        /// </summary>
        public string ORMType { get; private set; }

        #endregion

        #region Internal

        private void Read( )
        {
            // The property name is fixed and never read from the XML.
            Name = "Id";
            // Description may be null for a type with no id element; MappingName then stays null.
            if( Description != null )
            {
                XmlAttributeCollection attributes = Description.Attributes;
                MappingName = attributes[ "MappingName" ] != null ? attributes[ "MappingName" ].Value : null;
                Type = attributes[ "Type" ] != null ? attributes[ "Type" ].Value : null;
            }
            // An empty Type attribute counts as missing, so both an absent value and "" give Guid.
            if( string.IsNullOrEmpty( Type ) )
            {
                Type = "Guid";
            }
            // Both lookups use the final Type, so the Guid default is mapped in the same way as an
            // explicit type.
            SystemType = TypeMap.GetSystemType( Type );
            ORMType = TypeMap.GetORMType( Type );
        }
        #endregion
        #region Validation and helpers
        private void Validate( )
        {
        }
        #endregion
    }

}
