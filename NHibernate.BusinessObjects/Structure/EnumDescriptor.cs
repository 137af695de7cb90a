/*
 * Reads an enum definition: whether it is a flag enum, its underlying type (Int32 by default) with
 * the system and mapping names TypeMap returns, and its members in document order. It then
 * registers itself with TypeMap.
 */
using System.Collections.Generic;
using System.Xml;
namespace NHibernate.BusinessObjects.Structure
{
    /// <summary>
    /// Defines a user defined enum type.
    /// </summary>
    public class EnumDescriptor : UserTypeDescriptor
    {
        public EnumDescriptor( XmlElement description, string @namespace )
            : base( description, @namespace )
        {
            // The list must exist before Read runs, because Read adds the members to it.
            MemberDescriptors = new List<EnumMemberDescriptor>( );
            Read( );
        }
        public bool IsFlag { get; private set; }
        public string Type { get; set; }
        public string SystemType { get; set; }
        public string ORMType { get; set; }
        public IList<EnumMemberDescriptor> MemberDescriptors { get; private set; }

        #region Internal
        private void Read( )
        {
            XmlAttributeCollection attributes = Description.Attributes;
            IsFlag = attributes[ "Flag" ] != null ? bool.Parse( attributes[ "Flag" ].Value ) : false;
            // A missing Type attribute gives Int32. If Flag is present, it must parse as a
            // boolean.
            Type = attributes[ "Type" ] != null ? attributes[ "Type" ].Value : "Int32";
            SystemType = TypeMap.GetSystemType( Type );
            ORMType = TypeMap.GetORMType( Type );
            // GetElementsByTagName matches Member elements at any depth below the enum element,
            // not only direct children.
            XmlNodeList elements = Description.GetElementsByTagName( "Member" );
            foreach( XmlElement element in elements )
            {
                EnumMemberDescriptor memberDecriptor =
                    new EnumMemberDescriptor( element );
                MemberDescriptors.Add( memberDecriptor );
            }
            // Registration comes last, so TypeMap receives the descriptor with Name (set by the
            // base constructor) and all members filled in.
            TypeMap.AddUserType( this );
        }
        #endregion
    }

}
