/*
 * Downloads XML documents into static fields that other classes read right after the call. Each
 * field holds only the latest result, so two downloads into the same field overwrite each other.
 * readXMLFromInternet is the entry point used by the product, branch and service loaders and
 * reports success as a bool; the branch and distance helpers fill their own fields instead. Every
 * document has XmlResolver set to null before loading, so references in the XML to external
 * resources are not fetched.
 */
using System.Xml;
using System.Net;
using System;
using System.IO;

namespace Gold_Ticker
{
    public class ReadXML
    {

        /// <summary>
        /// Shared result of the most recent readXMLFromInternet call or constructor; callers read
        /// it directly.
        /// </summary>
        internal static XmlDocument _xmldoc;
        internal static XmlDocument distanzXML;
        internal static XmlDocument niederlassungXML;

        internal static string goldBarrenUrl = "https://app-data.bullion-prices.example/produkte_de_de.xml";
        internal static string serviceUrl = "https://app-data.bullion-prices.example/service.xml";
        internal static string niederlassungUrl = "https://app-data.bullion-prices.example/Niederlassung.xml";
        internal static string datenschutzmenuUrl = "https://app-data.bullion-prices.example/menu.xml";
        public static string PathLibrary { get; private set; } = "";
        public ReadXML()
        {
        }
        /// <summary>
        /// Every constructor writes the static _xmldoc rather than an instance field, so creating
        /// an instance replaces what other classes last downloaded.
        /// </summary>
        public ReadXML(Stream s)
        {
            _xmldoc = new XmlDocument();
            _xmldoc.XmlResolver = null;
            _xmldoc.Load(s);
        }
        /// <summary>
        /// Saves the download as path + "/" + filename and then loads it from that file, so the
        /// file stays on disk afterwards.
        /// </summary>
        public ReadXML(Uri u, String path, String filename)
        {
            WebClient client = new WebClient();
            using (client)
            {
                client.DownloadFile(u, path + @"/" + filename);
                _xmldoc = new XmlDocument();
                _xmldoc.XmlResolver = null;
                _xmldoc.Load(path + @"/" + filename);
            }
        }
        /// <summary>
        /// Download and parse errors propagate to the caller, and the bare rethrow keeps the
        /// original stack trace.
        /// </summary>
        public ReadXML(Uri u)
        {
            WebClient client = new WebClient();
            try
            {
                _xmldoc = new XmlDocument();
                _xmldoc.XmlResolver = null;
                MemoryStream stream = new MemoryStream(client.DownloadData(u));
                using (stream)
                {
                    _xmldoc.Load(stream);

                }
            }
            catch (Exception ex)
            {
                throw;
            }

        }
        public ReadXML(String uri)
        {
            WebClient client = new WebClient();
            try
            {
                _xmldoc = new XmlDocument();
                _xmldoc.XmlResolver = null;
                MemoryStream stream = new MemoryStream(client.DownloadData(uri));
                _xmldoc.Load(stream);
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Returns true only when both download and parse succeed. A fresh document is created
        /// before the request, so after a failure _xmldoc is an empty document rather than the
        /// earlier content.
        /// </summary>
        internal static Boolean readXMLFromInternet(String uri)
        {
            WebClient client = new WebClient();
            try
            {
                if (_xmldoc == null)
                {
                    _xmldoc = new XmlDocument();
                } else
                {
                    _xmldoc = null;
                    _xmldoc = new XmlDocument();
                }
                _xmldoc.XmlResolver = null;
                
                using (client)
                {                    
                    // The ts query value changes from one second to the next, so each request URL
                    // differs from earlier ones and a cached answer for an earlier URL is not
                    // reused. MMMM writes the full month name in the current culture.
                    MemoryStream stream = new MemoryStream(client.DownloadData(uri + "?ts=" + DateTime.Now.ToString("yyyyMMMMddHHmmss")));

                    using (stream)
                    {
                        _xmldoc.Load(stream);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                
            }
            return false;

        }
        /// <summary>
        /// Same download pattern into niederlassungXML, but nothing is returned; on failure the
        /// field holds a new empty document.
        /// </summary>
        internal static void readNiederlassungFromInternet(String uri)
        {
            WebClient client = new WebClient();
            try
            {
                if (niederlassungXML == null)
                {
                    niederlassungXML = new XmlDocument();
                }
                else
                {
                    niederlassungXML = null;
                    niederlassungXML = new XmlDocument();
                }
                niederlassungXML.XmlResolver = null;

                using (client)
                {
                    MemoryStream stream = new MemoryStream(client.DownloadData(uri + "?ts=" + DateTime.Now.ToString("yyyyMMMMddHHmmss")));

                    using (stream)
                    {
                        niederlassungXML.Load(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// The document is reused rather than recreated. No "ts" value is appended, so the URL is
        /// requested as given. A failed request leaves distanzXML null, not the previous answer.
        /// </summary>
        internal static void readDistanzFromInternet(String uri)
        {
            WebClient client = new WebClient();
            try
            {
                if (distanzXML == null)
                {
                    distanzXML = new XmlDocument();
                }
                distanzXML.XmlResolver = null;


                using (client)
                {
                    MemoryStream stream = new MemoryStream(client.DownloadData(uri));

                    using (stream)
                    {
                        distanzXML.Load(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                distanzXML = null;
            }
        }
        /// <summary>
        /// Writes the name, local name and inner text of every grandchild of the document node to
        /// the console. Nodes without children, such as an XML declaration, add nothing, and a null
        /// _xmldoc prints nothing.
        /// </summary>
        internal void readTables()
        {

            if (_xmldoc != null)
            {
                for (Int32 i = 0; i < _xmldoc.ChildNodes.Count; i++)
                {
                    for (Int32 n = 0; n < _xmldoc.ChildNodes[i].ChildNodes.Count; n++)
                    {
                        Console.WriteLine("Name " + _xmldoc.ChildNodes[i].ChildNodes[n].Name);
                        Console.WriteLine("LocalName " + _xmldoc.ChildNodes[i].ChildNodes[n].LocalName);
                        Console.WriteLine("InnterText " + _xmldoc.ChildNodes[i].ChildNodes[n].InnerText);
                    }
                }
            }

        }
    }
}
