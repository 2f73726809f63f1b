/*
 * Builds a list of menu entries, each a description with a URL, from an XML document on the
 * server, falling back to a copy kept on the device. GetMenuAsList sets Mode before parsing, and
 * ParseXMLData reads it to decide whether to save. A successful server parse therefore refreshes
 * the local copy, while a local load does not write it again. The downloaded document is taken
 * from the shared ReadXML._xmldoc.
 */
using Gold_Ticker.Class;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Gold_Ticker.Class
{
    public class MenuDatenschutz
    {
        static public string PathLibrary { get; private set; } = "";
        static internal string DownloadUrl { get; set; } = "https://app-data.metals-dealer.example/infocard.xml";
        static public string FileName { get; private set; } = "Menu.xml";
        /// <summary>
        /// "Server" or "Local", depending on where the last GetMenuAsList call got its data; it
        /// also controls whether ParseXMLData saves.
        /// </summary>
        static public string Mode { get; private set; } = "";

        internal string Beschreibung;
        internal string URL;

        public MenuDatenschutz()
        {
        }

        public MenuDatenschutz(string desc, string url)
        {
            Beschreibung = desc;
            URL = url;
        }

        /// <summary>
        /// When the server cannot be read, the stored copy is used; that path can return null (see
        /// LoadFromLokalDevice).
        /// </summary>
        internal static List<MenuDatenschutz> GetMenuAsList(DeviceBSSystem system)
        {
            List<MenuDatenschutz> tmp = new List<MenuDatenschutz>();

            if (ReadXML.readXMLFromInternet(DownloadUrl) == true)
            {
                Mode = "Server";
                return ParseXMLData(ReadXML._xmldoc, system);
            }
            else
            {
                Mode = "Local";
                return LoadFromLokalDevice(system);
            }
        }

        /// <summary>
        /// Each child of the root gives one entry: its first child is the description and its
        /// second the URL. A child with fewer than two children throws and is skipped.
        /// </summary>
        public static List<MenuDatenschutz> ParseXMLData(XmlDocument xmldoc, DeviceBSSystem system)
        {
            List<MenuDatenschutz> list = new List<MenuDatenschutz>();
            for (int i = 0; i < xmldoc.DocumentElement.ChildNodes.Count; i++)
            {
                try
                {
                    MenuDatenschutz tmp = new MenuDatenschutz();
                    tmp.Beschreibung = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    tmp.URL = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    list.Add(tmp);
                }
                catch (Exception)
                {
                }
            }

            // Saves ReadXML._xmldoc, not the parameter. In Server mode they are the same document
            // from GetMenuAsList, and a parse that yields no entries does not overwrite the stored
            // copy.
            if (xmldoc != null && list.Count > 0 && Mode == "Server")
                SaveToLokalDevice(ReadXML._xmldoc, system);

            return list;
        }

        /// <summary>
        /// Saves the menu XML locally
        /// For iOS: \Library\ 
        /// For Android: Shared Preferences der App
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="system">Define iOS or Android as System</param>
        public static void SaveToLokalDevice(XmlDocument xmldoc, DeviceBSSystem system)
        {
            if (system == DeviceBSSystem.IOS)
            {
                string pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);                    // Documents folder
                PathLibrary = Path.Combine(pathFolder, "..", "Library");
                // Unlike Settings, the Library folder is not created here before saving.
                xmldoc.Save(Path.Combine(PathLibrary, FileName));
            }
            if (system == DeviceBSSystem.ANDROID)
            {
                Android.Content.ISharedPreferencesEditor editor = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
                string xmlString = xmldoc.OuterXml;
                // Stored under "MenuXML", the key LoadFromLokalDevice reads.
                editor.PutString("MenuXML", xmlString);
                editor.Commit();
            }
        }

        /// <summary>
        /// Loads the menu entries from the locally saved XML
        /// For iOS: \Library\ 
        /// For Android: Shared Preferences der App
        /// </summary>
        /// <param name="system">Define iOS or Android as System</param>
        public static List<MenuDatenschutz> LoadFromLokalDevice(DeviceBSSystem system)
        {
            List<MenuDatenschutz> list = new List<MenuDatenschutz>();
            XmlDocument xmldoc = new XmlDocument();

            if (system == DeviceBSSystem.IOS)
            {
                string pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);                    // Documents Folder
                PathLibrary = Path.Combine(pathFolder, "..", "Library");                                                // Library folder  
                if (File.Exists(Path.Combine(PathLibrary, FileName)))
                {
                    try
                    {
                        xmldoc.Load(Path.Combine(PathLibrary, FileName));
                        return ParseXMLData(xmldoc, system);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            if (system == DeviceBSSystem.ANDROID)
            {
                try
                {
                    string xmlString = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetString("MenuXML", "");
                    xmldoc.LoadXml(xmlString);

                    // load the data
                    return ParseXMLData(xmldoc, system);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return list;
            }

        }
    }
}
