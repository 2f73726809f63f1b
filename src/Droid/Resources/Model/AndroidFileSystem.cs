/*
 * Keeps favorites, products, branches and service data as XML text in the app's default Android
 * shared preferences, with one key per Speichertypen value. Favorites are built into a
 * DataSet/Table XML document by createXMLDoc, stored under "FavoritenXML", and read back by
 * LoadFromLokalDevice, which also publishes them to Favorit.Items. ReadXMLFromDevice and the
 * string overload of SaveToLokalDevice move raw XML for any of the four kinds. ParseXMLData turns
 * a product XML document into Produkt objects by element position, sets Produkt.Items, and derives
 * Produkt.LastUpdateText from the first product. Other methods probe app and external storage
 * paths on the device.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Java.IO;
using Android.OS;
using Android.Preferences;
using System.Globalization;

namespace Gold_Ticker.Droid.Resources.Model
{
    class AndroidFileSystem
    {
        public static List<Gold_Ticker.Class.Favorit> Items = null;

        /// <summary>
        /// Picks the preference key used by ReadXMLFromDevice and SaveToLokalDevice: Favoriten maps
        /// to "FavoritenXML", Produkte to "ProdukteXML", Niederlassung to "NiederlassungXML" and
        /// Service to "ServiceXML".
        /// </summary>
        public enum Speichertypen
        {
            Favoriten,
            Produkte,
            Niederlassung,
            Service
        }

        /// <summary>
        /// Left null, so ToString("N2", NumberFormat) in createXMLDoc uses the current culture. For
        /// example, 1234.5 is stored as "1,234.50" under en-US and as "1.234,50" under de-DE, so
        /// the saved alarm text depends on the device culture at save time.
        /// </summary>
        private static NumberFormatInfo NumberFormat = null;


        public static string PathLibrary { get; private set; } = "";
        public static string FileName { get; private set; } = "Favoriten.xml";

        public AndroidFileSystem()
        {
        }

        public void test(Activity context)
        {
            // Opens a private app file named "lol" for writing and closes it when the method
            // returns, without writing any bytes.
            using var output = context.ApplicationContext.OpenFileOutput("lol", FileCreationMode.Private);

        }

        public void checkFileSystems(Activity ctx)
        {
            var test = ctx.ApplicationContext;

            var f = new Java.IO.File("test.xml");

            using var stream = test.OpenFileOutput("test.xml", FileCreationMode.Private);

            var rootPath = global::Android.OS.Environment.ExternalStorageDirectory;
            var rootPath2 = global::Android.OS.Environment.RootDirectory;

            global::Android.App.Application.Context.GetExternalMediaDirs();

            var path = global::Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath;
            var pathsAll = global::Android.App.Application.Context.GetExternalFilesDirs(null);
            foreach (var p in pathsAll)
            {
                var pa = p.AbsolutePath;
                var free = p.UsableSpace;
                var size = p.TotalSpace;
                var freespace = p.FreeSpace;
            }

            var sub = Directory.EnumerateDirectories(path);



            // Directory.CreateDirectory does nothing if the folder already exists, so repeated
            // calls are harmless.
            Directory.CreateDirectory(Path.Combine(path, "XMLDateien"));
          
            var a = global::Android.OS.Environment.IsExternalStorageRemovable;
            var removable = global::Android.OS.Environment.IsExternalStorageEmulated;

            var state = global::Android.OS.Environment.ExternalStorageState;


            // Both the mounted and the mounted-read-only states allow reading, which is why the
            // test accepts either one.
            if (global::Android.OS.Environment.MediaMounted.Equals(state) || global::Android.OS.Environment.MediaMountedReadOnly.Equals(state))
            {
                // we can read the public external storage... 
            }

            var path1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

            var path2 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            var path3 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        }


        /// <summary>
        /// Lesen von XML-Datensätzen vom Androiddevice
        /// </summary>
        public static XmlDocument ReadXMLFromDevice(Speichertypen sp)
        {
            // Returns the stored XML parsed into a fresh document. Setting XmlResolver to null
            // stops any external references in the stored text from being resolved. LoadXml throws
            // on text that is not well-formed XML, and this method does not catch that exception,
            // so callers must handle it.
            ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            switch (sp)
            {
                case Speichertypen.Favoriten:
                    string xFavorit = pref.GetString("FavoritenXML", "");
                    xmlDoc.LoadXml(xFavorit);
                    break;
                case Speichertypen.Produkte:
                    string xProdukt = pref.GetString("ProdukteXML", "");
                    xmlDoc.LoadXml(xProdukt);
                    break;
                case Speichertypen.Niederlassung:
                    string xList = pref.GetString("NiederlassungXML", "");
                    xmlDoc.LoadXml(xList);
                    break;
                case Speichertypen.Service:
                    string xServices = pref.GetString("ServiceXML", "");
                    xmlDoc.LoadXml(xServices);
                    break;
                // Falls through for any value outside the four cases, and the method then returns
                // an XmlDocument with no root element.
                default:
                    break;
            }

            return xmlDoc; 
        }


        public static void SaveToLokalDevice(Speichertypen sp, string xmlAlsString)
        {
            // Stores the text exactly as given, without checking that it is XML. Commit writes
            // synchronously before the method returns. Because this uses the same "FavoritenXML"
            // key as the list overload, whichever save runs last wins.
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).Edit();

            switch (sp)
            {
                case Speichertypen.Favoriten:
                    editor.PutString("FavoritenXML", xmlAlsString);
                    editor.Commit();
                    break;
                case Speichertypen.Produkte:
                    editor.PutString("ProdukteXML", xmlAlsString);
                    editor.Commit();
                    break; 
                case Speichertypen.Niederlassung:
                    editor.PutString("NiederlassungXML", xmlAlsString);
                    editor.Commit();
                    break;
                case Speichertypen.Service:
                    editor.PutString("ServiceXML", xmlAlsString);
                    editor.Commit();
                    break;
                default:
                    break;
            }



        }



        /// <summary>
        /// Speichern der Favoriten auf dem Handy
        /// </summary>
        public static void SaveToLokalDevice(List<Gold_Ticker.Class.Favorit> favoriten)
        {
            // Any failure here, including in createXMLDoc, is swallowed, so the previously stored
            // favorites stay in place and the caller is not told.
            try
            {
                ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).Edit();
                XmlDocument xmlDoc = createXMLDoc(favoriten);

                string xml = xmlDoc.OuterXml;
                editor.PutString("FavoritenXML", xml);
                editor.Commit();

            }
            catch (Exception)
            {


            }





        }

        /// <summary>
        /// Laden der Favoriten auf dem Handy
        /// </summary>
        public static List<Gold_Ticker.Class.Favorit> LoadFromLokalDevice()
        {
            // Builds one Favorit from each child of the root, reading Gattung, Stueckelung,
            // Alarmwert, AlarmVglOperator and AlarmStatus by name. LastChange is ignored. If the
            // stored text does not parse, the list stays empty. If a child lacks one of these
            // elements, SelectSingleNode yields null, and the exception ends the whole loop.
            // Favorites read before that child are kept and later ones are dropped.
            List<Gold_Ticker.Class.Favorit> outFavoritList = new List<Class.Favorit>();
            ISharedPreferences pref = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            try
            {
                string xml = pref.GetString("FavoritenXML", "");
                xmlDoc.LoadXml(xml);

                for (int i = 0; i < xmlDoc.DocumentElement.ChildNodes.Count; i++)
                {


                    Gold_Ticker.Class.Favorit fav = new Gold_Ticker.Class.Favorit
                                    (
                                          xmlDoc.DocumentElement.ChildNodes[i].SelectSingleNode("Gattung").InnerText,
                                          xmlDoc.DocumentElement.ChildNodes[i].SelectSingleNode("Stueckelung").InnerText,
                                          xmlDoc.DocumentElement.ChildNodes[i].SelectSingleNode("Alarmwert").InnerText,
                                          xmlDoc.DocumentElement.ChildNodes[i].SelectSingleNode("AlarmVglOperator").InnerText,
                                          xmlDoc.DocumentElement.ChildNodes[i].SelectSingleNode("AlarmStatus").InnerText
                                    );

                    outFavoritList.Add(fav);
                }


            }
            catch (Exception)
            {


            }
            // Runs after the try, even when parsing failed, so Favorit.Items is always replaced by
            // this load's result and never left holding an older list.
            Gold_Ticker.Class.Favorit.Items = outFavoritList;
            return outFavoritList;
        }

        private static void GetPermissions()
        {
           
        }



        /// <summary>
        /// Erstellen des XML für das Handy
        /// </summary>
        private static XmlDocument createXMLDoc(List<Gold_Ticker.Class.Favorit> favoriten)
        {
            // Produces a UTF-8 declaration followed by a DataSet root with one Table element per
            // favorite. The declaration is inserted before the root because the root is appended
            // first.
            XmlDocument xmlDoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);

            XmlElement newRoot = xmlDoc.CreateElement(string.Empty, "DataSet", string.Empty);
            xmlDoc.AppendChild(newRoot);
            xmlDoc.InsertBefore(xmldecl, newRoot);


            for (int i = 0; i < favoriten.Count; i++)
            {
                try
                {

                    XmlElement subRoot = xmlDoc.CreateElement(string.Empty, "Table", string.Empty);
                    newRoot.AppendChild(subRoot);

                    XmlElement m_nodeGatt = xmlDoc.CreateElement(string.Empty, "Gattung", string.Empty);
                    XmlText m_ndatext1 = xmlDoc.CreateTextNode(favoriten[i].Gattung);
                    m_nodeGatt.AppendChild(m_ndatext1);
                    subRoot.AppendChild(m_nodeGatt);

                    XmlElement m_nodeStueck = xmlDoc.CreateElement(string.Empty, "Stueckelung", string.Empty);
                    XmlText m_ndatext2 = xmlDoc.CreateTextNode(favoriten[i].Stueckelung);
                    m_nodeStueck.AppendChild(m_ndatext2);
                    subRoot.AppendChild(m_nodeStueck);

                    XmlElement m_nodeAlarmwert = xmlDoc.CreateElement(string.Empty, "Alarmwert", string.Empty);
                    XmlText m_ndatext3 = xmlDoc.CreateTextNode(favoriten[i].Alarmwert.ToString("N2", NumberFormat));
                    m_nodeAlarmwert.AppendChild(m_ndatext3);
                    subRoot.AppendChild(m_nodeAlarmwert);

                    XmlElement m_nodeVglOp = xmlDoc.CreateElement(string.Empty, "AlarmVglOperator", string.Empty);
                    XmlText m_ndatext4 = xmlDoc.CreateTextNode(favoriten[i].AlarmVglOperator);
                    m_nodeVglOp.AppendChild(m_ndatext4);
                    subRoot.AppendChild(m_nodeVglOp);

                    XmlElement m_nodeAlarmStatus = xmlDoc.CreateElement(string.Empty, "AlarmStatus", string.Empty);
                    XmlText m_ndatext5 = xmlDoc.CreateTextNode(favoriten[i].AlarmStatus);
                    m_nodeAlarmStatus.AppendChild(m_ndatext5);
                    subRoot.AppendChild(m_nodeAlarmStatus);

                    XmlElement m_node = xmlDoc.CreateElement(string.Empty, "LastChange", string.Empty);
                    // Stamps each Table with the local time of the save, for example "05 Mar
                    // 14:30:00" under an English culture. The month abbreviation follows the
                    // current culture, and nothing in this class reads the value back.
                    XmlText m_ndatext6 = xmlDoc.CreateTextNode(DateTime.Now.ToString("dd MMM HH:mm:ss"));
                    m_node.AppendChild(m_ndatext6);
                    subRoot.AppendChild(m_node);
                  

                }
                catch (Exception)
                {


                }
            }

            return xmlDoc;
        }



        /// <summary>
        /// Maps each child of the root to a Produkt by position: its child nodes 0 to 8 go to the
        /// constructor in that order, and element names are never checked. The source XML must keep
        /// that order. A record with fewer than nine children gets null from the XmlNodeList
        /// indexer, fails, and is skipped, while later records are still parsed.
        /// </summary>
        public static List<Produkt> ParseXMLData(XmlDocument xmldoc)
        {

            List<Produkt> items = new List<Produkt>();

            for (int i = 0; i < xmldoc.DocumentElement.ChildNodes.Count; i++)
            {
                try
                {

                    Produkt m_Produkt = new Produkt
                                            (
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText,
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText,         
                                                                                                             xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText
                                                                                                             

                                            );

                    items.Add(m_Produkt);

                    // Assigns the same list instance on every successful record. If no record
                    // parses, Produkt.Items keeps whatever it held before this call.
                    Produkt.Items = items;

                }
                catch (Exception)
                {

                }

            }

            // Only the first product's SEASTIME decides the notice; the text must look like
            // "05.03.2024 14:30 Uhr" once " Uhr" is removed. With no products, or with another
            // format, the notice keeps its old text and the list is still returned.
            try
            {
                var lastUpdate = DateTime.ParseExact(items[0].SEASTIME.Replace(" Uhr",""), "dd.MM.yyyy HH:mm", null);
                // Date words follow the current culture. Under a German culture, the existing
                // comment's example becomes "5. März 2024 um 14:30 Uhr".
                Produkt.LastUpdateText = $"Die Tordevia Preisliste wurde das letzte mal am\n{lastUpdate.ToString("d. MMMM yyyy")} um {lastUpdate.ToString("HH:mm")} Uhr aktualisiert.";
            }
            catch (Exception)
            {
            }

            return items;
        }








        /// <summary>
        /// Does not read preferences. It replaces Produkt.Items with a new empty list and returns
        /// that same instance, so anything a caller adds to the result also shows up in
        /// Produkt.Items.
        /// </summary>
        public static List<Produkt> LoadProduktFromLokalDevice()
        {


            return Produkt.Items = new List<Produkt>();

        }



    }
}
