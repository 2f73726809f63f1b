/*
 * Maps a small XML document, with one string element per public field, to and from an object using
 * XmlSerializer. Instances can be written to a file, read back from a file, or downloaded from a
 * URI as XML text. Both reading methods return null on any failure instead of throwing, so callers
 * must check the result, while the writer lets exceptions through. Every value stays a string, and
 * nothing here parses dates or numbers.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace Gold_Ticker.Class
{
    [XmlRoot("WebStartXml")]
    public class WebStartXml
    {
        [XmlElement("GueltigAb")]
        public string GueltigAb;
        [XmlElement("GueltigBis")]
        public string GueltigBis;
        [XmlElement("BildUrl")]
        public string BildUrl;
        [XmlElement("HtmlLink")]
        public string HtmlLink;
        [XmlElement("ZielLink")]
        public string ZielLink;
        [XmlElement("TimeStamp")]
        public string TimeStamp;
        [XmlElement("Timer")]
        public string Timer;
        [XmlElement("TabHtmlLink")]
        public string TabHtmlLink;
        [XmlElement("TabBildUrl")]
        public string TabBildUrl;
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when
        /// deserializing.
        /// </summary>
        public WebStartXml()
        {}
        /// <summary>
        /// TimeStamp is not set here and stays null unless it is assigned later or read from XML.
        /// </summary>
        public WebStartXml(string gueltigab, string gueltigbis, string bildurl, string htmllink, string ziellink, string timer, string tabhtmllink, string tabbildurl)
        {
            GueltigAb = gueltigab;
            GueltigBis = gueltigbis;
            BildUrl = bildurl;
            HtmlLink = htmllink;
            ZielLink = ziellink;
            Timer = timer;
            TabHtmlLink = tabhtmllink;
            TabBildUrl = tabbildurl;
        }
        /// <summary>
        /// Exceptions are not caught here; a failed write propagates to the caller and the stream
        /// is closed.
        /// </summary>
        internal static void CreateWebStartXML(WebStartXml webstartxml, string dateipfad)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(WebStartXml));
            using FileStream myWriter = new FileStream(dateipfad, FileMode.Create);
            mySerializer.Serialize(myWriter, webstartxml);
            webstartxml = null;
        }
        internal static WebStartXml GetWebStartfromXML(string dateiname)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(WebStartXml));
            WebStartXml webstartxml = null;
            try
            {
                using FileStream myFileStream = new FileStream(dateiname, FileMode.Open, FileAccess.Read);
                webstartxml = (WebStartXml)mySerializer.Deserialize(myFileStream);
            }
            catch (Exception)
            {
                // Any exception, such as a missing file or malformed XML, produces null.
                webstartxml = null;
            }
            return webstartxml;
        }
        internal static WebStartXml GetWebStartfromXMLstring(string uri)
        {
            var client = new WebClient();
            WebStartXml webstartxml = null;
            XmlSerializer mySerializer = new XmlSerializer(typeof(WebStartXml));
            try
            {
                using (client)
                {
                        // The whole response is downloaded as a string before parsing, and the
                        // empty catch below turns network or XML errors into a null result.
                        TextReader mystreamreader = new StringReader(client.DownloadString(uri));
                        using (mystreamreader)
                        {
                            webstartxml = (WebStartXml)mySerializer.Deserialize(mystreamreader);
                        }
                }
            }
            catch (Exception)
            {
            }
            return webstartxml;
        }
    }
}
