using System.Xml;
using Spell.Utils;

namespace Spell.Properties
{
    /// <summary>
    /// Named string values kept as the child elements of one XML file's root.
    /// </summary>
    public class SimpleProperties
    {
        string fileName;
        XmlDocument doc;

        public SimpleProperties(string fileName)
        {
            this.fileName = fileName;
            doc = new XmlDocument();
            doc.Load(fileName);
        }

        /// <summary>
        /// Null when the file holds no such value.
        /// </summary>
        public string getString(string name)
        {
            XmlNode node = XmlUtils.getChildNode(doc.DocumentElement, name);
            return (node == null) ? null : node.InnerText;
        }

        public void setString(string name, string value)
        {
            XmlUtils.setChildElementValue(doc.DocumentElement, name, value);
        }

        public void save()
        {
            doc.Save(fileName);
        }
    }
}
