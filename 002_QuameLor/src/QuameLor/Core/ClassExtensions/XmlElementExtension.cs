/*
 * Reads typed values out of XML elements. Lookups find descendants by tag name, and text or
 * attributes are parsed with TryParse, falling back to a default. DeserializeTo rebuilds an object
 * graph by reflection and dispatches on the target type: nullable and plain value types go through
 * Util.ValueTypeFromString, strings take the inner text, byte arrays are Base64-decoded, other
 * arrays are filled from child nodes, and classes get their public writable properties from
 * same-named child elements, recursing each time. A property that fails is logged and skipped, so
 * a partly filled object is still returned.
 */
using QuameLor.Core;
using QuameLor.Core.Logging;
using System;
using System.Reflection;
using System.Xml;

namespace QuameLor.Core.ClassExtensions
{
    public static class XmlElementExtension
    {
        /// <summary>
        /// GetElementsByTagName searches all descendants, not only direct children, in document
        /// order.
        /// </summary>
        public static XmlElement GetFirstChildWithName(this XmlElement el, string childName)
        {
            var list = el.GetElementsByTagName(childName);
            if (list == null || list.Count == 0) return null;
            return list[0] as XmlElement;
        }


        public static string GetTextOfFirstNodeWithName(this XmlElement el, string name)
        {
            var children = el.GetElementsByTagName(name);
            if (children != null)
                if (children.Count > 0)
                {
                    return ((XmlElement)children.Item(0)).InnerText;
                }
            return null;
        }

        public static DateTime? GetDateTimeValue(this XmlElement el)
        {
            DateTime time;
            // TryParse uses the current culture, so the accepted date formats depend on machine
            // settings.
            if (DateTime.TryParse(el.InnerText, out time))
            {
                return time;
            }
            return null;
        }

        public static int GetIntValue(this XmlElement el, int defaultValue = 0)
        {
            int value;
            if (int.TryParse(el.InnerText, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static bool GetBoolValue(this XmlElement el, bool defaultValue = false)
        {
            bool value;
            if (bool.TryParse(el.InnerText, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// A missing attribute makes GetAttribute return an empty string, which fails to parse, so
        /// the method returns defaultValue.
        /// </summary>
        public static int GetIntAttribute(this XmlElement el, string attrName, int defaultValue = 0)
        {
            int value;
            if (int.TryParse(el.GetAttribute(attrName), out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static bool GetBoolAttribute(this XmlElement el, string attrName, bool defaultValue = false)
        {
            bool value;
            if (bool.TryParse(el.GetAttribute(attrName), out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static DateTime GetDateTimeAttribute(this XmlElement el, string attrName, DateTime defaultValue = default(DateTime))
        {
            DateTime value;
            if (DateTime.TryParse(el.GetAttribute(attrName), out value))
            {
                return value;
            }
            return defaultValue;
        }

        public static object DeserializeTo(this XmlElement el, Type type, int debugLogLevel = 0)
        {
            if (el == null)
            {
                return null;
            }
            // Nullable<T> is unwrapped first, so int? is parsed as int; the IsValueType branch
            // then takes plain value types, including enums and structs.
            Type underlyingType = Nullable.GetUnderlyingType(type);

            if (underlyingType != null)
            {
                return Util.ValueTypeFromString(underlyingType, el.InnerText);
            }
            else if (type.IsValueType)
            {
                return Util.ValueTypeFromString(type, el.InnerText);
            }


            if (type == typeof(string))
            {
                return el.InnerText;
            }
            else if (type.IsArray)
            {
                var arrType = type.GetElementType();
                if (arrType == typeof(byte))
                {
                    // A byte[] is read as one Base64 text value, not as a list of child elements.
                    return Convert.FromBase64String(el.InnerText);
                }
                // Every child node gets one slot, so the array length is ChildNodes.Count.
                // Non-element children such as comments, and null results, leave their slot at the
                // default value; a comment between two items leaves the middle slot of a
                // three-slot array empty.
                var children = el.ChildNodes;
                if (children != null)
                {
                    var values = Array.CreateInstance(arrType, children.Count);
                    for (int i = 0; i < children.Count; i++)
                    {
                        var itemValue = (children?.Item(i) as XmlElement)?.DeserializeTo(arrType, debugLogLevel + 1);
                        if (itemValue != null) values.SetValue(itemValue, i);
                    }
                    return values;
                }
            }
            else if (type.IsClass)
            {
                // Needs a public parameterless constructor; an exception from Activator here is
                // not caught inside this method.
                var instance = Activator.CreateInstance(type);

                var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < properties.Length; i++)
                {
                    var prop = properties[i];

                    try
                    {
                        if (!prop.CanWrite) continue;
                        // Matched by property name against direct child elements only.
                        var child = el[prop.Name];
                        if (child == null) continue;

                        // debugLogLevel grows by one at each nesting level of the recursion.
                        prop.SetValue(instance, child.DeserializeTo(prop.PropertyType, debugLogLevel + 1));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(string.Format("Nepodarilo sa deserializovat property '{0}' objektu {1}: {2}",
                        prop.Name, type.FullName, ex), Logger.Verbosity.DEFAULT);                        
                    }
                }
                return instance;
            }
            // Interfaces and other types that are neither value types, strings, arrays nor classes
            // end here as null.
            return null;
        }
    }
}
