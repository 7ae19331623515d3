using System;
using System.IO;
using System.Xml;

namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// The program's settings in the XML file CALBELIXLib.config.xml beside the program. A key
    /// such as @"configuration\calbelix\Leihfrist" is the path of its element.
    /// </summary>
    public class Configuration {
        public const string FileName = "CALBELIXLib.config.xml";

        private static Configuration instance;
        private readonly string path;
        private readonly XmlDocument document = new XmlDocument();

        private Configuration(string path) {
            this.path = path;
            document.Load(path);
        }

        public static Configuration Instance {
            get {
                lock (typeof(Configuration)) {
                    if (instance == null) {
                        instance = new Configuration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// The stored text converted to bool, int, decimal or string.
        /// </summary>
        public object Read(string key, DataType type) {
            string text;
            lock (document) {
                text = Find(key).InnerText.Trim();
            }
            switch (type) {
                case DataType.Bool:
                    return Convert.ToBoolean(text);
                case DataType.Int:
                    return Convert.ToInt32(text);
                case DataType.Decimal:
                    return Convert.ToDecimal(text);
                default:
                    return text;
            }
        }

        /// <summary>
        /// Stores the value as text and saves the file.
        /// </summary>
        public void Write(string key, object value) {
            lock (document) {
                Find(key).InnerText = Convert.ToString(value);
                document.Save(path);
            }
        }

        private XmlNode Find(string key) {
            XmlNode node = document.SelectSingleNode(key.Replace('\\', '/'));
            if (node == null) {
                throw new ArgumentException(string.Format("Die Einstellung \"{0}\" fehlt in der Datei \"{1}\".", key, path));
            }
            return node;
        }
    }
}
