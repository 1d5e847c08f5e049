/*
 * Holds the car description and distributor details decoded from a backend carData reply, filled
 * by hand through IXmlSerializable rather than through attribute mapping. XmlSerializer calls
 * ReadXml, which loads the element into an XmlDocument and copies named child elements into
 * properties through the GetXmlNodeStringValue and GetXmlNodeValue extension methods. The
 * distributor info, its opening times and the nested weekday entries are built into
 * DistributorInfoData, OpeningTimesData, WeekdaysData and OpeningHoursData objects. WriteXml
 * writes nothing, so the type is only ever read from XML.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TorlaNor.Abstractions.Data;
using TorlaNor.Common.Helpers;

namespace TorlaNor.Data.BackendClient
{
    [XmlRoot(Namespace = "http://app.vendor.example/speedapp", ElementName = "carData")]
    public class CarData : ICarData, IXmlSerializable
    {
        public string? CarId { get; set; }
        public string? Manufacturer { get; set; }
        public string? Model { get; set; }
        public string? Engine { get; set; }
        public string? EngineDisplacement { get; set; }
        public string? MaxPower { get; set; }
        public string? MaxTorque { get; set; }
        public string? Cabel { get; set; }
        public string? KwTuning { get; set; }
        public string? TorqueTuning { get; set; }
        public string? PsSerie { get; set; }
        public string? PsTuning { get; set; }
        public bool? IsGtin { get; set; }
        public string? Gtin { get; set; }
        public bool? IsObd { get; set; }
        /// <summary>
        /// Defaults to false, and ReadXml never sets it; SoftwareFileName, MotorIdTorlaNor,
        /// GpGroupId, Gtin and ChipId are likewise never read from the reply.
        /// </summary>
        public bool? HasController { get; set; } = false;
        public IDistributorInfoData? DistributorInfo { get; set; }
        public string? SoftwareFileName { get; set; }
        public string? MotorIdTorlaNor { get; set; }
        public string? GpGroupId { get; set; }
        public int ChipId { get; set; }

        #region IXmlSerializable members
        public XmlSchema? GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Loads the element the serializer is positioned on into a fresh XmlDocument, so that
        /// document's root is the reply's root element.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader xmlReader)
        {
            var document = new XmlDocument();
            document.Load(xmlReader);

            // car data
            var carDataNode = document["carData"];
            // The document indexer matches a child by qualified name, so it finds the root only
            // when the root is named carData with no prefix. Otherwise every car property stays
            // null.
            if (carDataNode != null)
            {
                CarId = carDataNode.GetXmlNodeStringValue("fahrzeugId");
                Manufacturer = carDataNode.GetXmlNodeStringValue("hersteller");
                Model = carDataNode.GetXmlNodeStringValue("baureihe");
                Engine = carDataNode.GetXmlNodeStringValue("modell");
                EngineDisplacement = carDataNode.GetXmlNodeStringValue("hubraum");
                // isGtin and isOBD are read as nullable booleans, while the other car fields stay
                // strings.
                IsGtin = carDataNode.GetXmlNodeValue<bool?>("isGtin");
                MaxPower = carDataNode.GetXmlNodeStringValue("maxLeistung");
                MaxTorque = carDataNode.GetXmlNodeStringValue("maxDrehmoment");
                Cabel = carDataNode.GetXmlNodeStringValue("kabel");
                KwTuning = carDataNode.GetXmlNodeStringValue("kWTuning");
                TorqueTuning = carDataNode.GetXmlNodeStringValue("NMTuning");
                PsSerie = carDataNode.GetXmlNodeStringValue("PSSerie");
                PsTuning = carDataNode.GetXmlNodeStringValue("PSTuning");
                IsObd = carDataNode.GetXmlNodeValue<bool?>("isOBD");
            }

            // distributor info data
            var distributorInfoNode = document.DocumentElement!["distributorInfo"];
            // distributorInfo is looked up among the root's children. DistributorInfo is assigned
            // even when that element is missing, so after ReadXml it is never null, only empty.
            var distributorInfoData = new DistributorInfoData();
            if (distributorInfoNode != null)
            {
                distributorInfoData.ResellerId = distributorInfoNode.GetXmlNodeValue<int?>("resellerId");
                distributorInfoData.Company = distributorInfoNode.GetXmlNodeStringValue("company");
                distributorInfoData.Address = distributorInfoNode.GetXmlNodeStringValue("address");
                distributorInfoData.Zip = distributorInfoNode.GetXmlNodeStringValue("zip");
                distributorInfoData.City = distributorInfoNode.GetXmlNodeStringValue("city");
                distributorInfoData.Country = distributorInfoNode.GetXmlNodeStringValue("country");
                distributorInfoData.Website = distributorInfoNode.GetXmlNodeStringValue("website");
                distributorInfoData.Email = distributorInfoNode.GetXmlNodeStringValue("email");
                distributorInfoData.Phone = distributorInfoNode.GetXmlNodeStringValue("phone");
                distributorInfoData.ModuleName = distributorInfoNode.GetXmlNodeStringValue("modulename");

                // opening times
                var openingTimesNode = distributorInfoNode["openingTimes"];
                // Likewise, an empty OpeningTimesData is attached whenever distributorInfo exists,
                // even when there is no openingTimes element.
                var openingTimesData = new OpeningTimesData();
                if(openingTimesNode != null)
                {
                    openingTimesData.Id = openingTimesNode.GetXmlNodeValue<int?>("id");
                    openingTimesData.Zone = openingTimesNode.GetXmlNodeStringValue("zone");

                    // weekdays
                    var weekdaysNodeList = openingTimesNode.SelectNodes("*[local-name()='weekdays']");
                    // local-name() matches weekdays elements whatever their namespace prefix,
                    // unlike the name-based indexers used elsewhere. Each match becomes one
                    // WeekdaysData, kept in document order.
                    if(weekdaysNodeList != null)
                    {
                        var weekDays = new List<IWeekdaysData>();
                        foreach (XmlElement weekDay in weekdaysNodeList)
                        {
                            // Each days child holds one integer. int.Parse throws on any other
                            // text, which fails the whole deserialization and makes
                            // GetCarDataAsync return null.
                            var days = new List<int>();
                            foreach(XmlElement day in weekDay.SelectNodes("*[local-name()='days']"))
                            {
                                days.Add(int.Parse(day.InnerText));
                            }

                            // OpeningHours stays unset when a weekdays entry has no openingHours
                            // child.
                            var weekdaysData = new WeekdaysData { Days = days.ToArray() };
                            // opening hours
                            var openingHoursNode = weekDay["openingHours"];
                            if (openingHoursNode != null)
                            {
                                weekdaysData.OpeningHours = new OpeningHoursData
                                {
                                    Id = openingHoursNode.GetXmlNodeValue<int?>("id"),
                                    Start = openingHoursNode.GetXmlNodeStringValue("start"),
                                    End = openingHoursNode.GetXmlNodeStringValue("end")
                                };
                            }

                            weekDays.Add(weekdaysData);
                        }
                        openingTimesData.Weekdays = weekDays.ToArray();
                    }
                }

                distributorInfoData.OpeningTimes = openingTimesData;
            }

            DistributorInfo = distributorInfoData;
        }

        /// <summary>
        /// Writes nothing, so serializing a CarData yields only an empty root element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
        } 
        #endregion
    }
}
