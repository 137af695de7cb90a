/*
 * Builds one property's mapping from the attributes of an XML element. The constructor runs Read
 * and then Validate, so Validate can override values that Read set. Read turns the declared type
 * into system and ORM type names through TypeMap.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
	/// <summary>
	/// Defines a business object to persistent object mapping of properties.
	/// </summary>
	public class PropertyDescriptor : ElementDescriptor
	{
		public enum EAccessor
		{
			Read = 0,
			Write = 1,
			ReadWrite = 2
		}

		public enum EUsage
		{
			Optional = 0,
			Required = 1
		}


		public PropertyDescriptor(TypeDescriptor owner, Dictionary<string, TypeDescriptor> typeDescriptors, XmlElement description)
			: base(owner, typeDescriptors, description)
		{
			// Validate depends on Type and Identity already being set by Read.
			Read();
			Validate();
		}

		public string Name { get; private set; }

		public string MappingName { get; private set; }

		public string Type { get; private set; }

		public string SystemType { get; private set; }

		public string ORMType { get; private set; }

		public EAccessor Accessor { get; private set; }

		public string DefaultValue { get; set; }

		public bool Nullable { get; private set; }

		public bool Identity { get; private set; }

		public int Length { get; private set; }

		public bool IsNullableType
		{
			get
			{
				// A property that is not nullable never needs a nullable wrapper. Enums always do.
				// Other types need one only if their system type is a value type.
				if (!Nullable)
				{
					return false;
				}
				
				if (Type == "Enum")
				{
					return true;
				}

				var columnType = System.Type.GetType(SystemType);
				return columnType.IsValueType;
			}
		}

		private void Read()
		{
			XmlAttributeCollection atts = Description.Attributes;

			Name = atts["Name"].Value;

			MappingName = atts["MappingName"] != null ? atts["MappingName"].Value : null;

			Type = atts["Type"].Value;
			// For UserType and Enum, the UserType attribute names the type to map instead of Type.
			var type = Type == "UserType" || Type == "Enum" ? atts["UserType"].Value : Type;
		
			SystemType = TypeMap.GetSystemType(type);
			ORMType = TypeMap.GetORMType(type);

			Nullable =
				atts["Nullable"] != null
					? Convert.ToBoolean(atts["Nullable"].Value)
					: false;

			Accessor =
				(EAccessor) (atts["Accessor"] != null
					? Enum.Parse(typeof (EAccessor), atts["Accessor"].Value)
					: EAccessor.ReadWrite);

			DefaultValue = atts["DefaultValue"] != null ? atts["DefaultValue"].Value : null;

			Identity =
				atts["Identity"] != null
					? Convert.ToBoolean(atts["Identity"].Value)
					: false;

			// A missing Length or one such as "MAX" becomes Int32.MaxValue (2147483647). Only
			// String properties keep a length; all others get -1.
			string length = atts["Length"] != null ? atts["Length"].Value.ToLowerInvariant() : "max";
			if (length == "max")
			{
				length = Int32.MaxValue.ToString();
			}

			Length = Type == "String" ? Convert.ToInt32(length) : -1;
		}

		private void Validate()
		{
			// Identity is kept only for integer types. An identity column is then forced to be
			// non-nullable and read-only.
			if (Type != "Int16" &&
				Type != "Int32" &&
				Type != "Int64")
			{
				Identity = false;
			}

			if (Identity)
			{
				Nullable = false;
				Accessor = EAccessor.Read;
			}
		}
	}
}
