/*
 * String helpers for the templates: they turn descriptor values into C# accessor text and derive
 * interface and short type names from full type names.
 */
using System;
using System.Collections.Generic;

namespace NHibernate.BusinessObjects.CodeGenerator
{
    public static class TemplateHelper
    {
        /// <summary>
        /// Any value other than Read or Write, ReadWrite included, yields both accessors.
        /// </summary>
        public static string GetAccessor(Structure.PropertyDescriptor.EAccessor accessor)
        {
            switch (accessor)
            {
                case Structure.PropertyDescriptor.EAccessor.Read:
                    return "get;";
                case Structure.PropertyDescriptor.EAccessor.Write:
                    return "set;";
                case Structure.PropertyDescriptor.EAccessor.ReadWrite:
                default:
                    return "get; set;";
            }
        }
        /// <summary>
        /// For A.Order, ordered gives A.IOrderList and unordered gives A.IOrderCollection.
        /// </summary>
        public static string GetListInterfaceType(string type, bool ordered)
        {
            return MakeInterfaceType(type) + (ordered ? "List" : "Collection");
        }
        public static string GetRefListInterfaceType(string type, bool ordered)
        {
            return MakeInterfaceType(type) + (ordered ? "RefList" : "RefCollection");
        }
        /// <summary>
        /// Lowers only the first character, so Order becomes order.
        /// </summary>
        public static string ToLowerCase(string value)
        {
            return value.Substring(0, 1).ToLower() + value.Substring(1);
        }

        public static string MakeInterfaceType(string implementationType)
        {
            int index = implementationType.LastIndexOf('.') + 1;
            return String.Format("{0}I{1}", implementationType.Substring(0, index), implementationType.Substring(index));
        }

        /// <summary>
        /// Returns the text after the last dot, or the whole string when there is no dot; A.B.Order
        /// gives Order.
        /// </summary>
        public static string  GetTypeName(string type)
        {
 	        int index = type.LastIndexOf('.') + 1;
            return type.Substring(index);
        }
    }
}
