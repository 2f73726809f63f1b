// Stand-in for the app's back end servers (price list, services, branches, info pages, London
// spot, price alarms): a small working replacement on 127.0.0.1, not the real servers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace Server
{
    /// <summary>
    /// Serves all of the app's hosts on one port and dispatches by path only. The data files are
    /// read at each request, so an edited price is seen at the next request. Alarms are kept in
    /// alarms.txt in the data folder, one a line: token, Gattung/Stueckelung, operator, target.
    /// </summary>
    public class BackendServer : IDisposable
    {
        public static string DefaultDataFolder { get { return Path.Combine(AppContext.BaseDirectory, "ServerData"); } }

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        private readonly string dataFolder;
        private readonly object alarmLock = new object();
        private HttpListener listener;

        // Zahlen wie "1.834,50" (Preisliste) und "1850,5" (Preisziel der App in de-DE)
        private static readonly NumberFormatInfo DeutschesFormat = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        private static readonly Dictionary<string, string> Dateien = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["/datamanager/getProductData.aspx"] = "Produkte.xml",
            ["/service.xml"] = "Service.xml",
            ["/Niederlassung.xml"] = "Niederlassung.xml",
            ["/infocard.xml"] = "infocard.xml",
        };

        public BackendServer(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public void Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Thread thread = new Thread(Loop) { IsBackground = true, Name = "BackendServer" };
            thread.Start();
        }

        public void Dispose()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        private void Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return; // Dispose
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Answer(context.Response, 500, ex.Message);
                    }
                    catch (Exception)
                    {
                        // the client has gone
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string file;

            if (request.HttpMethod == "GET" && Dateien.TryGetValue(path, out file) && File.Exists(Path.Combine(dataFolder, file)))
            {
                Answer(context.Response, 200, File.ReadAllText(Path.Combine(dataFolder, file)), "text/xml");
            }
            else if (request.HttpMethod == "GET" && path.Equals("/londonspot/getAll.aspx", StringComparison.OrdinalIgnoreCase))
            {
                if (request.QueryString["mode"] == "native")
                    Answer(context.Response, 200, File.ReadAllText(Path.Combine(dataFolder, "LondonSpot.txt")).Trim());
                else
                    Answer(context.Response, 400, "unknown mode");
            }
            else if (request.HttpMethod == "POST" && path.Equals("/appbackend/syncAlarm.aspx", StringComparison.OrdinalIgnoreCase))
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Dictionary<string, string> form = ParseForm(body);
                string token = form.ContainsKey("token") ? form["token"] : "";
                string mode;

                if (form.ContainsKey("data"))
                {
                    string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(form["data"]))).ToLowerInvariant();
                    if (!form.ContainsKey("MD5") || form["MD5"] != md5)
                        Answer(context.Response, 400, "MD5 mismatch");
                    else
                    {
                        SyncAlarms(token, form["data"]);
                        Answer(context.Response, 200, "OK");
                    }
                }
                else if (form.TryGetValue("mode", out mode) && mode == "getDeaktivierteEintraegeForGT3")
                {
                    Answer(context.Response, 200, TakeReachedAlarms(token));
                }
                else
                {
                    Answer(context.Response, 400, "unknown request");
                }
            }
            else
            {
                Answer(context.Response, 404, "not found");
            }
        }

        private static void Answer(HttpListenerResponse response, int status, string text, string type = "text/plain")
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = type + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>application/x-www-form-urlencoded, as WebClient.UploadValues sends it (UTF-8).</summary>
        private static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
            return form;
        }

        public IReadOnlyList<(string Token, string Produkt, string Operator, double Ziel)> Alarms
        {
            get { lock (alarmLock) { return ReadAlarms(); } }
        }

        private string AlarmFile { get { return Path.Combine(dataFolder, "alarms.txt"); } }

        private List<(string Token, string Produkt, string Operator, double Ziel)> ReadAlarms()
        {
            List<(string, string, string, double)> list = new List<(string, string, string, double)>();
            if (!File.Exists(AlarmFile))
                return list;
            foreach (string line in File.ReadAllLines(AlarmFile))
            {
                string[] f = line.Split('\t');
                if (f.Length == 4)
                    list.Add((f[0], f[1], f[2], double.Parse(f[3], CultureInfo.InvariantCulture)));
            }
            return list;
        }

        private void WriteAlarms(List<(string Token, string Produkt, string Operator, double Ziel)> list)
        {
            List<string> lines = new List<string>();
            foreach (var a in list)
                lines.Add(a.Token + "\t" + a.Produkt + "\t" + a.Operator + "\t" + a.Ziel.ToString(CultureInfo.InvariantCulture));
            File.WriteAllLines(AlarmFile, lines);
        }

        /// <summary>
        /// Entries end with "|^", fields split by '|': [0] Gattung/Stueckelung, [7] "gt"/"lt",
        /// [8] e.g. "GT1850,5 €". The token's stored alarms are replaced by these.
        /// </summary>
        private void SyncAlarms(string token, string data)
        {
            var neu = new List<(string Token, string Produkt, string Operator, double Ziel)>();
            foreach (string eintrag in data.Split("|^", StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = eintrag.Split('|');
                string ziel = f[8].Substring(2).Split(' ')[0];
                neu.Add((token, f[0], f[7].ToLowerInvariant(), double.Parse(ziel, NumberStyles.Float, DeutschesFormat)));
            }
            lock (alarmLock)
            {
                var alle = ReadAlarms();
                alle.RemoveAll(a => a.Token == token);
                alle.AddRange(neu);
                WriteAlarms(alle);
            }
        }

        /// <summary>
        /// Answers "Gattung/Stueckelung;" for each alarm of the token whose target the current sell
        /// price has reached, and removes those alarms.
        /// </summary>
        private string TakeReachedAlarms(string token)
        {
            XmlDocument produkte = new XmlDocument();
            produkte.Load(Path.Combine(dataFolder, "Produkte.xml"));
            StringBuilder antwort = new StringBuilder();
            lock (alarmLock)
            {
                var alle = ReadAlarms();
                var bleiben = new List<(string Token, string Produkt, string Operator, double Ziel)>();
                foreach (var a in alle)
                {
                    double? preis = a.Token == token ? Verkaufspreis(produkte, a.Produkt) : null;
                    bool erreicht = preis.HasValue && (a.Operator == "gt" ? preis.Value >= a.Ziel : a.Operator == "lt" && preis.Value <= a.Ziel);
                    if (erreicht)
                        antwort.Append(a.Produkt + ";");
                    else
                        bleiben.Add(a);
                }
                if (bleiben.Count != alle.Count)
                    WriteAlarms(bleiben);
            }
            return antwort.ToString();
        }

        private static double? Verkaufspreis(XmlDocument produkte, string produkt)
        {
            string[] teile = produkt.Split('/');
            int gesucht, stueckelung;
            if (teile.Length != 2 || !int.TryParse(teile[1], out gesucht))
                return null;
            foreach (XmlNode entry in produkte.DocumentElement.ChildNodes)
            {
                if (entry.ChildNodes.Count >= 5 && entry.ChildNodes[0].InnerText == teile[0]
                    && int.TryParse(entry.ChildNodes[1].InnerText, out stueckelung) && stueckelung == gesucht)
                    return double.Parse(entry.ChildNodes[4].InnerText, NumberStyles.Number, DeutschesFormat);
            }
            return null;
        }
    }
}
