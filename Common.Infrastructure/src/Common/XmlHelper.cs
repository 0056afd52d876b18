/*
 * Builds an XML document in memory and saves it: the constructor adds a UTF-8 declaration, callers
 * create elements and attributes here, attach them, then call Save.
 */
using System;
using System.Xml;

namespace Common.Infrastructure.Common
{
    public class XmlHelper
    {
        private readonly XmlDocument _document;

        public XmlHelper()
        {
            this._document = new XmlDocument();
            var xmldecl = this._document.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The declaration must precede the root element, so it is appended first; XmlDocument
            // accepts only one root element, so appending a second element throws.
            this.AppendDocument(xmldecl);
        }

        public XmlNode CreateXmlNode(String name,  String value = null, XmlAttribute attribute = null)
        {
            var elementName = this._document.CreateElement(name);
            if (!String.IsNullOrEmpty(value))
            {
                elementName.InnerText = value;
            }

            if(attribute != null)
            {
                elementName.Attributes.Append(attribute);
            }

            return elementName;
        }

        public void AppendDocument(XmlNode node)
        {
            this._document.AppendChild(node);
        }

        public XmlAttribute CreateXmlAttribute(string name, string value)
        {
            var key = this._document.CreateAttribute(name);
            key.Value = value;
            return key;
        }

        public void Save(String path)
        {
            _document.Save(path);
        }
    }
}
