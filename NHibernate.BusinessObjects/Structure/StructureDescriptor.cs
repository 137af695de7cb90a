using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace NHibernate.BusinessObjects.Structure
{
	/// <summary>
	/// Defines a structure of objects and their relation and their mapping to the database.
	/// </summary>
	public class StructureDescriptor : MarshalByRefObject
	{
		/// <summary>
		/// Creates a new instance of <c>StructureDescriptor</c>.
		/// </summary>
		/// <param name="structures">The paths to the description files defining the structure.</param>
		public StructureDescriptor(IEnumerable<string> structures)
		{
			TypeDescriptors = new Dictionary<string, TypeDescriptor>();
			EnumDescriptors = new Dictionary<string, EnumDescriptor>();
			ReferencingTypeDescriptors = new Dictionary<TypeDescriptor, IEnumerable<TypeDescriptor>>();
			ParentTypeDescriptors = new Dictionary<TypeDescriptor, IEnumerable<TypeDescriptor>>();
			Namespaces = new List<string>();

			foreach (var file in structures)
			{
				ReadUserTypes(file);
			}

			foreach (var file in structures)
			{
				ReadTypeDescriptions(file);
			}
		}

		/// <summary>
		/// A <c>Dictionary</c> containing the namespace-qualified name of all types
		/// as keys and the matching <c>TypeDescriptor</c> object as values.
		/// </summary>
		public Dictionary<string, TypeDescriptor> TypeDescriptors { get; private set; }

		/// <summary>
		/// A <c>Dictionary</c> containing the namespace-qualified name of all user types
		/// as keys and the matching <c>EnumDescriptor</c> object as values.
		/// </summary>
		public Dictionary<string, EnumDescriptor> EnumDescriptors { get; private set; }

		/// <summary>
		/// The list of all namespaces defined by types in the description file.
		/// </summary>
		public IList<string> Namespaces { get; private set; }

		private Dictionary<TypeDescriptor, IEnumerable<TypeDescriptor>> ReferencingTypeDescriptors { get; set; }

		private Dictionary<TypeDescriptor, IEnumerable<TypeDescriptor>> ParentTypeDescriptors { get; set; }

		/// <summary>
		/// Returns the <c>TypeDescriptor</c> object that belongs to the supplied type.
		/// </summary>
		/// <param name="type">The type to get the TypeDescriptor for.</param>
		/// <returns>A <c>TypeDescriptor</c> object.</returns>
		public TypeDescriptor GetTypeDescriptor(System.Type type)
		{
			return TypeDescriptors[type.FullName];
		}

		/// <summary>
		///  Returns all types in the given namespace as <c>TypeDescriptor</c> objects.
		/// </summary>
		/// <param name="namespace">The namespace to get all type from.</param>
		/// <returns>An <c>IEnumerable&lt;TypeDescriptor&gt;</c> containing all types from that namespace.</returns>
		public IEnumerable<TypeDescriptor> GetTypeDescriptorsFromNamespace(string @namespace)
		{
			return
				TypeDescriptors.Values.Where(typeDescriptor => typeDescriptor.Namespace == @namespace);
		}

		/// <summary>
		/// Returns all enumerations in the given namespace as <c>EnumDescriptor</c> objects.
		/// </summary>
		/// <param name="namespace">The namespace to get all enumerations from.</param>
		/// <returns>An <c>IEnumerable&lt;EnumDescriptor&gt;</c> containing all enumerations from that namespace.</returns>
		public IEnumerable<EnumDescriptor> GetEnumDescriptorsFromNamespace(string @namespace)
		{
			return
				EnumDescriptors.Values.Where(enumDescriptor => enumDescriptor.Namespace == @namespace);
		}

		/// <summary>
		/// Gets a list of all types referencing the given type including all base classes.
		/// </summary>
		/// <param name="typeDescriptor">The type to fetch all referencing types for.</param>
		/// <returns>An enumerable containing all referencing types.</returns>
		public IEnumerable<TypeDescriptor> GetReferencingTypes(TypeDescriptor typeDescriptor)
		{
			IEnumerable<TypeDescriptor> referencingTypes;
			if (ReferencingTypeDescriptors.TryGetValue(typeDescriptor, out referencingTypes))
			{
				return referencingTypes;
			}

			var currentTypeDescriptor = typeDescriptor;
			var result = new List<TypeDescriptor>();
			while (currentTypeDescriptor != null)
			{
				result.AddRange(
					TypeDescriptors.Values.Where(descriptor => descriptor.ReferenceDescriptors.Values.Any(reference => reference.TypeDescriptor == currentTypeDescriptor) || descriptor.ReferenceListDescriptors.Values.Any(reference => reference.TypeDescriptor == currentTypeDescriptor)).ToList());
				currentTypeDescriptor = currentTypeDescriptor.BaseType;
			}

			var referencing = result.Distinct().ToList();
			ReferencingTypeDescriptors.Add(typeDescriptor, referencing);

			if (typeDescriptor.BaseType == null)
			{
				return referencing;
			}

			return referencing.Union(GetReferencingTypes(typeDescriptor.BaseType));
		}

		/// <summary>
		/// Gets a list of all types a given type is referenced from.
		/// </summary>
		/// <param name="typeDescriptor">The type to fetch all parent types for.</param>
		/// <returns>An enumerable containing all parent types.</returns>
		public IEnumerable<TypeDescriptor> GetParentTypes(TypeDescriptor typeDescriptor)
		{
			IEnumerable<TypeDescriptor> parentTypes;
			if (ParentTypeDescriptors.TryGetValue(typeDescriptor, out parentTypes))
			{
				return parentTypes;
			}

			var currentTypeDescriptor = typeDescriptor;
			var result = new List<TypeDescriptor>();
			while (currentTypeDescriptor != null)
			{
				result.AddRange(TypeDescriptors.Values.Where(
					descriptor => descriptor.ChildDescriptors.Values.Any(child => child.TypeDescriptor == currentTypeDescriptor) ||
					              descriptor.ChildListDescriptors.Values.Any(child => child.TypeDescriptor == currentTypeDescriptor)).ToList());
				currentTypeDescriptor = currentTypeDescriptor.BaseType;
			}

			var parents = result.Distinct().ToList();
			ParentTypeDescriptors.Add(typeDescriptor, parents);

			if (typeDescriptor.BaseType == null)
			{
				return parents;
			}
			return parents.Union(GetParentTypes(typeDescriptor.BaseType));
		}

		/// <summary>
		/// Opens a structure file and returns the namespace manager.
		/// </summary>
		private XmlDocument OpenStructureFile(string file, out XmlNamespaceManager namespaceManager, out string @namespace)
		{
			var document = new XmlDocument();
			document.XmlResolver = null;
			namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			namespaceManager.AddNamespace("nhbo", "urn:nhibernate.businessobjects-1.1");
			document.Load(file);

			if (document.DocumentElement == null)
			{
				throw new Exception(string.Format("Invalid description file '{0}'.", file));
			}
			@namespace = document.DocumentElement.Attributes["Namespace"].Value;
			if (!Namespaces.Contains(@namespace))
			{
				Namespaces.Add(@namespace);
			}

			return document;
		}

		/// <summary>
		/// Reads a user type description.
		/// </summary>
		private void ReadUserTypes(string file)
		{
			string @namespace;
			XmlNamespaceManager namespaceManager;
			var document = OpenStructureFile(file, out namespaceManager, out @namespace);

			XmlNodeList userTypeNodes = document.DocumentElement.SelectNodes("./nhbo:UserType[@xsi:type = 'Enum']", namespaceManager);
			foreach (XmlElement userTypeNode in userTypeNodes)
			{
				var enumDescriptor = new EnumDescriptor(userTypeNode, @namespace);
				EnumDescriptors.Add(enumDescriptor.QualifiedName, enumDescriptor);
			}
		}

		/// <summary>
		/// Reads the description file and creates <c>TypeDescriptor</c> objects.
		/// </summary>
		private void ReadTypeDescriptions(string file)
		{
			string @namespace;
			XmlNamespaceManager namespaceManager;
			var document = OpenStructureFile(file, out namespaceManager, out @namespace);

			XmlNodeList typeNodes = document.DocumentElement.GetElementsByTagName("Type");
			foreach (XmlElement typeNode in typeNodes)
			{
				var typeDescriptor = new TypeDescriptor(TypeDescriptors, typeNode, @namespace, file);

				if (TypeDescriptors.ContainsKey(typeDescriptor.QualifiedName))
				{
					Console.WriteLine($"Error: The type '{typeDescriptor.QualifiedName} has already been added.'");
					var definitionFile = TypeDescriptors[typeDescriptor.QualifiedName].File;
					Console.WriteLine($"First definition in file: {definitionFile}");
					Console.WriteLine($"Second definition in file: {file}");
					throw new Exception("Multiple type definition.");
				}

				TypeDescriptors.Add(typeDescriptor.QualifiedName, typeDescriptor);
			}
		}
	}
}
