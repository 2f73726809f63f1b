/*
 * Loads branch records per country from an XML document, finds a branch by its town, and builds
 * Google Maps Distance Matrix request URLs from a start position to every branch of a country. It
 * can then pull one text value per destination out of the response. The GetNiederlassungAus*
 * lookups fill the static per-country lists lazily through the matching Get*AsList method, which
 * reads a document through ReadXML and maps the first ten children of each record by position. The
 * URL builders fetch their branch list again on every call, and a URL they return can be handed to
 * GetDistanzenAusDatei, whose strings follow the destination order written into the URL. The A
 * variants work on ReadXML's separate niederlassungXML and distanzXML documents and load each of
 * them only while it is still null.
 */
using System.Collections.Generic;
using System.Xml;

namespace Gold_Ticker.Class
{
    /// <summary>
    /// All state lives in static fields shared by every caller in the process, so a list cached by
    /// one lookup is the list every later lookup sees.
    /// </summary>
    class Distanzrechner
    {

        /// <summary>
        /// Language codes appended as the language query parameter; the UK, Suisse, Es and Si URL
        /// builders read these fields, while both German builders write "de-DE" directly into the
        /// URL.
        /// </summary>
        internal static string laendercodeDe = "de-DE";
        internal static string laendercodeFr = "fr";
        internal static string laendercodeUk = "en-GB";
        internal static string laendercodeSuisse = "";
        internal static string laendercodeEs = "";
        internal static string laendercodeSi = "";

        /// <summary>
        /// Source documents for the per-country branch lists; all five fields currently hold the
        /// same address, so every country's list is built from the same XML until they are changed.
        /// </summary>
        internal static string NiederlassungUrlDe = "https://app-data.bullion-branches.example/Niederlassung.xml";
        internal static string NiederlassungUrlUk = "https://app-data.bullion-branches.example/Niederlassung.xml";
        internal static string NiederlassungUrlSuisse = "https://app-data.bullion-branches.example/Niederlassung.xml";
        internal static string NiederlassungUrlEs = "https://app-data.bullion-branches.example/Niederlassung.xml";
        internal static string NiederlassungUrlSi = "https://app-data.bullion-branches.example/Niederlassung.xml";



        /// <summary>
        /// Appended as the key parameter of every Distance Matrix URL built below.
        /// </summary>
        internal static string distanceApiKey = "YOUR_GOOGLE_MAPS_API_KEY";

        /// <summary>
        /// Appended as the mode parameter of every distance URL; the trailing comment names the
        /// other travel modes this field can hold.
        /// </summary>
        internal static string mode = "driving"; //"walking", driving" or transit

        /// <summary>
        /// Per-country caches filled on first use by the GetNiederlassungAus* methods. The
        /// Get*AsList methods and the URL builders neither read nor write them, so those call
        /// ReadXML again each time.
        /// </summary>
        internal static List<Niederlassung> NiederlassungeDe;
        internal static List<Niederlassung> NiederlassungeUk;
        internal static List<Niederlassung> NiederlassungeSuisse;
        internal static List<Niederlassung> NiederlassungeEs;
        internal static List<Niederlassung> NiederlassungeSi;
        /// <summary>
        /// Private, so the class is only used through its static members.
        /// </summary>
        private Distanzrechner()
        {
        }

