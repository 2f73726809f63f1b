/*
 * Builds the list of service entries, each with a name, a subheadline, an info page address and an
 * image reference. The data takes the same path as the branch list: a server download through
 * ReadXML, falling back to a copy saved on the device. A successful server parse saves the shared
 * downloaded document under the ServiceXML preference key on Android or as Service.xml on iOS.
 * Mode must be set before ParseXMLData runs because it decides the save. The tablet layout puts a
 * header pair first and then two services per row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Android.Content;
using Android.Preferences;
using Android.App;
using Gold_Ticker.Class;

namespace Gold_Ticker
{
    public class Service
    {
        internal String Name;        
        internal String SubHeadline;
        internal String InfoSeiteURL;
        internal String Bild;
        public static string PathLibrary { get; private set; } = "";
        internal static string DownloadUrl { get; set; } = "https://app-data.bullion-prices.example/service.xml";
        public static string FileName { get; private set; } = "Service.xml";
        public static String Mode { get; private set; } = "";

        public Service() { }
        /// <summary>
        /// Arguments map directly onto the four fields; header and padding rows use this
        /// constructor with a marker in Name.
        /// </summary>
        public Service(string Name, string SubHeadline, string InfoSeiteURL, string Bild)
        {
            this.Name = Name;
            this.SubHeadline = SubHeadline;
            this.InfoSeiteURL = InfoSeiteURL;
            this.Bild = Bild;            
        }
        /// <summary>
        /// An empty server result is returned as it is; only a failed download leads to the device
        /// copy.
        /// </summary>
        internal static List<Service> GetServicesAsList(DeviceBSSystem system)
        {
            List<Service> ServiceList = new List<Service>();
            if (ReadXML.readXMLFromInternet(DownloadUrl))
            {
                Mode = "Server";
                // The shared ReadXML._xmldoc is parsed right after the download, before any other
                // call can replace it.
                return ParseXMLData(ReadXML._xmldoc, system);
            }
            else
            {
                Mode = "Local";
                return LoadFromLokalDevice(system);
            }            
        }
        /// <summary>
        /// Same layout as the branch list. The header pair comes first and pairing starts at index
        /// 1, so list[0] is not shown. An even count pads the last row with "Dummy"; an empty list
        /// gives the header pair alone.
        /// </summary>
        internal static List<Service[]> GetServicesAsList4TabletView(List<Service> list)
        {
            List<Service[]> result = new List<Service[]>();
            //Spaltenüberschrift
            Service[] item2d = { new Service("LISTHEADER", "", "", ""), new Service("LISTHEADER", "", "", "") };
            result.Add(item2d);
            //Datensätze

            for (int i = 1; i < (list.Count - 1); i += 2)
            {
                Service[] item = { list[i], list[i + 1] };
                result.Add(item);
            }
            // Only even counts need the padding row, because the header takes the place of index
            // 0. Six items give the header, (1,2), (3,4) and (5,Dummy); five give the header,
            // (1,2) and (3,4).
            if (list.Count > 0 && list.Count % 2 == 0)
            {
                Service[] item = { list[list.Count - 1], new Service("Dummy", "", "", "") };
                result.Add(item);
            }

            return result;
        }
        public static List<Service> ParseXMLData(XmlDocument xmldoc, DeviceBSSystem system)
        {
            List<Service> ServiceList = new List<Service>();
            // Fields are taken by position: child 0 is Name, 1 SubHeadline, 2 InfoSeiteURL and 3
            // Bild. Extra children are ignored, and an entry with fewer than four is skipped by
            // the empty catch.
            for (int i = 0; i < xmldoc.DocumentElement.ChildNodes.Count; i++)
            {
                try
                {
                    Service item = new Service();
                    item.Name = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    item.SubHeadline = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    item.InfoSeiteURL = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    item.Bild = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;

                    ServiceList.Add(item);
                }
                catch (Exception ex)
                {

                }
            }
            // Saves only in server mode and only when at least one entry parsed, so a server
            // answer with no usable entry leaves the device copy as it was.
            if (xmldoc != null && ServiceList.Count > 0 && Mode == "Server")
            {
                SaveToLokalDevice(ReadXML._xmldoc, system);
            }
            return ServiceList;
        }
        /// <summary>
        /// On iOS the file goes to the Library folder beside the personal folder; on Android the
        /// OuterXml string is committed under ServiceXML. Other systems store nothing.
        /// </summary>
        public static void SaveToLokalDevice(XmlDocument xmldoc, DeviceBSSystem system)
        {
            if (system == DeviceBSSystem.IOS)
            {
                PathLibrary = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "..", "Library");
                xmldoc.Save(Path.Combine(PathLibrary, FileName));
            }
            if (system == DeviceBSSystem.ANDROID)
            {
                var editor = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
                String Xmlstring = xmldoc.OuterXml;
                editor.PutString("ServiceXML", Xmlstring);
                editor.Commit();
            }
        }
        /// <summary>
        /// Returns null when the stored copy cannot be read or parsed. This includes an Android key
        /// that was never written, whose empty default fails LoadXml. A missing iOS file or another
        /// system gives an empty list.
        /// </summary>
        public static List<Service> LoadFromLokalDevice(DeviceBSSystem system)
        {
            List<Service> list = new List<Service>();
            XmlDocument xmldoc = new XmlDocument();
            if (system == DeviceBSSystem.IOS)
            {
                PathLibrary = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "..", "Library");
                if (File.Exists(Path.Combine(PathLibrary, FileName)))
                {
                    try
                    {
                        xmldoc.Load(Path.Combine(PathLibrary, FileName));
                        return ParseXMLData(xmldoc, system);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            if (system == DeviceBSSystem.ANDROID)
            {
                try
                {
                    string XML = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("ServiceXML", "");

                    xmldoc.LoadXml(XML);
                    return ParseXMLData(xmldoc, system);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            return list;
        }
    }
}
