using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
	/// <summary>
	/// Defines an N-1 (many-to-one) relation.
	/// </summary>
	public class ReferenceDescriptor : ElementDescriptor
	{
		/// <summary>
		/// The <c>TypeDescriptor</c> object the reference leads to.
		/// This field is only valid after the ReferenceDescriptor has been read by a <c>StructureDescriptor</c> and all types
		/// are filled with all children and references. This means that during <c>ReadDescription</c>, this field is <c>null</c>.
		/// </summary>
		private TypeDescriptor _typeDescriptor;


		public ReferenceDescriptor(TypeDescriptor owner, Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description)
			: base(owner, typeDescriptors, description)
		{
			Read();
		}

		/// <summary>
		/// The <c>TypeDescriptor</c> object the reference leads to.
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
						Console.WriteLine($"Error: Unknown type'{referencedTypeName}' used in reference.");
						Console.WriteLine($"File: {filename}");
						throw new System.Exception($"Unknown type'{referencedTypeName}' used in reference.");
					}
				}

				return _typeDescriptor;
			}
		}

		public string Name { get; private set; }

		public string MappingName { get; private set; }

		public string Type { get; private set; }

		public bool Required { get; private set; }

		private void Read()
		{
			XmlAttributeCollection atts = Description.Attributes;

			Name = atts["Name"].Value;

			Required = atts["Required"] != null ? Convert.ToBoolean(atts["Required"].Value) : false;

			MappingName = atts["MappingName"] != null ? atts["MappingName"].Value : Name + "Id";

			Type = atts["Type"].Value;
		}
	}
}
