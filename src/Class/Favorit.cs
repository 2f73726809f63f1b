/*
 * Keeps the user's favourite products, each with an optional price alarm. A favourite is built
 * either from a Produkt or from strings stored on the device. The list is saved as XML in the iOS
 * Library folder or in Android shared preferences, paired into two-column rows for tablets, and
 * synchronised with an alarm server. A favourite is identified by the pair Gattung and
 * Stueckelung. The static Items holds the list last read by LoadFromLokalDevice, and the server
 * callback for deactivated alarms searches that list, so a load must come first. The static
 * NumberFormat (comma decimal, dot grouping) is used to parse and print every price and target.
 */
using Gold_Ticker.Class;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Gold_Ticker.Class
{
    public class Favorit
    {
        /// <summary>
        /// Replaced by each LoadFromLokalDevice call, even with an empty list, and null until then.
        /// GetInactiveAlarmsFromServerCompleted looks favourites up here rather than in a list
        /// passed to it.
        /// </summary>
        static public List<Favorit> Items = null;
        /// <summary>
        /// Set by GetFavoritsAsList4TabletView to the same list object it returns.
        /// </summary>
        static public List<Favorit[]> ItemsForTablets = null;
        /// <summary>
        /// Stays empty until an iOS save or load computes the Library path next to the Documents
        /// folder.
        /// </summary>
        static public string PathLibrary { get; private set; } = "";
        static public string FileName { get; private set; } = "Favoriten.xml";
        /// <summary>
        /// The same endpoint serves both the alarm upload and the query for deactivated alarms; the
        /// form field "mode" tells them apart.
        /// </summary>
        static internal string AlarmUrl { get; set; } = "https://monitor.metals-dealer.example/appbackend/syncAlarm.aspx";

        /// <summary>
        /// Shared by all instances and recreated by every constructor. createXMLDoc only formats
        /// values of existing Favorit objects, so a constructor has always run before it is read
        /// there.
        /// </summary>
        private static NumberFormatInfo NumberFormat = null;

        /// <summary>
        /// A value of 0 means no alarm. PushAlarmsToServer uploads only favourites whose value is
        /// above 0.
        /// </summary>
        public double Alarmwert { get; set; }
        public string Name { get; private set; } = "";
        public string Gattung { get; private set; } = "";
        public string Stueckelung { get; private set; } = "";
        public string Kategorie { get; private set; } = "";
        public string Verkauf { get; private set; } = "";
        public string Ankauf { get; private set; } = "";
        public string Steuer { get; private set; } = "";
        public string Waehrung { get; private set; } = "";
        public string Seastime { get; private set; } = "";
        /// <summary>
        /// "gt" when the target lies above the selling price at the time it was set, otherwise
        /// "lt". It is uploaded both as is and in upper case in front of the target.
        /// </summary>
        public string AlarmVglOperator { get; set; } = "";
        /// <summary>
        /// "open" while an alarm is set, "" when there is none. An empty stored status skips the
        /// button text when the favourite is rebuilt from XML.
        /// </summary>
        public string AlarmStatus { get; set; } = "";
        public string AlarmButtonText { get; private set; } = "";

        /// <summary>
        /// Copies the product's display fields. Alarmwert stays 0, so a favourite created this way
        /// has no alarm.
        /// </summary>
        public Favorit(Produkt prod)
        {
            UpdateFromProdukt(prod);

            NumberFormat = new NumberFormatInfo();
            NumberFormat.NumberDecimalSeparator = ",";
            NumberFormat.NumberGroupSeparator = ".";
        }

        /// <summary>
        /// Rebuilds a favourite from the strings createXMLDoc stored. The Gattung "Dummy" makes a
        /// placeholder that holds only Gattung and Stueckelung, with no product lookup and no
        /// parsing; the tablet view uses it to fill an odd last row.
        /// </summary>
        public Favorit(string gattung, string stueckelung, string alarmwert, string alarmVglOperator, string alarmStatus)
        {
            NumberFormat = new NumberFormatInfo();
            NumberFormat.NumberDecimalSeparator = ",";
            NumberFormat.NumberGroupSeparator = ".";

            Gattung = gattung;
            Stueckelung = stueckelung;
            if (gattung != "Dummy")
            {
                // The stored value was written with N2 in the same comma format, so "1.900,00"
                // reads back as 1900. An empty or malformed value throws, and LoadFromLokalDevice
                // then skips this entry.
                Alarmwert = Convert.ToDouble(alarmwert, NumberFormat); ;
                AlarmStatus = alarmStatus;
                UpdateFromProdukt(Produkt.getProduktByGattung(gattung, stueckelung));
                // An empty stored status means no alarm, so the button text stays empty.
                if (alarmStatus != "")
                    SetButtonText();
                // SetButtonText chooses the direction from today's price; the stored one stays.
                AlarmVglOperator = alarmVglOperator;
            }
        }

        /// <summary>
        /// Overwrites Gattung and Stueckelung with the product's own values as well as prices and
        /// texts. reloadData calls it to refresh prices without touching the alarm fields.
        /// </summary>
        public void UpdateFromProdukt(Produkt prod)
        {
            Name = prod.Name;
            Gattung = prod.Gattung;
            Stueckelung = prod.Stueckelung;
            Kategorie = prod.Kategorie;
            Verkauf = prod.Verkauf;
            Ankauf = prod.Ankauf;
            Steuer = prod.Steuer;
            Waehrung = prod.Waehrung;
            Seastime = prod.SEASTIME;
        }

        /// <summary>
        /// Clears the status first. On success the direction, text and status come from
        /// SetButtonText; on failure Alarmwert is reset to 0, so nothing is left to upload.
        /// </summary>
        public bool SetPriceAlert(string alarmwert)
        {
            AlarmStatus = "";
            try
            {
                // Dots become commas before parsing with the comma-decimal format, so "1950.5"
                // becomes "1950,5", which is 1950.5.
                Alarmwert = Convert.ToDouble(alarmwert.Replace(".", ","), NumberFormat);
                // Targets above 99999 are refused; AlarmStatus was already cleared above, so a
                // refused or unparsable input leaves no open alarm and no target to upload.
                if (Alarmwert > 99999.00)
                {
                    Alarmwert = 0;
                    this.AlarmButtonText = "";
                    return false;
                }
                return SetButtonText();
            }
            catch (Exception)
            {
                Alarmwert = 0;
                this.AlarmButtonText = "";
                return false;
            }
        }

        /// <summary>
        /// Chooses the alarm direction by comparing the current selling price with the target. For
        /// example, Verkauf "1.850,00" is 1850; a target of 1900 gives "gt" and the text "Mein
        /// Preisziel: 1.900,00" followed by the currency. A target equal to or below the price
        /// gives "lt". If Verkauf cannot be parsed, the text is cleared, false is returned, and
        /// AlarmStatus and AlarmVglOperator keep their previous values.
        /// </summary>
        public bool SetButtonText()
        {
            try
            {
                if (Convert.ToDouble(Verkauf, NumberFormat) < Alarmwert)
                {
                    AlarmVglOperator = "gt";
                    // N2 with NumberFormat prints two decimals with a dot for thousands, for
                    // example 1900 becomes "1.900,00".
                    this.AlarmButtonText = "Mein Preisziel: " + Alarmwert.ToString("N2", NumberFormat) + " " + Waehrung;
                    this.AlarmStatus = "open";
                }
                else
                {
                    AlarmVglOperator = "lt";
                    this.AlarmButtonText = "Mein Preisziel: " + Alarmwert.ToString("N2", NumberFormat) + " " + Waehrung;
                    this.AlarmStatus = "open";
                }
                return true;
            }
            catch (Exception)
            {
                this.AlarmButtonText = "";
                return false;
            }
        }

        /// <summary>
        /// Like SetPriceAlert, this parses with NumberFormat, so the comma inserted below is read as
        /// the decimal separator whatever the device's culture. Input without a dot or comma gets
        /// ",00" appended, so "2000" becomes "2000,00".
        /// </summary>
        public bool SetPriceAlert2(string alarmwert)
        {
            AlarmStatus = "";
            try
            {
                // Input with a separator has every dot turned into a comma and is parsed as a
                // decimal number, so "1950.5" is 1950.5.
                if (alarmwert.Contains(".") || alarmwert.Contains(","))
                {
                    alarmwert = alarmwert.Replace(".", ",");
                    Alarmwert = Convert.ToDouble(alarmwert, NumberFormat);

                    if (Alarmwert > 99999.00)
                    {
                        Alarmwert = 0;
                        this.AlarmButtonText = "";
                        return false;
                    }
                }
                else
                {
                    // Input without a separator is treated as whole units, so "2000" becomes
                    // "2000,00", which is 2000.
                    alarmwert = alarmwert + ",00";
                    Alarmwert = Convert.ToDouble(alarmwert, NumberFormat);
                    if (Alarmwert > 99999.00)
                    {
                        Alarmwert = 0;
                        this.AlarmButtonText = "";
                        return false;
                    }
                }

                return SetButtonText2();
            }
            catch (Exception)
            {
                Alarmwert = 0;
                this.AlarmButtonText = "";
                return false;
            }
        }

        /// <summary>
        /// Follows the same comparison and rules as SetButtonText: a target above the current
        /// selling price gives "gt", otherwise "lt", and an unparsable price clears the text and
        /// returns false.
        /// </summary>
        public bool SetButtonText2()
        {
            try
            {
                if (Convert.ToDouble(Verkauf, NumberFormat) < Alarmwert)
                {
                    AlarmVglOperator = "gt";
                    this.AlarmButtonText = "Mein Preisziel: " + Alarmwert.ToString("N2", NumberFormat) + " " + Waehrung;
                    this.AlarmStatus = "open";
                }
                else
                {
                    AlarmVglOperator = "lt";
                    this.AlarmButtonText = "Mein Preisziel: " + Alarmwert.ToString("N2", NumberFormat) + " " + Waehrung;
                    this.AlarmStatus = "open";
                }
                return true;
            }
            catch (Exception)
            {
                this.AlarmButtonText = "";
                return false;
            }
        }

        /// <summary>
        /// Alarmwert 0 is what PushAlarmsToServer uses to leave a favourite out of the upload, so
        /// after this the server no longer gets the alarm. The button text is cleared as well, so
        /// the row offers a new alarm again.
        /// </summary>
        public void DeletePriceAlert()
        {
            AlarmStatus = "";
            AlarmButtonText = "";
            Alarmwert = 0;
            AlarmVglOperator = "";
        }

        /// <summary>
        /// Linear search on the Gattung and Stueckelung pair; it returns false for an empty list.
        /// </summary>
        public static bool isFavorit(List<Favorit> favoriten, string gattung, string stueckelung)
        {
            bool erg = false;

            for (int i = 0; i < favoriten.Count; i++)
            {
                if ((favoriten[i].Gattung == gattung) && (favoriten[i].Stueckelung == stueckelung))
                {
                    erg = true;
                    break;
                }
            }

            return erg;
        }

        /// <summary>
        /// Adds the entry even when the pair is already in the list; isFavorit is the check for
        /// that.
        /// </summary>
        public static void setProductAsFavorit(List<Favorit> favoriten, Produkt produkt)
        {
            favoriten.Add(new Favorit(produkt));
        }

        /// <summary>
        /// Matches on Gattung and Stueckelung rather than on the object reference, and removes only
        /// the first match. A favourite not in the list leaves it unchanged.
        /// </summary>
        public static void DeleteFavorit(List<Favorit> favoriten, Favorit favorit)
        {
            for (int i = 0; i < favoriten.Count; i++)
            {
                if ((favoriten[i].Gattung == favorit.Gattung) && (favoriten[i].Stueckelung == favorit.Stueckelung))
                {
                    favoriten.Remove(favoriten[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Same matching as DeleteFavorit, keyed by a Produkt, so a product's row can remove its
        /// favourite without holding the Favorit object.
        /// </summary>
        public static void DeleteFavoritWithProduktInfo(List<Favorit> favoriten, Produkt produkt)
        {
            for (int i = 0; i < favoriten.Count; i++)
            {
                if ((favoriten[i].Gattung == produkt.Gattung) && (favoriten[i].Stueckelung == produkt.Stueckelung))
                {
                    favoriten.Remove(favoriten[i]);
                    return;
                }
            }
        }

        #region XML Favoriten

        /// <summary>
        /// Saves the List of Favorits in a local .xml File
        /// For iOS: \Library\ 
        /// For Android: Shared Preferences der App
        /// </summary>
        /// <param name="favoriten"></param>
        /// <param name="system">Define iOS or Android as System</param>
        public static void SaveToLokalDevice(List<Favorit> favoriten, DeviceBSSystem system)
        {
            // The iOS file sits in the Library folder next to Documents, the same path
            // LoadFromLokalDevice reads.
            if (system == DeviceBSSystem.IOS)
            {
                string pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);                    // Documents folder
                PathLibrary = Path.Combine(pathFolder, "..", "Library");                                                // Library folder
                XmlDocument xmldoc = createXMLDoc(favoriten);
                xmldoc.Save(Path.Combine(PathLibrary, FileName));
            }
            if (system == DeviceBSSystem.ANDROID)
            {
                // The XML is kept as one string under the key "FavoritenXML", which
                // LoadFromLokalDevice reads back. Commit writes it before returning.
                Android.Content.ISharedPreferencesEditor editor = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
                string xmlString = createXMLDoc(favoriten).OuterXml;
                editor.PutString("FavoritenXML", xmlString);
                editor.Commit();
            }
        }

        /// <summary>
        /// Loads the List of Favorits from a local .xml File
        /// For iOS: \Library\ 
        /// For Android: Shared Preferences der App
        /// </summary>
        /// <param name="system">Define iOS or Android as System</param>
        public static List<Favorit> LoadFromLokalDevice(DeviceBSSystem system)
        {
            // If nothing is loaded, the document stays empty and its DocumentElement is null. The
            // loop below then throws into the outer catch, and an empty list is returned and
            // stored in Items.
            XmlDocument xmldoc = new XmlDocument();
            List<Favorit> list = new List<Favorit>();
            if (system == DeviceBSSystem.IOS)
            {
                string pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);                    // Documents Folder
                PathLibrary = Path.Combine(pathFolder, "..", "Library");                                                // Library folder  
                if (File.Exists(Path.Combine(PathLibrary, FileName)))
                {
                    try
                    {
                        xmldoc.Load(Path.Combine(PathLibrary, FileName));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (system == DeviceBSSystem.ANDROID)
            {
                try
                {
                    // With no stored value the default "" is passed to LoadXml, which throws; that
                    // is caught and leaves the document empty.
                    string xmlString = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).GetString("FavoritenXML", "");
                    xmldoc.LoadXml(xmlString);
                }
                catch (Exception)
                {
                }
            }

            // load the data
            try
            {
                // A Table missing any of the five child elements, or whose product no longer
                // exists, throws and is skipped; the favourites after it are still read.
                for (int i = 0; i < xmldoc.DocumentElement.ChildNodes.Count; i++)
                {
                    try
                    {
                        // Each Table element is rebuilt by name through the string constructor,
                        // which also looks up the current product and restores the alarm.
                        Favorit fav = new Favorit(xmldoc.DocumentElement.ChildNodes[i].SelectSingleNode("Gattung").InnerText,
                                                  xmldoc.DocumentElement.ChildNodes[i].SelectSingleNode("Stueckelung").InnerText,
                                                  xmldoc.DocumentElement.ChildNodes[i].SelectSingleNode("Alarmwert").InnerText,
                                                  xmldoc.DocumentElement.ChildNodes[i].SelectSingleNode("AlarmVglOperator").InnerText,
                                                  xmldoc.DocumentElement.ChildNodes[i].SelectSingleNode("AlarmStatus").InnerText);
                        list.Add(fav);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            // Items is replaced even when nothing could be read, so earlier favourites in memory
            // are dropped.
            Items = list;
            return list;
        }

        /// <summary>
        /// Creates the XML Document for the Favorit class
        /// </summary>
        /// <param name="favoriten"></param>
        /// <returns></returns>
        private static XmlDocument createXMLDoc(List<Favorit> favoriten)
        {
            XmlDocument xmldoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);

            XmlElement root = xmldoc.CreateElement(string.Empty, "DataSet", string.Empty);      // create head
            xmldoc.AppendChild(root);

            // Placing the declaration before the root keeps it the first node of the document.
            xmldoc.InsertBefore(xmldecl, root);

            //create the xml structure
            for (int i = 0; i < favoriten.Count; i++)
            {
                try
                {
                    XmlElement table = xmldoc.CreateElement(string.Empty, "Table", string.Empty);
                    root.AppendChild(table);

                    XmlElement e11 = xmldoc.CreateElement(string.Empty, "Gattung", string.Empty);
                    e11.AppendChild(xmldoc.CreateTextNode(favoriten[i].Gattung));
                    table.AppendChild(e11);

                    XmlElement e21 = xmldoc.CreateElement(string.Empty, "Stueckelung", string.Empty);
                    e21.AppendChild(xmldoc.CreateTextNode(favoriten[i].Stueckelung));
                    table.AppendChild(e21);

                    XmlElement e6 = xmldoc.CreateElement(string.Empty, "Alarmwert", string.Empty);
                    // Written in the same comma format the string constructor parses, so a target
                    // of 1900 is stored as "1.900,00" and reads back as 1900; no alarm is stored
                    // as "0,00".
                    e6.AppendChild(xmldoc.CreateTextNode(favoriten[i].Alarmwert.ToString("N2", NumberFormat)));
                    table.AppendChild(e6);

                    XmlElement e7 = xmldoc.CreateElement(string.Empty, "AlarmVglOperator", string.Empty);
                    e7.AppendChild(xmldoc.CreateTextNode(favoriten[i].AlarmVglOperator));
                    table.AppendChild(e7);

                    XmlElement e9 = xmldoc.CreateElement(string.Empty, "AlarmStatus", string.Empty);
                    e9.AppendChild(xmldoc.CreateTextNode(favoriten[i].AlarmStatus));
                    table.AppendChild(e9);

                    XmlElement e99 = xmldoc.CreateElement(string.Empty, "LastChange", string.Empty);
                    e99.AppendChild(xmldoc.CreateTextNode(DateTime.Now.ToString("dd MMM HH:mm:ss")));
                    table.AppendChild(e99);
                }
                catch (Exception)
                {
                }
            }
            return xmldoc;
        }

        #endregion        


        #region For Tablets

        /// <summary>
        /// Groups favourites into pairs for two-column rows. Five favourites give (0,1), (2,3) and
        /// (4, Dummy), so three rows; an empty list gives none. An existing list is cleared and
        /// refilled rather than replaced, so anything holding that object sees the new rows.
        /// </summary>
        internal static List<Favorit[]> GetFavoritsAsList4TabletView(List<Favorit> list, List<Favorit[]> current)
        {
            if (current == null)
                current = new List<Favorit[]>();
            else
                current.Clear();

            // Stopping at Count - 1 keeps list[i + 1] in range; an odd last item is handled below.
            for (int i = 0; i < list.Count - 1; i = i + 2)
            {
                Favorit[] favArray = { list[i], list[i + 1] };
                current.Add(favArray);
            }
            if ((list.Count % 2) == 1)
            {
                Favorit[] favArray = { list[list.Count - 1], new Favorit("Dummy", "", "", "", "") };
                current.Add(favArray);
            }
            ItemsForTablets = current;
            return current;
        }

        #endregion

        #region SyncFavortis

        /// <summary>
        /// Sends every favourite with a target above 0 as one record. Fields are separated by '|'
        /// and each record ends with "|^". The first field is "Gattung/Stueckelung", with
        /// Stueckelung passed through Int16, so "05" becomes "5". A non-numeric Stueckelung throws,
        /// and the catch then skips the whole upload. Nothing is sent without a device token or
        /// when no favourite has a target. The request is fire-and-forget, and its reply is not
        /// read.
        /// </summary>
        public static void PushAlarmsToServer(List<Favorit> list, string devicetoken, string device, string os)
        {
            string uploadString = "";
            if (devicetoken != "")
            {
                try
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].Alarmwert > 0)
                        {
                            uploadString = uploadString +

                            list[i].Gattung + "/" + Convert.ToString(Convert.ToInt16(list[i].Stueckelung)) +

                            "|" + list[i].Name +

                            "|" + list[i].Kategorie +

                            "||" + list[i].Verkauf + " " + list[i].Waehrung +

                            "|" + list[i].Ankauf +

                            "|" + list[i].Steuer +

                            "|" + list[i].AlarmVglOperator +

                            "|" + list[i].AlarmVglOperator.ToUpper() + list[i].Alarmwert.ToString() +

                            " " + list[i].Waehrung +

                            "|^";
                        }
                    }

                    if (uploadString != "")
                    {
                        // Every occurrence of "EUR" in the whole string is replaced, including in
                        // names and categories, and this is done before hashing, so the hash
                        // covers the text that is sent.
                        uploadString = uploadString.Replace("EUR", "€");

                        // MD5
                        string Hash = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(uploadString))).Replace("-", string.Empty).ToLower();

                        //upload
                        WebClient webClient = new WebClient();
                        Uri uri = new Uri(AlarmUrl);     // Uri define with the url
                        var data = new NameValueCollection
                        {
                            ["token"] = devicetoken,
                            ["data"] = uploadString,
                            ["MD5"] = Hash,
                            ["device"] = device,
                            ["OS"] = os,
                        };

                        webClient.UploadValuesAsync(uri, "POST", data);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Asks the server for deactivated alarms. The answer arrives in
        /// GetInactiveAlarmsFromServerCompleted, which removes them from Items. Each call uses a
        /// new WebClient with its own handler.
        /// </summary>
        public static void GetInactiveAlarmsFromServer(List<Favorit> list, string devicetoken)
        {
            if (devicetoken != "")
            {
                try
                {
                    WebClient webClient = new WebClient();
                    Uri uri = new Uri(AlarmUrl);     // Uri define with the url
                    var data = new NameValueCollection
                    {
                        ["token"] = devicetoken,
                        ["mode"] = "getDeaktivierteEintraegeForGT3",
                    };
                    webClient.UploadValuesCompleted += new UploadValuesCompletedEventHandler(GetInactiveAlarmsFromServerCompleted);
                    webClient.UploadValuesAsync(uri, "POST", data);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The reply is a ';'-separated list of "Gattung/Stueckelung" keys, and each matching
        /// favourite in Items has its alarm deleted. The loop leaves out the piece after the last
        /// ';', so "G/10;H/5;" processes two keys. Reading e.Result after a failed request throws,
        /// which is caught, so nothing changes.
        /// </summary>
        public static void GetInactiveAlarmsFromServerCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            try
            {
                string ergebnisString = Encoding.UTF8.GetString(e.Result);

                string[] gattungString = ergebnisString.Split(';');

                // compare the gattungs to the entrys here
                for (int i = 0; i < gattungString.Length - 1; i++)
                {
                    Favorit fav = getFavoritByID(Items, gattungString[i]);
                    if (fav != null)
                    {
                        fav.DeletePriceAlert();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Splits the key at '/' and compares Stueckelung numerically through Int16, so "5" matches
        /// a stored "05". A key without '/', or a non-numeric value, throws and ends the search
        /// with null.
        /// </summary>
        internal static Favorit getFavoritByID(List<Favorit> list, string gattung)
        {
            try
            {
                string gattungMinusStueckelung = gattung.Split('/')[0];
                string stueckelungGattung = gattung.Split('/')[1];

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Gattung == gattungMinusStueckelung && Convert.ToInt16(list[i].Stueckelung) == Convert.ToInt16(stueckelungGattung))
                    {
                        return list[i];
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Refreshes each favourite's fields from the current product data. An exception stops the
        /// loop, so later favourites keep their old values.
        /// </summary>
        internal static void reloadData(List<Favorit> list, List<Produkt> productlist)
        {
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].UpdateFromProdukt(Produkt.getProduktByGattung(list[i].Gattung, list[i].Stueckelung));
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

    }
}
