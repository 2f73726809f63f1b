/*
 * Keeps app settings, the start screen and a change time, in an XML file in the Library folder
 * next to Documents. The constructor builds the path and loads the file. A missing file,
 * unreadable XML or a missing element leaves a default document in memory that is not written
 * until setStartScreen saves it. setStartScreen changes both the property and the document, then
 * writes the file.
 */
using System;
using System.IO;
using System.Xml;

namespace Gold_Ticker.Class
{
    public class Settings
    {
        private static string settingsFileName = "CustomAppSettings.xml";
        private XmlDocument xmldoc;
        public string startScreen { get; private set; } = "";
        public string lastChange { get; private set; } = "";
        public string pathLibrary { get; private set; } = "";
        /// <summary>
        /// The full path of the XML file, set once by the constructor.
        /// </summary>
        public string settingsFile = "";

        public Settings()
        {
            string pathFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);      // Documents folder
            pathLibrary = Path.Combine(pathFolder, "..", "Library");
            settingsFile = Path.Combine(pathLibrary, settingsFileName);
            loadData();
        }


        /// <summary>
        /// Loads the XML
        /// </summary>
        public void loadData()
        {
            try
            {
                if (File.Exists(settingsFile) == true)
                {
                    try
                    {
                        xmldoc = new XmlDocument();
                        xmldoc.Load(settingsFile);

                        // SelectSingleNode returns null for a missing element, so the InnerText
                        // access throws and the catch below falls back to the default document.
                        startScreen = xmldoc.SelectSingleNode("/DataSet/Settings/StartScreen").InnerText;
                        lastChange = xmldoc.SelectSingleNode("/DataSet/Settings/LastChange").InnerText;
                    }
                    catch (Exception)
                    {
                        xmldoc = null;
                        startScreen = "";
                        lastChange = "";
                        createDefault();
                    }
                }
                else
                    createDefault();
            }
            catch (Exception)
            {
                createDefault();
            }
        }

        /// <summary>
        /// xmldoc is never null after construction, because loadData always ends with a loaded or
        /// default document. The Library folder is created when it does not exist yet.
        /// </summary>
        public void saveData()
        {
            Directory.CreateDirectory(pathLibrary);
            xmldoc.Save(settingsFile);
        }

        /// <summary>
        /// Creates the XML with default vakues
        /// </summary>
        public void createDefault()
        {
            // Replaces the whole document and writes StartScreen "???" and Favoriten "Keine". The
            // startScreen property is not set to "???"; after a failed load it is "", and when the
            // file is missing it keeps its initial "".
            xmldoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);

            XmlElement root = xmldoc.CreateElement(string.Empty, "DataSet", string.Empty);      // create head
            xmldoc.AppendChild(root);

            xmldoc.InsertBefore(xmldecl, root);

            XmlElement e1 = xmldoc.CreateElement(string.Empty, "Settings", string.Empty);
            root.AppendChild(e1);

            XmlElement e11 = xmldoc.CreateElement(string.Empty, "StartScreen", string.Empty);
            e11.AppendChild(xmldoc.CreateTextNode("???"));
            e1.AppendChild(e11);

            XmlElement e4 = xmldoc.CreateElement(string.Empty, "Favoriten", string.Empty);
            e4.AppendChild(xmldoc.CreateTextNode("Keine"));
            e1.AppendChild(e4);

            XmlElement e99 = xmldoc.CreateElement(string.Empty, "LastChange", string.Empty);
            e99.AppendChild(xmldoc.CreateTextNode(DateTime.Now.ToString("dd MMM HH:mm:ss")));
            e1.AppendChild(e99);
        }

        /// <summary>
        /// Depends on xmldoc having a /DataSet/Settings/StartScreen node, which both a loaded file
        /// and createDefault provide. Each call writes the file at once.
        /// </summary>
        public void setStartScreen(string startScreen)
        {
            this.startScreen = startScreen;
            xmldoc.SelectSingleNode("/DataSet/Settings/StartScreen").InnerText = startScreen;
            saveData();
        }
    }
}
