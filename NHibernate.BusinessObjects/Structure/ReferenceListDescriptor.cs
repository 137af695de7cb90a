using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
	/// <summary>
	/// Defines an 1-N (one-to-many) relationship.
	/// </summary>
	public class ReferenceListDescriptor : ElementDescriptor
	{
		/// <summary>
		/// The relation based on the other side.
		/// </summary>
		public enum ERelation
		{
			OneToMany = 0,
			ManyToMany = 1
		}

		/// <summary>
		/// The name of the mapping table column containing the references. Only used if <c>Relation</c> is ManyToMany.
		/// </summary>
		private string _mappingNameRef;

		/// <summary>
		/// The name of mapping-table containing the references.
		/// Only used if <c>Relation</c> is ManyToMany.
		/// </summary>
		private string _mappingTableName;

		/// <summary>
		/// The <c>TypeDescriptor</c> object the reference list leads to.
		/// This field is only valid after the ReferenceListDescriptor has been read by a <c>StructureDescriptor</c> and all types
		/// are filled with all children and references. This means that during <c>ReadDescription</c>, this field is <c>null</c>.
		/// </summary>
		private TypeDescriptor _typeDescriptor;

		public ReferenceListDescriptor(TypeDescriptor owner, Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description)
			: base(owner, typeDescriptors, description)
		{
			Read();
		}

		/// <summary>
		/// The <c>TypeDescriptor</c> object the reference list leads to.
		/// This field is only valid after the descriptor has been read by a <c>StructureDescriptor</c> and all types
		/// are filled with all children and references. This means that during <c>ReadDescription</c>, this field is <c>null</c>.
		/// </summary>
		public TypeDescriptor TypeDescriptor
		{
			get
			{
				if (_typeDescriptor == null)
				{
					string referencedTypeName = Description.Attributes["Type"].Value;

					if (!TypeDescriptors.TryGetValue(referencedTypeName, out _typeDescriptor))
					{
						// Extract the filename from the description's URI.
						var filename = Path.GetFileName(new Uri(Description.BaseURI).AbsolutePath);
						Console.WriteLine($"Error: Unknown type '{referencedTypeName}' used in reference list.");
						Console.WriteLine($"File: {filename}");
						throw new System.Exception($"Unknown type '{referencedTypeName}' used in reference list.");
					}
				}

				return _typeDescriptor;
			}
		}

		public string Name { get; private set; }

		public string MappingName { get; private set; }

		public string Type { get; private set; }

		/// <summary>
		/// The descriptor for the mapping table. This field is used only if Relation is ManyToMany.
		/// </summary>
		public string MappingTableName
		{
			get
			{
				if (string.IsNullOrEmpty(_mappingTableName) && Relation == ERelation.ManyToMany)
				{
					XmlAttributeCollection atts = Description.Attributes;

					_mappingTableName = atts["MappingTableName"] != null
						? atts["MappingTableName"].Value
						: BuildMappingTableName();
				}

				return _mappingTableName;
			}
		}

		/// <summary>
		/// The name of the mapping table column containing the reference to this types objects.
		/// Only used if Relation is ManyToMany.
		/// </summary>
		public string MappingNameRef
		{
			get
			{
				if (string.IsNullOrEmpty(_mappingNameRef) && Relation == ERelation.ManyToMany)
				{
					XmlAttributeCollection atts = Description.Attributes;

					_mappingNameRef = atts["MappingNameRef"] != null
						? atts["MappingNameRef"].Value
						: BuildMappingNameRef();
				}

				return _mappingNameRef;
			}
		}

		public ERelation Relation { get; private set; }

		public bool Ordered { get; private set; }

		private void Read()
		{
			XmlAttributeCollection atts = Description.Attributes;

			Name = atts["Name"].Value;

			MappingName = atts["MappingName"] != null ? atts["MappingName"].Value : Owner.Name + "Id";

			Type = atts["Type"].Value;
			Relation = ERelation.OneToMany;
			if (atts["Relation"] != null)
			{
				switch (atts["Relation"].Value)
				{
					case "one-to-many":
						Relation = ERelation.OneToMany;
						break;
					case "many-to-many":
						Relation = ERelation.ManyToMany;
						break;
				}
			}

			Ordered = atts["Ordered"] != null ? Convert.ToBoolean(atts["Ordered"].Value) : false;
		}

		/// <summary>
		/// Builds the default name of the mapping table.
		/// The default name is the owner's name and the referenced type's name separated by an underscore.
		/// </summary>
		/// <returns>The default name for the mapping table as a <c>string</c>.</returns>
		private string BuildMappingTableName()
		{
			return $"{Owner.Name}_{TypeDescriptor.Name}";
		}

		/// <summary>
		/// Builds the default name of the mapping column containing the references
		/// to this types objects.
		/// The default name is this types name plus Id.
		/// </summary>
		/// <returns>The default name for the mapping column as a <c>string</c>.</returns>
		private string BuildMappingNameRef()
		{
			return $"{TypeDescriptor.Name}Id";
		}
	}
}
