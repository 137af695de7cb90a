using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
    public class TypeDescriptor : Descriptor
    {
        /// <summary>
        /// The child objects.
        /// </summary>
        private Dictionary<string, ChildDescriptor> _childDescriptors;

        /// <summary>
        /// The child lists.
        /// </summary>
        private Dictionary<string, ChildListDescriptor> _childListDescriptors;

        /// <summary>
        /// The references.
        /// </summary>
        private Dictionary<string, ReferenceDescriptor> _referenceDescriptors;

        /// <summary>
        /// The reference lists.
        /// </summary>
        private Dictionary<string, ReferenceListDescriptor> _referenceListDescriptors;

        /// <summary>
        /// The id.
        /// </summary>
        private IdDescriptor _idDescriptor;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeDescriptor"/> class.
        /// </summary>
        /// <param name="typeDescriptors">The type descriptors.</param>
        /// <param name="description">The description.</param>
        /// <param name="namespace">The namespace.</param>
        /// <param name="file">The file.</param>
        public TypeDescriptor(Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description, string @namespace, string file)
            : base(typeDescriptors, description)
        {
            File = file;
            PropertyDescriptors = new Dictionary<string, PropertyDescriptor>();
            Namespace = @namespace;
            Read();
        }

        /// <summary>
        /// Gets type modifier.
        /// </summary>
        public ETypeModifier TypeModifier { get; private set; }

        /// <summary>
        /// Gets name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        public string Namespace { get; private set; }

        /// <summary>
        /// Gets the name of the table holding data for this type.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Gets qualified name.
        /// </summary>
        public string QualifiedName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is root.
        /// </summary>
        public bool IsRoot { get; private set; }

        /// <summary>
        /// Gets or sets file.
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// Gets base type.
        /// </summary>
        public TypeDescriptor BaseType
        {
            get
            {
                if (!string.IsNullOrEmpty(BaseClass))
                {
                    return TypeDescriptors[BaseClass];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets id descriptor.
        /// </summary>
        public IdDescriptor IdDescriptor
        {
            get
            {
                return _idDescriptor;
            }
        }

        // Contains the property descriptors, indexed by the names
        /// <summary>
        /// Gets or sets associated property descriptors.
        /// </summary>
        public Dictionary<string, PropertyDescriptor> PropertyDescriptors { get; set; }

        /// <summary>
        /// Gets top-level child descriptors, indexed by the names.
        /// </summary>
        public Dictionary<string, ChildDescriptor> ChildDescriptors
        {
            get { return _childDescriptors ?? (_childDescriptors = ReadChildren()); }
        }

        /// <summary>
        /// Gets top-level child list descriptors, indexed by the names.
        /// </summary>
        public Dictionary<string, ChildListDescriptor> ChildListDescriptors
        {
            get { return _childListDescriptors ?? (_childListDescriptors = ReadChildLists()); }
        }

        /// <summary>
        /// Gets references, indexed by the names.
        /// </summary>
        public Dictionary<string, ReferenceDescriptor> ReferenceDescriptors
        {
            get { return _referenceDescriptors ?? (_referenceDescriptors = ReadReferences()); }
        }

        /// <summary>
        /// Gets top-level reference list descriptors, indexed by the names.
        /// </summary>
        public Dictionary<string, ReferenceListDescriptor> ReferenceListDescriptors
        {
            get { return _referenceListDescriptors ?? (_referenceListDescriptors = ReadReferenceLists()); }
        }

        /// <summary>
        /// Gets or sets the name of the base type this type inherits from.
        /// </summary>
        private string BaseClass { get; set; }

        /// <summary>
        /// The read.
        /// </summary>
        private void Read()
        {
            ReadAttributes();
            QualifiedName = string.Format("{0}.{1}", Namespace, Name);

            try
            {
                ReadIdProperty();
                ReadProperties();
            }
            catch (Exception)
            {
                Console.WriteLine("Invalid member in type '{0}'", QualifiedName);
                Console.WriteLine("File: {0}", System.IO.Path.GetFileName(File));
                throw;
            }
        }

        /// <summary>
        /// The read attributes.
        /// </summary>
        private void ReadAttributes()
        {
            XmlAttributeCollection attributes = Description.Attributes;
            Name = attributes["Name"].Value;
            TableName = attributes["TableName"] != null ? attributes["TableName"].Value : Name;
            BaseClass = attributes["BaseType"] != null ? attributes["BaseType"].Value : null;
            TypeModifier = attributes["TypeModifier"] != null ? (ETypeModifier) Enum.Parse(typeof (ETypeModifier), attributes["TypeModifier"].Value, true) : ETypeModifier.Value;
            if (TypeModifier != ETypeModifier.Abstract)
            {
                IsRoot = attributes["IsRoot"] != null ? bool.Parse(attributes["IsRoot"].Value) : true;
            }
            else
            {
                IsRoot = false;
            }
        }

        /// <summary>
        /// The read id property.
        /// </summary>
        private void ReadIdProperty()
        {
            var idDescriptontionElement = (from XmlElement e in Description.GetElementsByTagName("Id") select e).FirstOrDefault();
            _idDescriptor = new IdDescriptor(this, TypeDescriptors, idDescriptontionElement);
        }

        /// <summary>
        /// The read properties.
        /// </summary>
        private void ReadProperties()
        {
            foreach (XmlElement e in Description.GetElementsByTagName("Property"))
            {
                var p = new PropertyDescriptor(this, TypeDescriptors, e);
                PropertyDescriptors.Add(p.Name, p);
            }
        }

        /// <summary>
        /// The read children.
        /// </summary>
        /// <returns>
        /// A list of child descriptors.
        /// </returns>
        private Dictionary<string, ChildDescriptor> ReadChildren()
        {
            return
                (from XmlElement childDescription in Description.GetElementsByTagName("Child")
                 select new ChildDescriptor(this, TypeDescriptors, childDescription)).ToDictionary(
                     childDescriptor => childDescriptor.Name);
        }

        /// <summary>
        /// The read child lists.
        /// </summary>
        /// <returns>
        /// A list of child list descriptors.
        /// </returns>
        private Dictionary<string, ChildListDescriptor> ReadChildLists()
        {
            return
                (from XmlElement childListDescription in Description.GetElementsByTagName("ChildList")
                 select new ChildListDescriptor(this, TypeDescriptors, childListDescription)).ToDictionary(
                     childListDescriptor => childListDescriptor.Name);
        }

        /// <summary>
        /// The read references.
        /// </summary>
        /// <returns>
        /// A list of reference descriptors.
        /// </returns>
        private Dictionary<string, ReferenceDescriptor> ReadReferences()
        {
            return
                (from XmlElement referenceDescription in Description.GetElementsByTagName("Reference")
                 select new ReferenceDescriptor(this, TypeDescriptors, referenceDescription)).ToDictionary(
                     referenceDescriptor => referenceDescriptor.Name);
        }

        /// <summary>
        /// The read reference lists.
        /// </summary>
        /// <returns>
        /// A list of reference list descriptors.
        /// </returns>
        private Dictionary<string, ReferenceListDescriptor> ReadReferenceLists()
        {
            return
                (from XmlElement referenceListDescription in Description.GetElementsByTagName("ReferenceList")
                 select new ReferenceListDescriptor(this, TypeDescriptors, referenceListDescription)).ToDictionary(
                     referenceListDescriptor => referenceListDescriptor.Name);
        }
    }
}
