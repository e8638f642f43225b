/*
 * Reads typed values from XmlElements: finds descendants by tag name, parses inner text or
 * attributes with a fallback default, and rebuilds objects by reflection in DeserializeTo, which
 * recurses through properties and array items using the same lookups. Parsing uses the framework
 * TryParse methods, so a missing or unreadable value gives the default instead of throwing.
 */
using System;
using System.Reflection;
using System.Xml;

namespace QuameLor.Core.ClassExtensions
{
    public static class XmlElementExtension
    {
        public static XmlElement GetFirstChildWithName(this XmlElement el, string childName)
        {
            // GetElementsByTagName matches descendants at any depth, not only direct children, so
            // a same-named element nested further down is returned if it comes first in document
            // order.
            var elements = el.GetElementsByTagName(childName);
            if (elements == null || elements.Count==0)
                return null;
            return elements[0] as XmlElement;
        }
		
        /// <summary>Returns the value of the first child-node found by name in the element.</summary>
        /// <param name="el">Parent element</param>
        /// <param name="name">Name of  the child node we want to find inner value.</param>
        public static string GetTextOfFirstNodeWithName(this XmlElement el, string name)
        {
            // Returns null when no descendant has that name, as opposed to an empty string for a
            // matching element without text.
            var elements = el.GetElementsByTagName(name);
            if (elements != null)
                if (elements.Count > 0)
                    return ((XmlElement) elements.Item(0)).InnerText;
            return null;
        }
        
        public static DateTime? GetDateTimeValue(this XmlElement el)
		{
            // DateTime.TryParse uses the current culture, so the same text may parse differently
            // under different regional settings.
            if (DateTime.TryParse(el.InnerText, out DateTime dt))
                return dt;
            else
                return null;
		}
		
        public static int GetIntValue(this XmlElement el, int defaultValue = 0)
        {
            if (int.TryParse(el.InnerText, out int v))
                return v;
            else
                return defaultValue;
        }

        public static bool GetBoolValue(this XmlElement el, bool defaultValue = false)
        {
            // bool.TryParse accepts only "true" or "false" in any letter case, with optional
            // surrounding whitespace; "1" or "yes" return the default.
            if (bool.TryParse(el.InnerText, out bool v))
                return v;
            else
                return defaultValue;
        }

        public static int GetIntAttribute(this XmlElement el, string attrName, int defaultValue=0)
        {
            if (int.TryParse(el.GetAttribute(attrName), out int v))
                return v;
            else
                return defaultValue;
        }
        
        public static bool GetBoolAttribute(this XmlElement el, string attrName, bool defaultValue=false)
        {
            if (bool.TryParse(el.GetAttribute(attrName), out bool v))
                return v;
            else
                return defaultValue;
        }
        
        public static DateTime GetDateTimeAttribute(this XmlElement el, string attrName, DateTime defaultValue=default)
        {
            if (DateTime.TryParse(el.GetAttribute(attrName), out DateTime v))
                return v;
            else
                return defaultValue;
        }
        
        public static object DeserializeTo(this XmlElement el, Type type, int debugLogLevel = 0)
        {
            if(el==null)
                return null;
            // The checks run in this order: Nullable<T> and other value types go through
            // Util.ValueTypeFromString, strings take InnerText, arrays and classes are built
            // below, and any other type, such as an interface, yields null.
            Type nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null)
            {
                return Util.ValueTypeFromString(nullable, el.InnerText);
            }
            if (type.IsValueType)
            {
                return Util.ValueTypeFromString(type, el.InnerText);
            }
            if (type==typeof(string))
            {
                return el.InnerText;
            }
            if (type.IsArray)
            {
                var elType = type.GetElementType();
                // A byte[] is read from a single Base64 text rather than from child elements.
                if (elType == typeof(byte))
                    return Convert.FromBase64String(el.InnerText);
                var children = el.ChildNodes;
                if (children != null)
                {
                    // The array has one slot per child node, including text or comment nodes;
                    // those are not XmlElements, give null and leave the slot at the element
                    // type's default. Example: three child elements read as string[] give a
                    // three-item array of their texts.
                    var arr = Array.CreateInstance(elType, children.Count);
                    for (int i = 0; i < children.Count; i++)
                    {
                        var res = DeserializeTo(children?.Item(i) as XmlElement, elType, debugLogLevel + 1);
                        if (res != null)
                            arr.SetValue(res, i);
                    }

                    return arr;
                }
            }
            else if(type.IsClass)
            {
                // Needs a public parameterless constructor; if CreateInstance throws, the
                // exception leaves this method because it is outside the per-property try.
                var obj = Activator.CreateInstance(type);
                foreach (var prop in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    try
                    {
                        if (prop.CanWrite)
                        {
                            // Each writable public instance property is filled from the first
                            // descendant element named exactly like it; an absent element leaves
                            // the constructor's value, and a failing property is logged and
                            // skipped.
                            XmlElement childElement = el.GetFirstChildWithName(prop.Name);
                            if (childElement == null)
                                continue;
                            var res = DeserializeTo(childElement, prop.PropertyType, debugLogLevel + 1);
                            prop.SetValue(obj, res);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(String.Format("Error setting property {0} of class {1}: {2}", prop.Name, type.FullName, e));
                    }
                }
                return obj;
            }
            return null;
        }
        
    }
}
