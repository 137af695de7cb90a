/*
 * Base for user-defined types read from XML; it keeps the element and a namespace and reads the
 * type's Name at construction.
 */
using System;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Defines a user defined type.
    /// </summary>
    public class UserTypeDescriptor : MarshalByRefObject
    {
        public UserTypeDescriptor( XmlElement description, string @namespace )
        {
            Description = description;
            Namespace = @namespace;
            // Runs inside the base constructor, so Name is set before any derived constructor body
            // runs.
            Read( );
        }
        public string Namespace { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// Computed on each access; for example, namespace Shop.Model and name Color give
        /// Shop.Model.Color.
        /// </summary>
        public string QualifiedName { get { return string.Format( "{0}.{1}", Namespace, Name ); } }
        protected XmlElement Description { get; private set; }

        #region Internal
        private void Read( )
        {
            XmlAttributeCollection attributes = Description.Attributes;
            Name = attributes[ "Name" ].Value;
        }
        #endregion

    }

}
