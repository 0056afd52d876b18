/*
 * Decodes text the program receives: XML into an object of the caller's type, and a Base64
 * argument holding UTF-7 text, as a host editor passes a file name. ToXmlString writes an object
 * as the XML that FromXmlString reads back.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Common.Infrastructure.Common
{
    public static class EncodingHelper
    {
        /// <summary>
        /// Sets result to the object the XML describes and returns true; on malformed XML, result
        /// is left as it was and false is returned.
        /// </summary>
        public static bool FromXmlString<T>(ref T result, string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    result = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }

                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static string ToXmlString<T>(this T value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static string Base64ToUtf7(string base64)
        {
#pragma warning disable SYSLIB0001
            return Encoding.UTF7.GetString(Convert.FromBase64String(base64));
#pragma warning restore SYSLIB0001
        }
    }
}