        /// <summary>
        /// Returns the first German branch whose Ort equals ort exactly (ordinal and
        /// case-sensitive), or null when none matches. On the first call the list is loaded and
        /// stored in NiederlassungeDe. When no document was available that stored list is empty
        /// rather than null, so later calls search the empty list and do not load again.
        /// </summary>
        internal static Niederlassung GetNiederlassungAusDe(string ort)
        {
            Niederlassung niederlassung = null;
            if (NiederlassungeDe != null)
            {

                // Both branches run the same linear scan; the only difference is that the else
                // branch loads the list first.
                for (int i = 0; i < NiederlassungeDe.Count; i++)
                {
                    if (NiederlassungeDe[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeDe[i];
                        break;
                    }
                }
            }
            else
            {
                // Storing the list before scanning makes this the single load for the process,
                // unless NiederlassungeDe is set back to null.
                NiederlassungeDe = GetNiederlassungDeAsList();
                for (int i = 0; i < NiederlassungeDe.Count; i++)
                {
                    if (NiederlassungeDe[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeDe[i];
                        break;
                    }
                }
            }
            // With duplicate town names only the earliest record in document order is ever
            // returned.
            return niederlassung;
        }


        /// <summary>
        /// Same lookup as GetNiederlassungAusDe, over the UK list and its NiederlassungeUk cache.
        /// </summary>
        internal static Niederlassung GetNiederlassungAusUK(string ort)
        {
            Niederlassung niederlassung = null;
            if (NiederlassungeUk != null)
            {

                for (int i = 0; i < NiederlassungeUk.Count; i++)
                {
                    if (NiederlassungeUk[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeUk[i];
                        break;
                    }
                }
            }
            else
            {
                // Loaded once and kept, including an empty list when no document was read.
                NiederlassungeUk = GetNiederlassungUkAsList();
                for (int i = 0; i < NiederlassungeUk.Count; i++)
                {
                    if (NiederlassungeUk[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeUk[i];
                        break;
                    }
                }
            }
            return niederlassung;
        }

        /// <summary>
        /// Same lookup as GetNiederlassungAusDe, over the Suisse list and its NiederlassungeSuisse
        /// cache.
        /// </summary>
        internal static Niederlassung GetNiederlassungAusSuisse(string ort)
        {
            Niederlassung niederlassung = null;
            if (NiederlassungeSuisse != null)
            {

                for (int i = 0; i < NiederlassungeSuisse.Count; i++)
                {
                    if (NiederlassungeSuisse[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeSuisse[i];
                        break;
                    }
                }
            }
            else
            {
                // Loaded once and kept, including an empty list when no document was read.
                NiederlassungeSuisse = GetNiederlassungSuisseAsList();
                for (int i = 0; i < NiederlassungeSuisse.Count; i++)
                {
                    if (NiederlassungeSuisse[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeSuisse[i];
                        break;
                    }
                }
            }
            return niederlassung;
        }

        /// <summary>
        /// Same lookup as GetNiederlassungAusDe, over the Es list and its NiederlassungeEs cache.
        /// </summary>
        internal static Niederlassung GetNiederlassungAusEs(string ort)
        {
            Niederlassung niederlassung = null;
            if (NiederlassungeEs != null)
            {

                for (int i = 0; i < NiederlassungeEs.Count; i++)
                {
                    if (NiederlassungeEs[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeEs[i];
                        break;
                    }
                }
            }
            else
            {
                // Loaded once and kept, including an empty list when no document was read.
                NiederlassungeEs = GetNiederlassungEsAsList();
                for (int i = 0; i < NiederlassungeEs.Count; i++)
                {
                    if (NiederlassungeEs[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeEs[i];
                        break;
                    }
                }
            }
            return niederlassung;
        }

        /// <summary>
        /// Same lookup as GetNiederlassungAusDe, over the Si list and its NiederlassungeSi cache.
        /// </summary>
        internal static Niederlassung GetNiederlassungAusSi(string ort)
        {
            Niederlassung niederlassung = null;
            if (NiederlassungeSi != null)
            {

                for (int i = 0; i < NiederlassungeSi.Count; i++)
                {
                    if (NiederlassungeSi[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeSi[i];
                        break;
                    }
                }
            }
            else
            {
                // Loaded once and kept, including an empty list when no document was read.
                NiederlassungeSi = GetNiederlassungSiAsList();
                for (int i = 0; i < NiederlassungeSi.Count; i++)
                {
                    if (NiederlassungeSi[i].Ort == ort)
                    {
                        niederlassung = NiederlassungeSi[i];
                        break;
                    }
                }
            }
            return niederlassung;
        }

        /// <summary>
        /// Maps each child of the root element to one Niederlassung by position. Children 0 to 9
        /// become Name, Ort, PLZ, Strasse, Distanz, Bild, Latitude, Longitude, Oeffnungszeiten and
        /// Telefon, in that order, and element names are never checked. Reordering the XML
        /// therefore silently swaps fields. A record with fewer than ten children fails when the
        /// missing child is read, and any extra children are ignored.
        /// </summary>
        internal static List<Niederlassung> GetNiederlassungDeAsList()
        {
            // The records are read from the shared ReadXML._xmldoc after this call, so the loop
            // parses whatever document that field holds at that moment.
            ReadXML.readXMLFromInternet(NiederlassungUrlDe);


            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            // With no document the method returns an empty list, never null, so the lookups and
            // URL builders iterate it without a null check.
            if (ReadXML._xmldoc != null)
            {
                for (int i = 0; i < ReadXML._xmldoc.DocumentElement.ChildNodes.Count; i++)
                {
                    Niederlassung niederlassung = new Niederlassung();
                    niederlassung.Name = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    niederlassung.Ort = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    niederlassung.PLZ = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    niederlassung.Strasse = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    niederlassung.Distanz = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText;
                    niederlassung.Bild = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    niederlassung.Latitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    niederlassung.Longitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    niederlassung.Oeffnungszeiten = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    niederlassung.Telefon = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;
                    NiederlassungList.Add(niederlassung);
                }
            }
            // Every call creates fresh Niederlassung objects; nothing here is cached.
            return NiederlassungList;
        }
        /// <summary>
        /// Same positional mapping as GetNiederlassungDeAsList, read from NiederlassungUrlUk.
        /// </summary>
        internal static List<Niederlassung> GetNiederlassungUkAsList()
        {
            ReadXML.readXMLFromInternet(NiederlassungUrlUk);


            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            if (ReadXML._xmldoc != null)
            {

                for (int i = 0; i < ReadXML._xmldoc.DocumentElement.ChildNodes.Count; i++)
                {
                    Niederlassung niederlassung = new Niederlassung();
                    niederlassung.Name = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    niederlassung.Ort = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    niederlassung.PLZ = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    niederlassung.Strasse = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    niederlassung.Distanz = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText;
                    niederlassung.Bild = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    niederlassung.Latitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    niederlassung.Longitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    niederlassung.Oeffnungszeiten = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    niederlassung.Telefon = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;
                    NiederlassungList.Add(niederlassung);
                }
            }
            return NiederlassungList;
        }

        /// <summary>
        /// Same positional mapping as GetNiederlassungDeAsList, read from NiederlassungUrlSuisse.
        /// </summary>
        internal static List<Niederlassung> GetNiederlassungSuisseAsList()
        {
            ReadXML.readXMLFromInternet(NiederlassungUrlSuisse);


            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            if (ReadXML._xmldoc != null)
            {

                for (int i = 0; i < ReadXML._xmldoc.DocumentElement.ChildNodes.Count; i++)
                {
                    Niederlassung niederlassung = new Niederlassung();
                    niederlassung.Name = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    niederlassung.Ort = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    niederlassung.PLZ = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    niederlassung.Strasse = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    niederlassung.Distanz = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText;
                    niederlassung.Bild = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    niederlassung.Latitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    niederlassung.Longitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    niederlassung.Oeffnungszeiten = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    niederlassung.Telefon = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;
                    NiederlassungList.Add(niederlassung);
                }
            }
            return NiederlassungList;
        }

        /// <summary>
        /// Same positional mapping as GetNiederlassungDeAsList, read from NiederlassungUrlSi.
        /// </summary>
        internal static List<Niederlassung> GetNiederlassungSiAsList()
        {
            ReadXML.readXMLFromInternet(NiederlassungUrlSi);


            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            if (ReadXML._xmldoc != null)
            {

                for (int i = 0; i < ReadXML._xmldoc.DocumentElement.ChildNodes.Count; i++)
                {
                    Niederlassung niederlassung = new Niederlassung();
                    niederlassung.Name = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    niederlassung.Ort = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    niederlassung.PLZ = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    niederlassung.Strasse = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    niederlassung.Distanz = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText;
                    niederlassung.Bild = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    niederlassung.Latitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    niederlassung.Longitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    niederlassung.Oeffnungszeiten = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    niederlassung.Telefon = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;
                    NiederlassungList.Add(niederlassung);
                }
            }
            return NiederlassungList;
        }

        /// <summary>
        /// Same positional mapping as GetNiederlassungDeAsList, read from NiederlassungUrlEs.
        /// </summary>
        internal static List<Niederlassung> GetNiederlassungEsAsList()
        {
            ReadXML.readXMLFromInternet(NiederlassungUrlEs);


            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            if (ReadXML._xmldoc != null)
            {

                for (int i = 0; i < ReadXML._xmldoc.DocumentElement.ChildNodes.Count; i++)
                {
                    Niederlassung niederlassung = new Niederlassung();
                    niederlassung.Name = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    niederlassung.Ort = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    niederlassung.PLZ = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    niederlassung.Strasse = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    niederlassung.Distanz = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText;
                    niederlassung.Bild = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    niederlassung.Latitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    niederlassung.Longitude = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    niederlassung.Oeffnungszeiten = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    niederlassung.Telefon = ReadXML._xmldoc.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;
                    NiederlassungList.Add(niederlassung);
                }
            }
            return NiederlassungList;
        }

        /// <summary>
        /// Variant that parses ReadXML.niederlassungXML and loads it from NiederlassungUrlDe only
        /// while that field is null. Once loaded, the same document serves every later call, while
        /// the list itself is rebuilt as new objects each time.
        /// </summary>
        internal static List<Niederlassung> GetNiederlassungDeAsListA()
        {
            if (ReadXML.niederlassungXML == null)
            {
                ReadXML.readNiederlassungFromInternet(NiederlassungUrlDe);
            }


            List<Niederlassung> NiederlassungList = new List<Niederlassung>();
            // Checked again after the load, so a document that still could not be read gives an
            // empty list.
            if (ReadXML.niederlassungXML != null)
            {
                for (int i = 0; i < ReadXML.niederlassungXML.DocumentElement.ChildNodes.Count; i++)
                {
                    Niederlassung niederlassung = new Niederlassung();
                    niederlassung.Name = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[0].InnerText;
                    niederlassung.Ort = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[1].InnerText;
                    niederlassung.PLZ = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[2].InnerText;
                    niederlassung.Strasse = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[3].InnerText;
                    niederlassung.Distanz = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[4].InnerText;
                    niederlassung.Bild = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[5].InnerText;
                    niederlassung.Latitude = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[6].InnerText;
                    niederlassung.Longitude = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[7].InnerText;
                    niederlassung.Oeffnungszeiten = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[8].InnerText;
                    niederlassung.Telefon = ReadXML.niederlassungXML.DocumentElement.ChildNodes[i].ChildNodes[9].InnerText;
                    NiederlassungList.Add(niederlassung);
                }
            }
            return NiederlassungList;
        }

        /// <summary>
        /// Builds the Distance Matrix request from the given start position to every branch that
        /// Niederlassung.GetNiederlassungenAsList returns for DeviceBSSystem.ANDROID, in list
        /// order.
        /// </summary>
        internal static string GetStandortDistanzDeUrlA(string startLatitude, string startLongitude)
        {
            List<Niederlassung> NiederlassungList = Niederlassung.GetNiederlassungenAsList(DeviceBSSystem.ANDROID);

            // Decimal commas become points because a comma separates latitude from longitude in
            // the origins parameter. "48,1" and "11,5" give "48.1,11.5" instead of the ambiguous
            // "48,1,11,5".
            startLatitude = startLatitude.Replace(',', '.');
            startLongitude = startLongitude.Replace(',', '.');

            string url = "";
            // The language is written literally here rather than read from laendercodeDe.
            string languageAndModeString = "&mode=" + mode + "&language=de-DE";
            string apiKeyString = "&key=" + distanceApiKey;

            // units=metric is fixed, and the xml response form is the one that
            // GetDistanzenAusDatei walks.
            string startUrlString = "https://maps.googleapis.com/maps/api/distancematrix/xml?units=metric&origins=";
            url = startUrlString + startLatitude + "," + startLongitude + "&destinations=";
            string fahrziele = "";
            for (int i = 0; i < NiederlassungList.Count; i++)
            {
                // Each destination is Ort, then each space-separated word of Strasse, then PLZ,
                // joined by plus signs. Ort "Musterstadt", Strasse "Am Markt 3" and PLZ "12345"
                // give "Musterstadt+Am+Markt+3+12345". Two spaces in a row leave an empty word and
                // so a "++".
                string[] res = NiederlassungList[i].Strasse.Split(' ');

                fahrziele = fahrziele + NiederlassungList[i].Ort + "+";
                for (int j = 0; j < res.Length; j++)
                {
                    fahrziele = fahrziele + res[j] + "+";
                }
                fahrziele += NiederlassungList[i].PLZ;
                fahrziele += "|"; //pipe ist das Formatierungszeichen für mehrere Fahrziele in der url
            }

            // With no branches nothing was appended, so the guard skips the cut and the URL
            // carries an empty destinations parameter followed directly by the mode.
            if (fahrziele.Length > 0)
            {
                fahrziele = fahrziele.Remove(fahrziele.Length - 1); //hier wird der letzte Pipe abgeschnitten
            }
            // Parameter order in the result: origins, destinations, mode, language, key.
            url = url + fahrziele + languageAndModeString + apiKeyString;


            return url;
        }

        /// <summary>
        /// Same URL layout as GetStandortDistanzDeUrlA, but the branches come from
        /// GetNiederlassungDeAsList and the coordinates go in unchanged. Callers must therefore
        /// already pass them with decimal points.
        /// </summary>
        internal static string GetStandortDistanzDeUrl(string startLatitude, string startLongitude)
        {
            List<Niederlassung> NiederlassungList = GetNiederlassungDeAsList();

            string url = "";
            string languageAndModeString = "&mode=" + mode + "&language=de-DE";
            string apiKeyString = "&key=" + distanceApiKey;

            string startUrlString = "https://maps.googleapis.com/maps/api/distancematrix/xml?units=metric&origins=";
            url = startUrlString + startLatitude + "," + startLongitude + "&destinations=";
            string fahrziele = "";
            // Destination order here fixes the order of the distance strings read back from the
            // response.
            for (int i = 0; i < NiederlassungList.Count; i++)
            {
                string[] res = NiederlassungList[i].Strasse.Split(' ');

                fahrziele = fahrziele + NiederlassungList[i].Ort + "+";
                for (int j = 0; j < res.Length; j++)
                {
                    fahrziele = fahrziele + res[j] + "+";
                }
                fahrziele += NiederlassungList[i].PLZ;
                fahrziele += "|"; //pipe ist das Formatierungszeichen für mehrere Fahrziele in der url
            }

            if (fahrziele.Length > 0)
            {
                fahrziele = fahrziele.Remove(fahrziele.Length - 1); //hier wird der letzte Pipe abgeschnitten
            }
            url = url + fahrziele + languageAndModeString + apiKeyString;


            return url;
        }

        /// <summary>
        /// UK form of the URL builder: branches come from GetNiederlassungUkAsList and the language
        /// from laendercodeUk. The coordinates are inserted without replacing commas.
        /// </summary>
        internal static string GetStandortDistanzUkUrl(string startLatitude, string startLongitude)
        {
            List<Niederlassung> NiederlassungList = GetNiederlassungUkAsList();

            string url = "";
            string languageAndModeString = "&mode=" + mode + "&language=" + laendercodeUk;
            string apiKeyString = "&key=" + distanceApiKey;

            string startUrlString = "https://maps.googleapis.com/maps/api/distancematrix/xml?units=metric&origins=";
            url = startUrlString + startLatitude + "," + startLongitude + "&destinations=";
            string fahrziele = "";
            for (int i = 0; i < NiederlassungList.Count; i++)
            {
                // Same destination encoding as in GetStandortDistanzDeUrlA: town, street words and
                // postcode joined by plus signs.
                string[] res = NiederlassungList[i].Strasse.Split(' ');

                fahrziele = fahrziele + NiederlassungList[i].Ort + "+";
                for (int j = 0; j < res.Length; j++)
                {
                    fahrziele = fahrziele + res[j] + "+";
                }
                fahrziele += NiederlassungList[i].PLZ;
                fahrziele += "|"; //pipe ist das Formatierungszeichen für mehrere Fahrziele in der url
            }

            // The guard only matters for an empty list; otherwise it drops the single trailing
            // pipe.
            if (fahrziele.Length > 0)
            {
                fahrziele = fahrziele.Remove(fahrziele.Length - 1); //hier wird der letzte Pipe abgeschnitten
            }
            url = url + fahrziele + languageAndModeString + apiKeyString;


            return url;
        }

        /// <summary>
        /// Suisse form of the URL builder: branches come from GetNiederlassungSuisseAsList and the
        /// language from laendercodeSuisse. The coordinates are inserted as passed.
        /// </summary>
        internal static string GetStandortDistanzSuisseUrl(string startLatitude, string startLongitude)
        {
            List<Niederlassung> NiederlassungList = GetNiederlassungSuisseAsList();

            string url = "";
            string languageAndModeString = "&mode=" + mode + "&language=" + laendercodeSuisse;
            string apiKeyString = "&key=" + distanceApiKey;

            string startUrlString = "https://maps.googleapis.com/maps/api/distancematrix/xml?units=metric&origins=";
            url = startUrlString + startLatitude + "," + startLongitude + "&destinations=";
            string fahrziele = "";
            for (int i = 0; i < NiederlassungList.Count; i++)
            {
                // Same destination encoding as the other builders; each record adds exactly one
                // pipe-separated destination.
                string[] res = NiederlassungList[i].Strasse.Split(' ');

                fahrziele = fahrziele + NiederlassungList[i].Ort + "+";
                for (int j = 0; j < res.Length; j++)
                {
                    fahrziele = fahrziele + res[j] + "+";
                }
                fahrziele += NiederlassungList[i].PLZ;
                fahrziele += "|"; //pipe ist das Formatierungszeichen für mehrere Fahrziele in der url
            }

            if (fahrziele.Length > 0)
            {
                fahrziele = fahrziele.Remove(fahrziele.Length - 1); //hier wird der letzte Pipe abgeschnitten
            }
            url = url + fahrziele + languageAndModeString + apiKeyString;


            return url;
        }

        /// <summary>
        /// Es form of the URL builder: branches come from GetNiederlassungEsAsList and the language
        /// from laendercodeEs. The coordinates are inserted as passed.
        /// </summary>
        internal static string GetStandortDistanzEsUrl(string startLatitude, string startLongitude)
        {
            List<Niederlassung> NiederlassungList = GetNiederlassungEsAsList();

            string url = "";
            string languageAndModeString = "&mode=" + mode + "&language=" + laendercodeEs;
            string apiKeyString = "&key=" + distanceApiKey;

            string startUrlString = "https://maps.googleapis.com/maps/api/distancematrix/xml?units=metric&origins=";
            url = startUrlString + startLatitude + "," + startLongitude + "&destinations=";
            string fahrziele = "";
            for (int i = 0; i < NiederlassungList.Count; i++)
            {
                // Same destination encoding as the other builders; each record adds exactly one
                // pipe-separated destination.
                string[] res = NiederlassungList[i].Strasse.Split(' ');

                fahrziele = fahrziele + NiederlassungList[i].Ort + "+";
                for (int j = 0; j < res.Length; j++)
                {
                    fahrziele = fahrziele + res[j] + "+";
                }
                fahrziele += NiederlassungList[i].PLZ;
                fahrziele += "|"; //pipe ist das Formatierungszeichen für mehrere Fahrziele in der url
            }

            if (fahrziele.Length > 0)
            {
                fahrziele = fahrziele.Remove(fahrziele.Length - 1); //hier wird der letzte Pipe abgeschnitten
            }
            url = url + fahrziele + languageAndModeString + apiKeyString;


            return url;
        }

        /// <summary>
        /// Si form of the URL builder: branches come from GetNiederlassungSiAsList and the language
        /// from laendercodeSi. The coordinates are inserted as passed.
        /// </summary>
        internal static string GetStandortDistanzSiUrl(string startLatitude, string startLongitude)
        {
            List<Niederlassung> NiederlassungList = GetNiederlassungSiAsList();

            string url = "";
            string languageAndModeString = "&mode=" + mode + "&language=" + laendercodeSi;
            string apiKeyString = "&key=" + distanceApiKey;

            string startUrlString = "https://maps.googleapis.com/maps/api/distancematrix/xml?units=metric&origins=";
            url = startUrlString + startLatitude + "," + startLongitude + "&destinations=";
            string fahrziele = "";
            for (int i = 0; i < NiederlassungList.Count; i++)
            {
                // Same destination encoding as the other builders; each record adds exactly one
                // pipe-separated destination.
                string[] res = NiederlassungList[i].Strasse.Split(' ');

                fahrziele = fahrziele + NiederlassungList[i].Ort + "+";
                for (int j = 0; j < res.Length; j++)
                {
                    fahrziele = fahrziele + res[j] + "+";
                }
                fahrziele += NiederlassungList[i].PLZ;
                fahrziele += "|"; //pipe ist das Formatierungszeichen für mehrere Fahrziele in der url
            }

            if (fahrziele.Length > 0)
            {
                fahrziele = fahrziele.Remove(fahrziele.Length - 1); //hier wird der letzte Pipe abgeschnitten
            }
            url = url + fahrziele + languageAndModeString + apiKeyString;


            return url;
        }

        /// <summary>
        /// Loads the response at DistanzUrl into ReadXML._xmldoc and returns one string for each
        /// child of the root's last child, in document order. Nothing is caught here, so a document
        /// that could not be read fails on the first access instead of returning null as the A
        /// variant does.
        /// </summary>
        internal static List<string> GetDistanzenAusDatei(string DistanzUrl)
        {
            List<string> distanzliste = new List<string>();
            ReadXML.readXMLFromInternet(DistanzUrl);

            // Only the root's last child is walked, so every earlier child of the root is skipped.
            // With the single origin these URLs send, three destinations give three entries and
            // thus three strings.
            XmlNodeList elemListR = ReadXML._xmldoc.DocumentElement.ChildNodes[ReadXML._xmldoc.DocumentElement.ChildNodes.Count - 1].ChildNodes;
            for (int i = 0; i < elemListR.Count; i++)
            {
                // For each entry the value is the InnerText of the last child of the entry's last
                // child. The lookup relies purely on position, so the result changes if an entry's
                // children arrive in a different order or nesting.
                distanzliste.Add(elemListR[i].ChildNodes[elemListR[i].ChildNodes.Count - 1].
                    ChildNodes[elemListR[i].ChildNodes[elemListR[i].ChildNodes.Count - 1].ChildNodes.Count - 1].InnerText);
            }
            return distanzliste;
        }

        /// <summary>
        /// Like GetDistanzenAusDatei, but works on ReadXML.distanzXML and loads it only while that
        /// field is null. A later call with a different URL therefore still reads the first
        /// document until the field is set back to null.
        /// </summary>
        internal static List<string> GetDistanzenAusDateiA(string DistanzUrl)
        {
            List<string> distanzliste = new List<string>();

            if (ReadXML.distanzXML == null)
            {
                // The load is outside the try, so whatever it throws reaches the caller unchanged.
                ReadXML.readDistanzFromInternet(DistanzUrl);
            }
            // Any failure while walking the document, including a missing document, is caught
            // below.
            try
            {

                XmlNodeList elemListR = ReadXML.distanzXML.DocumentElement.ChildNodes[ReadXML.distanzXML.DocumentElement.ChildNodes.Count - 1].ChildNodes;
                for (int i = 0; i < elemListR.Count; i++)
                {
                    distanzliste.Add(elemListR[i].ChildNodes[elemListR[i].ChildNodes.Count - 1].
                        ChildNodes[elemListR[i].ChildNodes[elemListR[i].ChildNodes.Count - 1].ChildNodes.Count - 1].InnerText);
                }
                return distanzliste;
            }
            catch (System.Exception)
            {
                // Strings already collected are discarded, so callers get either the full list or
                // null and must tell null (failure) apart from an empty list (no entries).
                return null;
            }
        }
    }
}
