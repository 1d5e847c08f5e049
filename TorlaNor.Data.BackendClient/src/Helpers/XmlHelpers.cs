/*
 * Extension methods that convert distributor info to and from an XML string with XmlSerializer,
 * always as the concrete DistributorInfoData type. Both log at trace level when a logger is given,
 * catch every exception, log it and return an empty string or null instead.
 */
using Microsoft.Extensions.Logging;
using TorlaNor.Abstractions.Data;
using TorlaNor.Common.IO;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace TorlaNor.Data.BackendClient.Helpers
{
    public static class XmlHelpers
    {
        public static string ToXmlString(this IDistributorInfoData? distributorInfo, ILogger? logger)
        {
            string result = string.Empty;
            try
            {
                if (logger != null)
                {
                    logger.LogTrace("Executing ToXmlString with value " + (distributorInfo?.ResellerId?.ToString() ?? "N/A"));

                }
                    

                using (var stringWriter = new Utf8StringWriter())
                {
                    // The serializer is built for DistributorInfoData, so an IDistributorInfoData
                    // of any other runtime type makes Serialize throw and the method returns the
                    // empty string.
                    var serializer = new XmlSerializer(typeof(DistributorInfoData));
                    serializer.Serialize(stringWriter, distributorInfo);
                    return stringWriter.ToString();
                }
            }
            catch(Exception ex)
            {
                if(logger != null)
                    logger.LogError(ex, "Error in ToXmlString");
            }

            return result;

        }

        public static IDistributorInfoData? XmlToDistributorInfo(this string distributorInfoXml, ILogger? logger)
        {
            try
            {
                if (logger != null)
                    logger.LogTrace("Executing XmlToDistributorInfo with value "  + distributorInfoXml);


                // The input is read as UTF-8 bytes, and malformed XML or content that does not
                // match DistributorInfoData yields null.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(distributorInfoXml)))
                {
                    var serializer = new XmlSerializer(typeof(DistributorInfoData));
                    return (DistributorInfoData)serializer.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                if (logger != null)
                    logger.LogError(ex, "Error in XmlToDistributorInfo");

                return null;
            }
        }
    }
}
