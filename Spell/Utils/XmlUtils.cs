using System.Xml;

namespace Spell.Utils
{
    public static class XmlUtils
    {
        /// <summary>
        /// The first child element with that name, or null.
        /// </summary>
        public static XmlNode getChildNode(XmlNode node, string name)
        {
            return node[name];
        }

        /// <summary>
        /// Sets the text of the named child element, which is made when it is absent.
        /// </summary>
        public static void setChildElementValue(XmlElement element, string name, string value)
        {
            XmlNode child = getChildNode(element, name);
            if (child == null)
            {
                child = element.AppendChild(element.OwnerDocument.CreateElement(name));
            }
            child.InnerText = value;
        }
    }
}
