/*
 * Loads the product price list from the server, or from the copy saved on the device when the
 * download fails or yields no product, and keeps the parsed products in the static Items list.
 * Parsing also builds LastUpdateText from the first product's timestamp and, in server mode, saves
 * the downloaded document for offline use. Items and ItemsForTablets are shared state: the lookup
 * by Gattung and Stueckelung reads Items, and the tablet layout writes ItemsForTablets. A parse or
 * load therefore has to run first.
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
    public class Produkt
    {
        public String Gattung { get; private set; } = "";
        public String Stueckelung { get; private set; } = "";
        public String Name { get; private set; } = "";
        public String Kategorie { get; private set; } = "";
        public String Verkauf { get; private set; } = "";
        public String Ankauf { get; private set; } = "";
        public String Steuer { get; private set; } = "";
        public String Waehrung { get; private set; } = "";
        public String SEASTIME { get; private set; } = "";
        /// <summary>
        /// Assigned during parsing and by the empty fallback of LoadFromLokalDevice; it stays null
        /// until then.
        /// </summary>
        public static List<Produkt> Items = null;
        public static List<Produkt[]> ItemsForTablets = null;
        public static string LastUpdateText { get; set; } = "";
        public static string PathLibrary { get; private set; } = "";
        internal static string DownloadUrl { get; set; } = "https://app-data.bullion-prices.example/datamanager/getProductData.aspx";
        public static string FileName { get; private set; } = "Produkte.xml";
        public static String Mode { get; set; } = "";
        public Produkt(string gattung, string stueckelung, string name, string kategorie, string verkauf, string ankauf, string steuer, string waehrung, string seastime)
        {
            Gattung = gattung;
            Stueckelung = stueckelung;
            Name = name;

            //Ein paar Kategorien werden überschrieben
            if (kategorie== "Rhodiumbarren")
            {
                // The replacement still contains "barren", so a category filter for "barren"
                // matches it, while a filter for "Rhodium" no longer does.
                Kategorie = "RH / RU / IRbarren";
            }
            else
            {
                Kategorie = kategorie;
            }
            
            Verkauf = verkauf;
            Ankauf = ankauf;
            Steuer = steuer;
            Waehrung = waehrung;
            SEASTIME = seastime;
        }
        internal static List<Produkt> getDataListFromServer(DeviceBSSystem system)
        {
            if (ReadXML.readXMLFromInternet(DownloadUrl))
            {
                Mode = "Server";
                List<Produkt> list = ParseXMLData(ReadXML._xmldoc, system);
                // Here an empty parse counts as a failure, unlike in the branch and service lists,
                // so the device copy is tried instead.
                if (list.Count > 0)
                {
                    return list;
                }
            }
            // No answer, or no product in it: the copy last saved on the device.
            Mode = "Local";
            return LoadFromLokalDevice(system);
        }
        /// <summary>
        /// Case-insensitive substring match on Kategorie that keeps the original order: "gold"
        /// matches "Goldbarren", and "BARREN" matches "RH / RU / IRbarren". An empty Category
        /// matches every product.
        /// </summary>
        internal static List<Produkt> getListWithCategoryFilter(List<Produkt> productList, String Category)
        {
            List<Produkt> list = new List<Produkt>();
            for (int i = 0; i < productList.Count; i++)
            {
                if (productList[i].Kategorie.ToLower().Contains(Category.ToLower()))
                {
                    list.Add(productList[i]);
                }
            }
            return list;
        }
        /// <summary>
        /// Pairs items from index 0, with no header row. When the caller passes a list, it is
        /// cleared and refilled, so other references to it see the new rows. Five items give (0,1),
        /// (2,3), (4,Dummy); four give two full rows; none gives an empty list.
        /// </summary>
        internal static List<Produkt[]> GetProductsAsList4TabletView(List<Produkt> list, List<Produkt[]> current)
        {
            if (current == null)
            {
                current = new List<Produkt[]>();
            }
            else
            {
                current.Clear();
            }
            for (int i = 0; i < (list.Count - 1); i += 2)
            {
                Produkt[] item = { list[i], list[i + 1] };
                current.Add(item);
            }
            if (list.Count % 2 == 1)
            {
                Produkt[] item = { list[list.Count - 1], new Produkt("Dummy", "", "", "", "", "", "", "", "") };
                current.Add(item);
            }
            ItemsForTablets = current;
            return current;
        }

        /// <summary>
        /// Returns the first product whose Gattung and Stueckelung both match exactly, or null when
        /// none does. Items must be non-null before this is called.
        /// </summary>
        public static Produkt getProduktByGattung(string gattung, string stuecklung)
        {
            Produkt item = null;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Gattung == gattung & Items[i].Stueckelung == stuecklung)
                {
                    item = Items[i];
                    return item;
                }
            }
            return item;
        }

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
                editor.PutString("ProdukteXML", Xmlstring);
                editor.Commit();
            }
        }
        public static List<Produkt> ParseXMLData(XmlDocument xmldoc, DeviceBSSystem system)
        {
            List<Produkt> ProduktList = new List<Produkt>();
            for (int i = 0; i < xmldoc.DocumentElement.ChildNodes.Count; i++)
            {
                try
                {
                    Produkt item = new Produkt(
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText,
                        xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText);
                    ProduktList.Add(item);
                    // From the first successful entry onward, Items points at the list being
                    // built; if no entry parses, Items keeps its previous value.
                    Items = ProduktList;
                }
                catch (Exception ex)
                {
                }
            }

            // Without a parsed entry there is no timestamp and nothing to save.
            if (ProduktList.Count == 0)
            {
                return ProduktList;
            }

            // The timestamp comes from the first parsed entry.
            // The " Uhr" suffix is removed first to fit the "dd.MM.yyyy HH:mm" format. The null
            // provider applies current-culture rules.
            DateTime dt = DateTime.ParseExact(ProduktList[0].SEASTIME.Replace(" Uhr",""), "dd.MM.yyyy HH:mm", null);

            // The month name is written by the current culture. A SEASTIME that does not fit the
            // parse format throws before this line, outside the per-entry try, and leaves the
            // method.
            LastUpdateText = "Die Tordevia Preisliste wurde das letzte mal am" +
                             "\n" + dt.ToString("d. MMMM yyyy") + " um " + dt.ToString("HH:mm") + " Uhr aktualisiert.";

            // Items.Count equals the parsed count here, because Items was set to this list; the
            // document saved is the shared downloaded one.
            if (xmldoc != null && Items.Count > 0 && Mode=="Server")
            {
                SaveToLokalDevice(ReadXML._xmldoc, system);
            }
            return ProduktList;
        }
        /// <summary>
        /// Mirrors the branch loader: it returns null when reading or parsing fails, including a
        /// timestamp that will not parse, and the parsed list otherwise. Items is set to an empty
        /// list only on the fall-through paths (no iOS file, or neither platform); a null result
        /// leaves Items unchanged.
        /// </summary>
        public static List<Produkt> LoadFromLokalDevice(DeviceBSSystem system)
        {

            List<Produkt> list = new List<Produkt>();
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
                    string XML = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("ProdukteXML", "");

                    xmldoc.LoadXml(XML);
                    return ParseXMLData(xmldoc, system);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            Items = list;
            return list;
        }
    }
}
