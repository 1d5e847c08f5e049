/*
 * Reads a softwareData reply whose first child element carries the config file's name, version and
 * forceReset flag as attributes and its content as text. The backend service decodes that Base64
 * content afterwards.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TorlaNor.Abstractions.Data;

namespace TorlaNor.Data.BackendClient
{
    [XmlRoot(Namespace = "http://app.vendor.example/speedapp", IsNullable = false, ElementName = "softwareData")]
    public class CarSoftwareData : ICarSoftwareData, IXmlSerializable
    {
        public ISoftwareInfo? Software { get; set; }

        #region IXmlSerializable members
        public XmlSchema? GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            reader.MoveToContent();
            reader.Read();
            Software = new SoftwareInfo
            {
                ConfigFileName = reader.GetAttribute("name"),
                ConfigFileVersion = reader.GetAttribute("version"),
                ForceReset = reader.GetAttribute("forceReset") == "1"
            };
            // Moves onto the element's text node, whose Value is the content still in Base64.
            reader.Read();
            Software.ConfigFileContent = reader.Value;
        }

        public void WriteXml(XmlWriter writer)
        {
        } 
        #endregion
    }    
}
