/*
 * Turns media file names into show titles and looks up each title's synopsis and poster address in
 * XML fetched from API_URL, caching results locally. The static constructor lets Config.ini
 * replace the host and base URL before any member is first used. ParseName feeds both lookups:
 * synopses are cached as Cache/<name>.wh files and poster URLs in the Images section of
 * Config.ini. The remaining static fields hold shared splash, progress and status state.
 */
using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Drawing.Imaging;
using System.Xml;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace FileClient
{
    public class Config
    {

        public static Config DataBase = new Config();
        public static ArrayList Info = new ArrayList();

        /// <summary>
        /// Base address for the XML lookups, and also the prefix of every poster URL that
        /// PosterImage builds.
        /// </summary>
        public static string API_URL = "http://media-cache.example/cache/";

        public static bool Good2Go = false;
        
        /// <summary>
        /// Config.ini can replace only the first entry.
        /// </summary>
        public static string[] ipaddress = { "media-cache.example", "backup-cache.example" };

        public static Splash splash;
        public static int progress = 0;
        public static string status = "";

        public static string response = string.Empty;
        /// <summary>
        /// Read once, when the type initializes, from the first network interface's IPv4 byte
        /// counter.
        /// </summary>
        public static float totalBytesReceived = NetworkInterface.GetAllNetworkInterfaces()[0].GetIPv4Statistics().BytesReceived;

        // [Server] Host and API_URL in Config.ini, when set, replace the addresses above.
        static Config()
        {
            // Every path here is based on the process's working directory, not the executable's
            // folder.
            IniFile ini = new IniFile(Directory.GetCurrentDirectory() + "/Config.ini");
            string host = ini.IniReadValue("Server", "Host");
            if (!String.IsNullOrEmpty(host))
                ipaddress[0] = host;
            string api = ini.IniReadValue("Server", "API_URL");
            if (!String.IsNullOrEmpty(api))
                API_URL = api;
        }
        
        /// <summary>
        /// Returns the [Path] Path value from Config.ini, or the working directory when that value
        /// is missing or empty.
        /// </summary>
        public static string  RunningDirectory()
        {
            
            string iniPath = Directory.GetCurrentDirectory()+"/Config.ini";
            string d = new IniFile(iniPath).IniReadValue("Path", "Path");
            if (!String.IsNullOrEmpty(d))
            {
                return d;
            }
            else
            {
                return Directory.GetCurrentDirectory();
            }
        }
        public static string ParseName(string FileName)
        {
            // Lazily strips each (), [] or {} group with its leading spaces, then underscores
            // become spaces: "Show [HD] - Ep_Name - 01.mkv" gives "Show - Ep Name - 01.mkv", then
            // "Ep Name".
            string regex = "\\s*?(?:\\(.*?\\)|\\[.*?\\]|\\{.*?\\})";
            string Result = Regex.Replace(FileName, regex, "").Replace("_"," ");
            // Needs at least one '-' in the cleaned name, or the index is -1 and this throws.
            // Takes the second-to-last dash segment, so the extension in the last one is left out
            // and a dot elsewhere is kept: "Mr. Show - Title - 01.mkv" gives " Title ".
            Result = Result.Split('-')[Result.Split('-').Length-2];
            return Result.Trim();
        }
        public static string Synopsis(string FileName)
        {
            string buff = "";
            string Name = ParseName(FileName);
            // The '?' is swapped for a space because Windows file names cannot contain it.
            string cachePath = Directory.GetCurrentDirectory() + "/Cache/" + Name.Replace("?", " ") + ".wh";
            // OpenOrCreate makes an empty file on the first call, so an empty read means the title
            // is not cached yet.
            StreamReader st = new StreamReader(File.Open(cachePath, FileMode.OpenOrCreate));
            buff = st.ReadToEnd();
            st.Close();
            if (buff == "")
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // The URL also drops commas, while the cache file name keeps them.
                string url = API_URL + Name.Replace('?', ' ').Replace(",", "") + ".xml";
                WebRequest w = WebRequest.Create(url);
                WebResponse responce = w.GetResponse();
                doc.Load(responce.GetResponseStream());
                responce.Close();
                buff = doc.GetElementsByTagName("synopsis")[0].InnerText.Replace("<br />", Environment.NewLine);
                // The file opened above may be empty but still exists, so this checks its length
                // and only writes a synopsis over an empty file, in UTF-8 as the reader above
                // expects.
                if (new FileInfo(cachePath).Length <= 0L)
                {
                    File.WriteAllBytes(cachePath, Encoding.UTF8.GetBytes(buff));
                }
            }
            return buff;
        }
        public static string PosterImage(string FileName)
        {
            string buffer = "";
            string Name = ParseName(FileName);
           
            string iniPath = Directory.GetCurrentDirectory()+"/Config.ini";
            // Looks up the title in the Images section, where an empty value means no poster URL
            // is stored yet.
            buffer = new IniFile(iniPath).IniReadValue("Images", Name);
            if (buffer == "")
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                string url = API_URL + Name.Replace("?", " ").Replace(",", "") + ".xml";
                WebRequest w = WebRequest.Create(url);
                WebResponse responce = w.GetResponse();
                doc.Load(responce.GetResponseStream());
                responce.Close();
                buffer = doc.GetElementsByTagName("image")[0].InnerText;
                // Keeps only the last path segment of the image URL and rebases it on API_URL:
                // ".../img/abc.jpg" becomes API_URL + "abc.jpg".
                buffer = API_URL + buffer.Split('/')[buffer.Split('/').Length - 1];
                // Writing the URL back to the Images section lets later calls for the same title
                // skip the request.
                new IniFile(iniPath).IniWriteValue("Images", Name, buffer);
            }
             
                return buffer;
        }
    }
}
