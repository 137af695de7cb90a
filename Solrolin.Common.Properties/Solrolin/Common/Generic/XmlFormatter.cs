/*
 * Writes an object graph as XML and reads it back, as the property service stores its containers.
 * Every value is an element with its type: text for strings, numbers, booleans, enums and dates,
 * items for arrays, and members for serializable objects, taken from GetObjectData where the type
 * implements ISerializable and from its serializable fields otherwise. Reading builds each value's
 * members before the value itself, so a serialization constructor finds its children complete.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace Solrolin.Common.Generic {
    /// <summary>
    /// Write turns a value into an XElement, recursing into items and members, and Read reverses it
    /// from the same element shape. The "type" attribute holds the type's full name and the simple
    /// name of its assembly.
    /// </summary>
    public class XmlFormatter {
        /// <summary>
        /// One context with all states is shared by every GetObjectData, GetSerializableMembers,
        /// serialization constructor and GetRealObject call, so writing and reading see the same
        /// context.
        /// </summary>
        private static readonly StreamingContext s_context = new StreamingContext(StreamingContextStates.All);

        /// <summary>
        /// Deserialize checks the root against this type after reading; Serialize writes any graph
        /// without checking it.
        /// </summary>
        private readonly Type _type;

        /// <summary>
        /// Creates a formatter for graphs whose root is of the given type.
        /// </summary>
        public XmlFormatter(Type type) {
            _type = type;
        }

        public void Serialize(Stream stream, object graph) {
            // CloseOutput false leaves the caller's stream open. Entitize writes new-line
            // characters in text as character references, so a carriage return in a string
            // survives the load in Deserialize.
            using(XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false, NewLineHandling = NewLineHandling.Entitize })) {
                // The root is an "Object" element with no name attribute; items are "Item"
                // elements and members are "Member" elements with a name.
                Write("Object", null, graph).WriteTo(writer);
            }
        }

        public object Deserialize(Stream stream) {
            // PreserveWhitespace keeps leading, trailing or whitespace-only string values. The
            // indentation between elements becomes text nodes, but Read only takes Elements() of
            // containers and Value of text elements, which have no children.
            object graph = Read(XDocument.Load(stream, LoadOptions.PreserveWhitespace).Root);
            // A null root, written with the null attribute, reads back as null and fails this
            // check, so it throws as well.
            if(_type.IsInstanceOfType(graph) == false) {
                throw new SerializationException(string.Format("The stored object is not a '{0}'.", _type.FullName));
            }
            return graph;
        }

        private static XElement Write(string element, string name, object value) {
            XElement result = new XElement(element);
            if(name != null) {
                result.SetAttributeValue("name", name);
            }
            // A null value gets only its optional name and null="true", with no type attribute.
            if(value == null) {
                result.SetAttributeValue("null", true);
                return result;
            }

            Type type = value.GetType();
            // The type name is later resolved by Type.GetType in Read, so the type must be
            // loadable by that name when reading.
            result.SetAttributeValue("type", TypeName(type.FullName, type.Assembly.GetName().Name));
            // Text types are checked before ISerializable on purpose: DateTime implements
            // ISerializable and would otherwise be written as members.
            if(IsText(type)) {
                result.Value = ToText(value);
            } else if(type.IsArray) {
                foreach(object item in (Array)value) {
                    result.Add(Write("Item", null, item));
                }
            } else if(value is ISerializable) {
                SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
                ((ISerializable)value).GetObjectData(info, s_context);
                result.SetAttributeValue("type", TypeName(info.FullTypeName, info.AssemblyName));
                // Entries are written in the order GetObjectData added them, each under its own
                // name.
                foreach(SerializationEntry entry in info) {
                    result.Add(Write("Member", entry.Name, entry.Value));
                }
            } else if(type.IsSerializable) {
                // GetSerializableMembers gives the instance fields not marked NonSerialized.
                // GetObjectData returns their values in the same order, so members[i] pairs with
                // values[i].
                MemberInfo[] members = FormatterServices.GetSerializableMembers(type, s_context);
                object[] values = FormatterServices.GetObjectData(value, members);
                for(int i = 0; i < members.Length; i++) {
                    result.Add(Write("Member", members[i].Name, values[i]));
                }
            } else {
                // Any other type is rejected, for example a class without the Serializable
                // attribute.
                throw new SerializationException(string.Format("The type '{0}' is not serializable.", type.FullName));
            }
            return result;
        }

        private static object Read(XElement element) {
            // The nullable cast yields null for a missing attribute, so only an explicit true
            // reads as null.
            if((bool?)element.Attribute("null") == true) {
                return null;
            }

            // throwOnError true makes an unknown type name throw instead of returning null.
            Type type = Type.GetType((string)element.Attribute("type"), true);
            if(IsText(type)) {
                return FromText(element.Value, type);
            }
            if(type.IsArray) {
                // Items are read recursively in document order. An empty "Item" list gives a
                // zero-length array of the element type.
                object[] items = element.Elements("Item").Select(Read).ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for(int i = 0; i < items.Length; i++) {
                    array.SetValue(items[i], i);
                }
                return array;
            }

            object result;
            // For ISerializable types, each member is added under its name. A null member is
            // recorded with type object, since it has no runtime type.
            if(typeof(ISerializable).IsAssignableFrom(type)) {
                SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
                foreach(XElement member in element.Elements("Member")) {
                    object value = Read(member);
                    info.AddValue((string)member.Attribute("name"), value, value == null ? typeof(object) : value.GetType());
                }
                // The constructor may be non-public, but it must take exactly (SerializationInfo,
                // StreamingContext).
                ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                                                                  new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
                if(constructor == null) {
                    throw new SerializationException(string.Format("The type '{0}' has no serialization constructor.", type.FullName));
                }
                result = constructor.Invoke(new object[] { info, s_context });
            } else {
                // No constructor runs here; the object is created empty and its fields are set
                // from the members. Single throws when a field has no member element or has two,
                // so the stored fields must match the type's current serializable fields.
                result = FormatterServices.GetUninitializedObject(type);
                MemberInfo[] members = FormatterServices.GetSerializableMembers(type, s_context);
                object[] values = members.Select(m => Read(element.Elements("Member").Single(e => (string)e.Attribute("name") == m.Name))).ToArray();
                FormatterServices.PopulateObjectMembers(result, members, values);
            }

            // The callback runs after the object's own fields are set, with a null sender.
            if(result is IDeserializationCallback) {
                ((IDeserializationCallback)result).OnDeserialization(null);
            }
            // An IObjectReference is replaced by the object it returns, which is what the caller
            // and the enclosing member receive.
            return result is IObjectReference ? ((IObjectReference)result).GetRealObject(s_context) : result;
        }

        private static string TypeName(string fullName, string assemblyName) {
            return fullName + ", " + new AssemblyName(assemblyName).Name;
        }

        private static bool IsText(Type type) {
            // These types are written as element text. Enums use their names through
            // Convert.ToString and are read back with Enum.Parse, so a flags value such as "A, B"
            // round-trips.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }

        private static string ToText(object value) {
            if(value is DateTime) {
                // The "o" format keeps the DateTime Kind, which RoundtripKind restores in
                // FromText.
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            if(value is double || value is float) {
                // "R" writes enough digits for the double or float to parse back to the same
                // value.
                return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            }
            // The invariant culture keeps the decimal separator '.' whatever the machine's
            // culture.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type) {
            if(type.IsEnum) {
                return Enum.Parse(type, text);
            }
            if(type == typeof(DateTime)) {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            // The remaining text types, including string and decimal, are parsed with the same
            // invariant culture they were written in.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
