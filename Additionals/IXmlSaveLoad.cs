using System.Xml;

namespace Additionals
{
    /// <summary>
    /// An object that writes itself into an XML node and reads itself back from one.
    /// </summary>
    public interface IXmlSaveLoad
    {
        void SaveToXml(XmlNode node);
        void LoadFromXml(XmlNode node);
    }
}
