/*
 * Builds the list of branch locations from an XML document. The document comes from the server
 * when the download in ReadXML succeeds, and from a copy saved on the device otherwise. A
 * successful server parse writes the shared downloaded document back to device storage, so the
 * next offline start sees the latest list. Mode records which source was used and must be set
 * before parsing, because parsing checks it to decide whether to save. CalcDistanzList fills in
 * distances to the user later, and the tablet layout pairs entries into two-item rows after a
 * header row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Android.Content;
using Android.Preferences;
using Android.App;
using Gold_Ticker.Class;
using Java.Util.Jar;

namespace Gold_Ticker
{
    /// <summary>
    /// Each instance is one branch, and every field holds a string as read from the XML,
    /// coordinates included.
    /// </summary>
    public class Niederlassung
    {
        internal String Name;
        internal String PLZ;
        internal String Ort;
        internal String Strasse;
        /// <summary>
        /// Display text: empty after parsing, then either a string from the distance service or a
        /// value such as "145 km" from CalcDistanz, and empty again when the coordinates cannot be
        /// parsed.
        /// </summary>
        internal String Distanz;
        internal String Bild;
        /// <summary>
        /// Latitude and Longitude are parsed with the invariant culture in CalcDistanz, so they
        /// need a dot as decimal separator; any other form leaves Distanz empty.
        /// </summary>
        internal string Latitude;
        internal string Longitude;
        internal string Oeffnungszeiten;
        internal string Telefon;
        /// <summary>
        /// Set only when an iOS save or load runs; on Android it stays empty.
        /// </summary>
        public static string PathLibrary { get; private set; } = "";
        internal static string DownloadUrl { get; set; } = "https://app-data.bullion-prices.example/Niederlassung.xml";
        public static string FileName { get; private set; } = "Niederlassung.xml";
        /// <summary>
        /// Holds "Server" or "Local" after GetNiederlassungenAsList, and ParseXMLData saves to the
        /// device only while it reads "Server".
        /// </summary>
        public static String Mode { get; private set; } = "";

        /// <summary>
        /// Position whose server distances were last applied, shared by all lists and starting at
        /// zero; CalcDistanzList compares against it to skip repeat lookups.
        /// </summary>
        private static double LastUserLatitude;
        private static double LastUserLongitude;
        public Niederlassung() { }
        /// <summary>
        /// Arguments run Name, Ort, PLZ, which differs from the field declaration order; the
        /// placeholder rows of the tablet layout are built through this constructor.
        /// </summary>
        public Niederlassung(string Name, string Ort, string PLZ, string Strasse, string Distanz, string Bild, string Latitude, string Longitude, string Oeffnungszeiten, string Telefon)
        {
            this.Name = Name;
            this.Ort = Ort;
            this.PLZ = PLZ;
            this.Strasse = Strasse;
            this.Distanz = Distanz;
            this.Bild = Bild;
            this.Latitude = Latitude;
            this.Longitude = Longitude;
            this.Oeffnungszeiten = Oeffnungszeiten;
            this.Telefon = Telefon;
        }
        internal static List<Niederlassung> GetNiederlassungenAsList(DeviceBSSystem system)
        {
            // readXMLFromInternet leaves its result in the shared ReadXML._xmldoc, which is read
            // right after, so no other download may run in between.
            if (ReadXML.readXMLFromInternet(DownloadUrl))
            {
                // Mode is set before parsing because ParseXMLData checks it to decide whether to
                // cache. An empty server result is returned as it is, without trying the device
                // copy.
                Mode = "Server";
                return ParseXMLData(ReadXML._xmldoc, system);
            }
            else
            {
                Mode = "Local";
                return LoadFromLokalDevice(system);
            }
        }

        public static List<Niederlassung> ParseXMLData(XmlDocument xmldoc, DeviceBSSystem system)
        {
            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            // Each child of the root is one branch whose fields are found by position, not by
            // element name: 0 name, 1 Ort, 2 PLZ, 3 Strasse, 5 Bild, 6 and 7 coordinates, 8
            // opening hours, 9 phone. Child 4 is not read.
            for (int i = 0; i < xmldoc.DocumentElement.ChildNodes.Count; i++)
            {
                // An entry with fewer than ten children throws on the index and is skipped by the
                // empty catch, so a malformed entry drops out rather than failing the whole list.
                try
                {
                    Niederlassung item = new Niederlassung();
                    item.Name = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    item.Ort = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    item.PLZ = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    item.Strasse = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    item.Distanz = "";
                    item.Bild = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    item.Latitude = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    item.Longitude = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    item.Oeffnungszeiten = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    item.Telefon = xmldoc.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;

                    NiederlassungList.Add(item);
                }
                catch (Exception ex)
                {
                }
            }
            // The saved document is the shared ReadXML._xmldoc, not the xmldoc argument; on the
            // server path both are the same object.
            if (xmldoc != null && NiederlassungList.Count > 0 && Mode == "Server")
            {
                SaveToLokalDevice(ReadXML._xmldoc, system);
            }
            return NiederlassungList;
        }
        /// <summary>
        /// The first row is always a pair of LISTHEADER placeholders, and pairing starts at index
        /// 1, so list[0] is never placed in a row. Items 1 and 2, 3 and 4 and so on share a row.
        /// With an even count the last item is left over and gets a "Dummy" partner. For example, 5
        /// items give the header plus (1,2) and (3,4); 4 items give the header plus (1,2) and
        /// (3,Dummy). An empty list gives the header pair alone.
        /// </summary>
        internal static List<Niederlassung[]> GetNiederlassungenAsList4TabletView(List<Niederlassung> list)
        {
            List<Niederlassung[]> result = new List<Niederlassung[]>();
            Niederlassung[] item2d = { new Niederlassung("LISTHEADER", "", "", "", "", "", "", "", "", ""), new Niederlassung("LISTHEADER", "", "", "", "", "", "", "", "", "") };
            result.Add(item2d);
            for (int i = 1; i < (list.Count - 1); i += 2)
            {
                Niederlassung[] item = { list[i], list[i + 1] };
                result.Add(item);
            }
            if (list.Count > 0 && list.Count % 2 == 0)
            {
                Niederlassung[] item = { list[list.Count - 1], new Niederlassung("Dummy", "", "", "", "", "", "", "", "", "") };
                result.Add(item);
            }

            return result;
        }
        /// <summary>
        /// On iOS the document is written as FileName in the Library folder next to the personal
        /// folder. On Android its OuterXml string goes under the NiederlassungXML key of the
        /// default shared preferences, and Commit writes it synchronously. Any other system value
        /// stores nothing.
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
                editor.PutString("NiederlassungXML", Xmlstring);
                editor.Commit();
            }
        }

        /// <summary>
        /// Returns the parsed device copy, or null when reading or parsing throws. It returns an
        /// empty list when no iOS file exists or the system is neither platform. On Android a key
        /// that was never saved yields an empty string, which LoadXml rejects, so the result is
        /// null.
        /// </summary>
        public static List<Niederlassung> LoadFromLokalDevice(DeviceBSSystem system)
        {
            XmlDocument xmldoc = new XmlDocument();
            List<Niederlassung> item = new List<Niederlassung>();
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
                    string XML = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("NiederlassungXML", "");

                    xmldoc.LoadXml(XML);
                    return ParseXMLData(xmldoc, system);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            return item;
        }

        
        
        /// <summary>
        /// Uses the spherical law of cosines: the central angle is acos(sin φ1 sin φ2 + cos φ1 cos
        /// φ2 cos Δλ), with all angles converted from degrees to radians first. The angle is then
        /// turned back into degrees and scaled to kilometres.
        /// </summary>
        internal void CalcDistanz(double latitude, double longitude)
        {
            try
            {
                double niederlassungslatitude, niederlassungslongitude;

                niederlassungslatitude = double.Parse(Latitude, CultureInfo.InvariantCulture);
                niederlassungslongitude = double.Parse(Longitude, CultureInfo.InvariantCulture);

                double p1 = Math.PI * latitude / 180.0;
                double p2 = Math.PI * niederlassungslatitude / 180.0;

                double dp1 = longitude - niederlassungslongitude;
                double dp2 = Math.PI * dp1 / 180.0;

                // Sp = Sin Phi (Winkel],
                // Scp = Sin Cos Phi (Winkel],
                // Cdl = Cos Delta Lamda (Winkel], 

                double Sp1Sp2 = Math.Sin(p1) * Math.Sin(p2);
                double Scp1Scp2 = Math.Cos(p1) * Math.Cos(p2);
                double DlCdl = Math.Cos(dp2);

                // Returns the angle whose cosine is the specified number.
                double pp = Sp1Sp2 + (Scp1Scp2 * DlCdl);
                pp = Math.Acos(pp);

                pp = pp * 180.0 / Math.PI;

                // Distance in mile, 
                //   or 60*1.1515 for radian
                //   or 60*1.1515*1.609344 for km
                pp = pp * 60.0 * 1.1515 * 1.609344 * 1.3;
                // Worked example: one degree of arc gives 60 × 1.1515 × 1.609344 ≈ 111.19, times
                // 1.3 ≈ 144.55, which N0 rounds to "145 km"; above 999, N0 also inserts
                // current-culture group separators.
                Distanz = pp.ToString("N0") + " km";
            }
            catch (Exception ex)
            {
                // Any parse failure, including a null or empty coordinate string, leaves the
                // distance blank instead of propagating.
                Distanz = "";
            }



        }

        /// <summary>
        /// Returns the same list object, updated in place. Nothing is recomputed unless a
        /// coordinate differs at the third decimal after truncation. For example, 48.1371 and
        /// 48.1379 both give 48137, so that move is ignored, while a move from 48.1379 to 48.1380
        /// triggers a new lookup.
        /// </summary>
        internal static List<Niederlassung> CalcDistanzList(List<Niederlassung> list, double userlatitude, double userlongitude)
        {

            if (Math.Truncate(userlongitude*1000) != Math.Truncate(LastUserLongitude*1000) | Math.Truncate(userlatitude*1000) != Math.Truncate(LastUserLatitude*1000))
            {
                List<string> distanzen=Distanzrechner.GetDistanzenAusDateiA(Distanzrechner.GetStandortDistanzDeUrlA(Convert.ToString(userlatitude),Convert.ToString(userlongitude)));
                // Server distances are used only when more than two come back, and entry i goes to
                // list[i + 1], so list[0] receives none. Only this path records the position, so
                // after a local fallback the next call with the same position tries the server
                // again.
                if (distanzen!=null && distanzen.Count>2)
                {
                    for (int i=0; i<distanzen.Count;i++)
                    {
                        list[i + 1].Distanz = distanzen[i];
                    }
                    LastUserLatitude = userlatitude;
                    LastUserLongitude = userlongitude;

                }
                else
                { try
                    {
                        // Local fallback: it runs only when neither coordinate is exactly zero,
                        // and each branch computes its own straight-line estimate.
                        if (userlatitude != 0 && userlongitude != 0) {
                            for (int i = 0; i < list.Count; i++)
                            {
                                list[i].CalcDistanz(userlatitude, userlongitude);
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {

                    }
                }
                
                

            }
            return list;
        }
    }
}
