using System.Xml;

namespace Spell.Properties
{
    /// <summary>
    /// An interface text. The value is looked up when it is read, so a constant made before the
    /// language is loaded still comes out in that language.
    /// </summary>
    public class StringConstant
    {
        string keyPath;
        string defaultText;

        public StringConstant(string keyPath, string defaultText)
        {
            this.keyPath = keyPath;
            this.defaultText = defaultText;
        }

        public string value
        {
            get { return GlobalConstants.getText(keyPath, defaultText); }
        }
    }

    /// <summary>
    /// Holds the loaded language file, whose texts stand at XPaths such as
    /// /root/console/form/ApplyButtonText.
    /// </summary>
    public static class GlobalConstants
    {
        static XmlDocument languageDoc;

        public static void loadLanguage(string languageFileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(languageFileName);
            languageDoc = doc;
        }

        public static StringConstant newStringConstant(string keyPath, string defaultText)
        {
            return new StringConstant(keyPath, defaultText);
        }

        /// <summary>
        /// The text at keyPath in the loaded language, else defaultText.
        /// </summary>
        public static string getText(string keyPath, string defaultText)
        {
            XmlNode node = (languageDoc == null) ? null : languageDoc.SelectSingleNode(keyPath);
            return (node == null) ? defaultText : node.InnerText;
        }
    }
}
