/*
 * Holds the name and optional value of one enum member, read from its XML element at construction.
 */
using System;
using System.Xml;
namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Defines the properties of a enum value.
    /// </summary>
    public class EnumMemberDescriptor : MarshalByRefObject
    {
        public EnumMemberDescriptor( XmlElement description )
        {
            Description = description;
            Read( );
        }
        public string Name { get; private set; }
        public string Value { get; private set; }
        private XmlElement Description { get; set; }

        private void Read( )
        {
            XmlAttributeCollection attributes = Description.Attributes;
            Name = attributes[ "Name" ].Value;
            // Value stays null when the attribute is absent; Name must be present or reading it
            // throws NullReferenceException.
            Value = attributes[ "Value" ] != null ? attributes[ "Value" ].Value : null;
        }
    }

}
