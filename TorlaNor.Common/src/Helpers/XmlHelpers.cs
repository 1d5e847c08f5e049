/*
 * Reads the text of an XML element, or of a named child element, and converts it to T. It returns
 * default(T) when the child is missing or the conversion fails.
 */
using System;
using System.Xml;

namespace TorlaNor.Common.Helpers
{
    public static class XmlHelpers
    {
        public static string GetXmlNodeStringValue(this XmlElement element, string name) => 
            GetXmlNodeValue<string>(element, name);
        

        public static T GetXmlNodeValue<T>(this XmlElement element, string name)
        {
            try
            {
                // A missing child makes element[name] null, so reading InnerText throws and the
                // catch returns default(T).
                return ConvertExtension<T>(element[name].InnerText);
            }
            catch
            {
                return default(T);
            }
        }

        public static T GetXmlInnerTextValue<T>(this XmlElement element)
        {
            try
            {
                return ConvertExtension<T>(element.InnerText);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// For bool, only "1" and "0" are accepted. Any other text, "true" included, goes through
        /// ChangeType("null"), which throws, so the callers return default.
        /// </summary>
        private static T ConvertExtension<T>(string valueToConvert)
        {
            var t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (t == typeof(bool))
            {
                if (valueToConvert == "1")
                    return (T)Convert.ChangeType("True", t);
                if (valueToConvert == "0")
                {
                    return (T)Convert.ChangeType("False", t);
                }
                else
                    return (T)Convert.ChangeType("null", t);
            }

            return (T)Convert.ChangeType(valueToConvert, t);
        }

    }
}
