/*
 * Holds one process-wide settings object backed by an in-memory XmlDocument, loaded once from a
 * file path derived from the executable's location. Public getters read named entries through
 * ReadValue, or fixed XPath locations through ReadPathValue. Each getter catches every exception
 * and returns a fallback from the string table or a fixed number, so a missing file, node or
 * malformed value never reaches callers. Setters go through WriteValue, WritePathValue or
 * WriteHostList, which create missing elements and change only the in-memory document
 * (SetServiceInstalled(false) removes its entry from that document instead). Nothing
 * reaches disk until SaveDocument is called, and callers obtain the object only through
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;

namespace CertBinding
{
    /// <summary>
    /// 服务器管理器的配置信息类。
    /// 
    /// 可对配置信息进行管理。
    /// </summary>
    public sealed class AppSettings
    {
        /// <summary>
        /// 获取单实例对象。
        /// </summary>
        /// <returns>
        /// 获取到的对象。
        /// </returns>
        public static AppSettings GetInstance()
        {
            // syncRoot serialises the first creation, so concurrent first callers all get the same
            // object; the lock is taken on every call, not only the first.
            lock (syncRoot)
            {
                if (instance == null)
                {
                    instance = new AppSettings();
                }
                return instance;
            }
        }

        /// <summary>
        /// 取得程序集的版本号。
        /// </summary>
        public string GetAssemblyVersion()
        {
            // Loads the file at assemblyPath, built in the constructor, and reports its version;
            // any failure, such as a missing or non-assembly file, yields table string 0 instead.
            try
            {
                Assembly assembly = Assembly.LoadFile(assemblyPath);
                return assembly.GetName().Version.ToString();
            }
            catch
            {
                return Resources.StringTable.GetString0();
            }
        }

        /// <summary>
        /// Like the other string getters, returns the entry's value attribute as stored, or table
        /// string 2 when the root or the entry is missing; an entry without the attribute gives an
        /// empty string, not the fallback.
        /// </summary>
        public string GetHostName()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString1());
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString2();
            }
        }

        /// <summary>
        /// Like every setter, changes only the in-memory document and throws SettingsException when
        /// the root is absent, for instance after a failed load; SaveDocument must be called to
        /// persist.
        /// </summary>
        public void SetHostName(string value)
        {
            this.WriteValue(Resources.StringTable.GetString1(), value);
        }

        public string GetLogPath()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString3());
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString4();
            }
        }

        public void SetLogPath(string value)
        {
            this.WriteValue(Resources.StringTable.GetString3(), value);
        }

        public string GetLogFileName()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString5());
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString6();
            }
        }

        public void SetLogFileName(string value)
        {
            this.WriteValue(Resources.StringTable.GetString5(), value);
        }

        /// <summary>
        /// True only when the stored text equals table string 8 exactly, using case-sensitive
        /// ordinal comparison; any other text, or a read failure, gives false.
        /// </summary>
        public bool IsEnabled()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString7());
                return value.Equals(Resources.StringTable.GetString8());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes table string 8 or 9, so a value written here reads back through IsEnabled as the
        /// same bool.
        /// </summary>
        public void SetEnabled(bool value)
        {
            this.WriteValue(Resources.StringTable.GetString7(), value ? Resources.StringTable.GetString8() : Resources.StringTable.GetString9());
        }

        public int GetPort()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString10());
                // A parse failure falls to the catch: for "abc" or an overflowing "99999999999"
                // the result is 80, the same as for a missing entry; negative numbers and 0 parse
                // and are returned unchanged.
                return int.Parse(value);
            }
            catch
            {
                return 80;
            }
        }

        public void SetPort(int value)
        {
            this.WriteValue(Resources.StringTable.GetString10(), value.ToString());
        }

        public string GetDefaultAddress()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString11());
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString12();
            }
        }

        public void SetDefaultAddress(string value)
        {
            this.WriteValue(Resources.StringTable.GetString11(), value);
        }

        public string GetSiteDirectory()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString13());
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString14();
            }
        }

        public void SetSiteDirectory(string value)
        {
            this.WriteValue(Resources.StringTable.GetString13(), value);
        }

        public int GetAdminPort()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString15());
                return int.Parse(value);
            }
            catch
            {
                // Fallback admin port when the entry is missing or not a valid int.
                return 8025;
            }
        }

        public void SetAdminPort(int value)
        {
            this.WriteValue(Resources.StringTable.GetString15(), value.ToString());
        }

        public int GetMaxConnections()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString16());
                return int.Parse(value);
            }
            catch
            {
                // 0 is returned for missing or unparsable entries, so callers cannot tell that
                // case from a stored 0.
                return 0;
            }
        }

        public void SetMaxConnections(int value)
        {
            this.WriteValue(Resources.StringTable.GetString16(), value.ToString());
        }

        public string GetPassword()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString17());
                // The stored text is passed to encoder.Decode before being returned; if either the read
                // or that call throws, table string 18 is returned.
                value = encoder.Decode(value);
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString18();
            }
        }

        public void SetPassword(string value)
        {
            // Stores the result of encoder.Encode, not the plain argument; GetPassword applies
            // encoder.Decode to whatever is stored.
            this.WriteValue(Resources.StringTable.GetString17(), encoder.Encode(value));
        }

        public string GetRootDirectory()
        {
            try
            {
                string value = ReadValue(Resources.StringTable.GetString19());
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString20();
            }
        }

        public void SetRootDirectory(string value)
        {
            this.WriteValue(Resources.StringTable.GetString19(), value);
        }

        /// <summary>
        /// Tests only that the entry exists and can be read; its stored text is ignored.
        /// </summary>
        public bool IsServiceInstalled()
        {
            try
            {
                ReadValue(Resources.StringTable.GetString21());
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void SetServiceInstalled(bool value)
        {
            // true writes table string 22, so IsServiceInstalled returns true; false removes the
            // entry, so it returns false.
            if (value)
            {
                this.WriteValue(Resources.StringTable.GetString21(), Resources.StringTable.GetString22());
            }
            else
            {
                XmlNode root = document.SelectSingleNode(Resources.StringTable.GetString29());
                XmlNode entry = root == null ? null : root.SelectSingleNode(string.Format(Resources.StringTable.GetString31(), Resources.StringTable.GetString21()));
                if (entry != null)
                {
                    root.RemoveChild(entry);
                }
            }
        }

        public string GetEncryptionKey()
        {
            try
            {
                // Returns what encoder.GetEncodingKey yields, or table string 23 if it throws.
                return encoder.GetEncodingKey();
            }
            catch
            {
                return Resources.StringTable.GetString23();
            }
        }

        public string GetErrorLogFile()
        {
            try
            {
                // Reads the value attribute of the child element under the node at the XPath in
                // table string 40, not a named entry; table string 24 is the fallback, shared with
                // GetAccessLogFile and the second DefaultValues entry.
                string value = ReadErrorLogPath();
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString24();
            }
        }

        /// <summary>
        /// Writes to the same location GetErrorLogFile reads, creating the child element if absent.
        /// </summary>
        public void SetErrorLogFile(string value)
        {
            SetErrorLogPath(value);
        }

        public string GetAccessLogFile()
        {
            try
            {
                // Same scheme as GetErrorLogFile, but at the XPath in table string 41.
                string value = ReadAccessLogPath();
                return value;
            }
            catch
            {
                return Resources.StringTable.GetString24();
            }
        }

        public void SetAccessLogFile(string value)
        {
            SetAccessLogPath(value);
        }

        public List<string> GetHostList()
        {
            try
            {
                // ReadHostList already returns an empty list when the list node is missing; the
                // catch covers any other exception thrown while reading.
                return ReadHostList();
            }
            catch
            {
                return new List<string>();
            }
        }

        public void SetHostList(List<string> value)
        {
            // Replaces every host in the list node; a null list throws NullReferenceException from
            // WriteHostList's loop, not SettingsException.
            WriteHostList(value);
        }
        /// <summary>
        /// Stays empty if the constructor's load fails; every read then falls back to defaults and
        /// every write throws SettingsException.
        /// </summary>
        private System.Xml.XmlDocument document = new System.Xml.XmlDocument();
        /// <summary>
        /// Built during field initialisation, before the constructor body runs, with the same table
        /// string that the constructor substitutes into the file name.
        /// </summary>
        private ValueEncoder encoder = new ValueEncoder(Resources.StringTable.GetString25());

        /// <summary>
        /// 服务器管理器的设置类的构造函数。
        /// </summary>
        private AppSettings()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            string fileName = Path.GetFileNameWithoutExtension(location);
            // Replaces the executable's file-name stem with table string 25 in the file name
            // alone, so the folder, even one named like the tool, stays. The extension is kept,
            // and GetAssemblyVersion loads the result.
            assemblyPath = Path.Combine(Path.GetDirectoryName(location), Path.GetFileName(location).Replace(fileName, Resources.StringTable.GetString25()));
            // The settings file path is that assembly path with table string 26 appended.
            configPath = assemblyPath + Resources.StringTable.GetString26();
            try
            {
                // Load failures are swallowed so construction, and therefore GetInstance, always
                // succeeds; the document then stays empty.
                LoadDocument();
            }
            catch { }
        }

        /// <summary>
        /// 读取配置信息。
        /// </summary>
        ///
        /// <exception cref="SettingsException">
        /// 可能与文件读取有关。
        /// </exception>
        private void LoadDocument()
        {
            try
            {
                document.Load(configPath);
            }
            catch (Exception ex)
            {
                // Only the original message text is kept, prefixed with table string 27; the
                // original exception is not attached as an inner exception.
                throw new SettingsException(Resources.StringTable.GetString27() + ex.Message);
            }
        }

        /// <summary>
        /// 保存配置信息。
        /// </summary>
        public void SaveDocument()
        {
            try
            {
                // Writes the whole in-memory document, including changes from every setter since
                // the last save, over the file at configPath.
                document.Save(configPath);
            }
            catch (Exception ex)
            {
                throw new SettingsException(Resources.StringTable.GetString28() + ex.Message);
            }
        }

        /// <summary>
        /// 从配置信息中读出数据
        /// </summary>
        ///
        /// <param name="name">
        /// 数据名
        /// </param>
        ///
        /// <exception cref="SettingsException">
        /// 该项信息没有找到时抛出
        /// </exception>
        private string ReadValue(string name)
        {
            // The root is located by the XPath in table string 29; its absence is reported with
            // its own message, separate from a missing entry.
            XmlNode root = document.SelectSingleNode(Resources.StringTable.GetString29());
            if (root == null)
            {
                throw new SettingsException(Resources.StringTable.GetString30());
            }

            try
            {
                // The entry is selected by an XPath built from the format in table string 31 with
                // name inserted; a missing entry leaves element null, so GetAttribute throws and
                // the catch turns that into SettingsException naming the entry.
                XmlElement element = (XmlElement)root.SelectSingleNode(string.Format(Resources.StringTable.GetString31(), name));
                // GetAttribute returns an empty string, not null, when the element lacks the
                // attribute, so that case is returned as a value rather than thrown.
                string attr = element.GetAttribute(Resources.StringTable.GetString32());
                return attr;
            }
            catch
            {
                throw new SettingsException(string.Format(Resources.StringTable.GetString33(), name));
            }
        }

        /// <summary>
        /// 将数据写入配置信息
        /// </summary>
        ///
        /// <param name="name">
        /// 数据名
        /// </param>
        ///
        /// <param name="value">
        /// 数据值
        /// </param>
        ///
        /// <exception cref="SettingsException">
        /// 写入时发生异常时抛出
        /// </exception>
        private void WriteValue(string name, string value)
        {
            XmlNode root = document.SelectSingleNode(Resources.StringTable.GetString29());
            if (root == null)
            {
                throw new SettingsException(Resources.StringTable.GetString30());
            }

            try
            {
                XmlElement element = (XmlElement)root.SelectSingleNode(string.Format(Resources.StringTable.GetString31(), name));
                // New entries carry the name under attribute string 35 and the value under
                // attribute string 32, and are appended as the root's last child; existing entries
                // keep their position and only their value changes.
                if (element == null)
                {
                    element = document.CreateElement(Resources.StringTable.GetString34());
                    element.SetAttribute(Resources.StringTable.GetString35(), name);
                    element.SetAttribute(Resources.StringTable.GetString32(), value);
                    root.AppendChild(element);
                }
                else
                {
                    element.SetAttribute(Resources.StringTable.GetString32(), value);
                }
            }
            catch
            {
                // Any failure, including a matched node that is not an element, is reported with
                // the entry name and the intended value.
                throw new SettingsException(string.Format(Resources.StringTable.GetString36(), name, value));
            }
        }

        /// <summary>
        /// 查询对应路径的值
        /// </summary>
        private string ReadPathValue(string path)
        {
            // Unlike ReadValue, the caller supplies a full XPath, and the value sits on a child
            // element named by table string 38.
            XmlNode node = document.SelectSingleNode(path);
            if (node == null)
            {
                throw new SettingsException(string.Format(Resources.StringTable.GetString37(), path));
            }

            try
            {
                // A missing child leaves element null, so GetAttribute throws and the catch
                // reports it without the path.
                XmlElement element = (XmlElement)node.SelectSingleNode(Resources.StringTable.GetString38());
                string result = element.GetAttribute(Resources.StringTable.GetString32());
                return result;
            }
            catch
            {
                throw new SettingsException(Resources.StringTable.GetString39());
            }
        }

        private string ReadErrorLogPath()
        {
            return ReadPathValue(Resources.StringTable.GetString40());
        }

        private string ReadAccessLogPath()
        {
            return ReadPathValue(Resources.StringTable.GetString41());
        }

        /// <summary>
        /// 写入对应路径的值
        /// </summary>
        private void WritePathValue(string path, string value)
        {
            XmlNode node = document.SelectSingleNode(path);
            if (node == null)
            {
                throw new SettingsException(string.Format(Resources.StringTable.GetString42(), path));
            }

            try
            {
                XmlElement element = (XmlElement)node.SelectSingleNode(Resources.StringTable.GetString38());
                if (element == null)
                {
                    // A missing child is created with the same name used for lookup, so a later
                    // ReadPathValue on this path finds it.
                    element = document.CreateElement(Resources.StringTable.GetString38());
                    element.SetAttribute(Resources.StringTable.GetString32(), value);
                    node.AppendChild(element);
                }
                else
                {
                    element.SetAttribute(Resources.StringTable.GetString32(), value);
                }
            }
            catch
            {
                throw new SettingsException(string.Format(Resources.StringTable.GetString43(), path, value));
            }
        }

        private void SetErrorLogPath(string value)
        {
            WritePathValue(Resources.StringTable.GetString40(), value);
        }

        private void SetAccessLogPath(string value)
        {
            WritePathValue(Resources.StringTable.GetString41(), value);
        }

        private List<string> ReadHostList()
        {
            List<string> result = new List<string>();
            XmlNode listNode = document.SelectSingleNode(Resources.StringTable.GetString44());

            // A missing list node yields an empty list rather than an exception.
            if (listNode == null) return result;

            // Only children named by table string 34 are read, in document order; other nodes such
            // as comments or differently named elements are skipped, and duplicate values are
            // kept.
            foreach (XmlNode child in listNode.ChildNodes)
            {
                if (child.Name == Resources.StringTable.GetString34())
                {
                    XmlElement element = (XmlElement)child;
                    result.Add(element.GetAttribute(Resources.StringTable.GetString32()));
                }
            }

            return result;
        }

        private void WriteHostList(List<string> hosts)
        {
            XmlNode listNode = document.SelectSingleNode(Resources.StringTable.GetString44());
            // An absent list node is created in two steps. An element named by table string 46 is
            // appended under the node at table string 45. Then a node named by table string 48, in
            // namespace table string 52, is appended under the node at table string 51 and becomes
            // listNode. If either parent is missing, the AppendChild call throws and becomes
            // SettingsException.
            if (listNode == null)
            {
                try
                {
                    listNode = document.SelectSingleNode(Resources.StringTable.GetString45());
                    XmlElement element = document.CreateElement(Resources.StringTable.GetString46());
                    element.SetAttribute(Resources.StringTable.GetString47(), Resources.StringTable.GetString48());
                    element.SetAttribute(Resources.StringTable.GetString49(), Resources.StringTable.GetString50());
                    listNode.AppendChild(element);

                    XmlNode parent = document.SelectSingleNode(Resources.StringTable.GetString51());
                    listNode = document.CreateNode(XmlNodeType.Element, Resources.StringTable.GetString48(), Resources.StringTable.GetString52());
                    parent.AppendChild(listNode);

                }catch
                {
                    throw new SettingsException(Resources.StringTable.GetString53());
                }

            }
            // RemoveAll clears both the child nodes and the attributes of the list node, so the
            // loop rebuilds it from hosts alone, keeping their order and duplicates; an empty list
            // leaves it empty.
            listNode.RemoveAll();

            // A null hosts list throws NullReferenceException here, outside any try.
            foreach (string host in hosts)
            {
                try
                {
                    XmlElement element = document.CreateElement(Resources.StringTable.GetString34());
                    element.SetAttribute(Resources.StringTable.GetString32(), host);
                    listNode.AppendChild(element);
                }
                catch
                {
                    throw new SettingsException(string.Format(Resources.StringTable.GetString54(), host));
                }
            }
        }
        /// <summary>
        /// Created lazily by GetInstance under syncRoot.
        /// </summary>
        private static AppSettings instance = null;
        private static readonly object syncRoot = new object();
        public const string ProductName = "Net2WebServer";
        public const string ErrorTag = "ERROR";
        /// <summary>
        /// Five table strings exposed statically; the second equals the fallback of GetErrorLogFile
        /// and GetAccessLogFile.
        /// </summary>
        public static string[] DefaultValues = new string[] { Resources.StringTable.GetString55(), Resources.StringTable.GetString24(), Resources.StringTable.GetString56(), Resources.StringTable.GetString57(), Resources.StringTable.GetString58() };
        /// <summary>
        /// Set once in the constructor; GetAssemblyVersion loads from it, and configPath is derived
        /// from it.
        /// </summary>
        private string assemblyPath;

        /// <summary>
        /// 当前配置信息的路径。
        /// </summary>
        private string configPath;
    }
}
