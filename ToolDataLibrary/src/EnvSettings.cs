/*
 * Keeps the settings file path and one shared SystemDataToolDataManaging object in static fields,
 * and loads or saves them as XML. Initialize must run first: it sets the path and creates the
 * settings object that both ToolDataManagingReadSetting and ToolDataManagingWriteSetting
 * dereference. Reading walks the root's child elements and hands the one named System to ReadXML,
 * then points LogFile at the log directory read from it. Writing emits a ToolDataManaging root and
 * lets WriteXML write the System section. Every value is kept as the raw element text, so callers
 * parse numbers and flags themselves.
 */
using System;
using System.Xml;
using System.IO;

namespace ToolDataLibrary
{
    /// <summary>
    /// 環境設定情報
    /// </summary>
    public static class EnvSettings
    {
        #region ◆メンバ変数群◆

        /// <summary>
        /// 設定ファイル
        /// </summary>
        public static string ENV_SETTINGS_FILE = "HuskieToolDataManagingSystemSetting.xml";
        /// <summary>
        /// 環境設定ファイルパス
        /// </summary>
        private static string m_sFilePath;
        /// <summary>
        /// Shared settings object; null until one of the Initialize overloads runs, and replaced by
        /// a fresh one on every Initialize call.
        /// </summary>
        private static SystemDataToolDataManaging m_clsSystemDataToolData;

        #endregion

        #region◆プロパティ群◆

        /// <summary>
        /// 環境設定ファイルパス
        /// </summary>
        public static string FilePath
        {
            get { return m_sFilePath; }
            set { m_sFilePath = value; }
        }

        /// <summary>
        /// システムデータ
        /// </summary>
        public static SystemDataToolDataManaging SystemDataToolData
        {
            get { return m_clsSystemDataToolData; }
            // Assigning a different object here changes what the next read fills and what the next
            // write saves.
            set { m_clsSystemDataToolData = value; }
        }

        #endregion

        #region◆コンストラクタ群◆
       
        #endregion

        #region◆メソッド群◆

        #region -機　能- 環境設定ファイル読み込み
        /// <summary>
        /// 環境設定ファイル読み込み
        /// </summary>
        public static bool ToolDataManagingReadSetting()
        {
            // Returns true only when the file was loaded and walked; any failure, such as a
            // missing file or malformed XML, is logged and yields false, and the settings keep the
            // values they already had.
            bool bResult = false;           
            XmlDocument doc = new XmlDocument();
            string strErrMsg;

            try
            {
                // The root element's name is not checked, so any well-formed file whose root has a
                // System child is accepted.
                doc.Load(FilePath);

                //ドキュメントツリーのルートノードを取得します 
                XmlElement root = doc.DocumentElement;

                // 直下
                System.Collections.IEnumerator ienum = root.GetEnumerator();
                // Only direct children of the root are visited here; the elements below System are
                // handled by ReadXML.
                while (ienum.MoveNext())
                {
                    XmlNode node = (XmlNode)ienum.Current;
                    // Only children that have child nodes are considered; an empty System element
                    // is skipped and leaves every setting at its current value.
                    if (node.HasChildNodes)
                    {
                        switch (node.Name)
                        {
                            case "System":
                                // If several System elements appear, each is read in turn and
                                // later values overwrite earlier ones.
                                m_clsSystemDataToolData.ReadXML(node);
                                break;
                        }
                    }
                }

                // The log directory is applied only after the file is read, so the SysLogFileDir
                // from the file, or the constructor default when the file omits it, takes effect.
                bResult = true;

                //ログファイル初期設定
                LogFile.Initialize(m_clsSystemDataToolData.SysLogFileDir);
            }
            catch (Exception ex)
            {
                //ログファイル初期設定
                LogFile.Initialize(m_clsSystemDataToolData.SysLogFileDir);

                // LogFile was initialized just above with whatever directory the settings hold at
                // this point, usually the constructor default, so this error entry has a directory
                // to go to.
                strErrMsg = string.Format("{0} {1}", "Cannot read config file.", ex.Message);
                LogFile.SysLogWrite(strErrMsg, LogFile.LogType.Err);
            }

            return bResult;
        }
        #endregion

        #region - 機能 環境設定ファイル書き込み
        /// <summary>
        /// 環境設定ファイル書き込み
        /// </summary>
        public static bool ToolDataManagingWriteSetting()
        {
            // Overwrites the file at FilePath with the current settings; returns true on success,
            // and on failure logs the error and returns false.
            bool bResult = false;
            XmlTextWriter writer = null;

            try
            {
                // XmlTextWriter creates or truncates the file, so a failure part-way through can
                // leave it incomplete.
                writer = new XmlTextWriter(FilePath, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                // Passing true adds standalone="yes" to the XML declaration.
                writer.WriteStartDocument(true);

                //ドキュメントツリーのルートノードを書く 
                writer.WriteStartElement("ToolDataManaging");

                //システム設定を書く
                m_clsSystemDataToolData.WriteXML(writer);

                // WriteXML leaves its System element open, so this call closes System, not the
                // ToolDataManaging root.
                writer.WriteEndElement();
                bResult = true;
            }
            catch (Exception ex)
            {
                string strErrMsg = string.Format("{0} {1}", "Cannot write config file.", ex.Message);
                LogFile.SysLogWrite(strErrMsg, LogFile.LogType.Err);
                bResult = false;
            }
            finally
            {
                // The writer is closed in finally so the file handle is released even when writing
                // failed.
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }

            return bResult;
        }
        #endregion

        #region -機　能- 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        static public void Initialize()
        {
            // Default setup: the settings file sits next to the running executable, and the
            // settings object is reset to its defaults.
            m_sFilePath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\" + ENV_SETTINGS_FILE;
            m_clsSystemDataToolData = new SystemDataToolDataManaging();
        }
        #endregion

        #region -機　能- 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sFilePath">環境設定ファイルパス</param>
        static public void Initialize(string sFilePath)
        {
            // Same as the parameterless overload but with an explicit path; nothing checks that
            // the file exists until a read or write is attempted.
            m_sFilePath = sFilePath;
            m_clsSystemDataToolData = new SystemDataToolDataManaging();
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// システム環境設定
    /// </summary>
    public class SystemDataToolDataManaging
    {
        #region ◆メンバ変数群◆



        #endregion

        #region◆プロパティ群◆

        /// <summary>
        /// システムログファイルの保存ディレクトリ
        /// </summary>
        public string SysLogFileDir
        {
            get { return m_sysLogFileDir; }
            set { m_sysLogFileDir = value; }
        }
        /// <summary>
        /// Backing field for SysLogFileDir; given a default path by the constructor and replaced by
        /// the file's value when the file has one.
        /// </summary>
        private string m_sysLogFileDir;

        /// <summary>
        /// 検索タイミング
        /// </summary>
        public string SearchPeriod
        {
            get { return m_SearchPeriod; }
            set { m_SearchPeriod = value; }
        }
        /// <summary>
        /// This and the remaining settings start as null and stay null unless the file provides
        /// them; all are raw strings with no parsing or range check.
        /// </summary>
        private string m_SearchPeriod;

        /// <summary>
        /// 書き込みウェイトタイミング
        /// </summary>
        public string WriteDelayTime
        {
            get { return m_WriteDelayTime; }
            set { m_WriteDelayTime = value; }
        }
        private string m_WriteDelayTime;

        /// <summary>
        /// 読み取りウェイトタイミング
        /// </summary>
        public string ReadDelayTime
        {
            get { return m_ReadDelayTime; }
            set { m_ReadDelayTime = value; }
        }
        private string m_ReadDelayTime;

        /// <summary>
        /// シリアル番号のパス
        /// </summary>
        public string SerialNoItem
        {
            get { return m_SerialNoItem; }
            set { m_SerialNoItem = value; }
        }
        private string m_SerialNoItem;

        /// <summary>
        /// デバイスタイプのパス
        /// </summary>
        public string DeviceTypeItem
        {
            get { return m_DeviceTypeItem; }
            set { m_DeviceTypeItem = value; }
        }
        private string m_DeviceTypeItem;

        /// <summary>
        /// カウンター値のパス
        /// </summary>
        public string CounterValueItem
        {
            get { return m_CounterValueItem; }
            set { m_CounterValueItem = value; }
        }
        private string m_CounterValueItem;

        /// <summary>
        /// ロット
        /// </summary>
        public string LotNoItem
        {
            get { return m_LotNoItem; }
            set { m_LotNoItem = value; }
        }
        private string m_LotNoItem;

        /// <summary>
        /// 最大ペアリング数
        /// </summary>
        public string MaxPairingDeviceItem
        {
            get { return m_MaxPairingDeviceItem; }
            set { m_MaxPairingDeviceItem = value; }
        }
        /// <summary>
        /// Read from and written to an element named MaxPairingDevice, not MaxPairingDeviceItem.
        /// </summary>
        private string m_MaxPairingDeviceItem;
        
        /// <summary>
        /// デバイス検索用フィルター
        /// </summary>
        public string SearchDeviceFilterItem
        {
            get { return m_SearchDeviceFilterItem; }
            set { m_SearchDeviceFilterItem = value; }
        }
        /// <summary>
        /// After a read this holds null, never an empty string; the element in the file is named
        /// SearchDeviceFilter.
        /// </summary>
        private string m_SearchDeviceFilterItem;

        /// <summary>
        /// モード 0:通常 1:パスワード認証
        /// </summary>
        public string FuncMode
        {
            get { return m_FuncMode; }
            set { m_FuncMode = value; }
        }
        /// <summary>
        /// Holds the element text unchanged; nothing here checks that it is one of the listed
        /// values.
        /// </summary>
        private string m_FuncMode;

        /// <summary>
        /// 暗号化したキー情報
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        /// <summary>
        /// Carries whatever text the Password element holds; this class neither encrypts nor
        /// decrypts it.
        /// </summary>
        private string m_Password;

        /// <summary>
        /// 暗号化したシリアル番号を特定する鍵情報
        /// </summary>
        public string SerialNoPassItem
        {
            get { return m_SerialNoPassItem; }
            set { m_SerialNoPassItem = value; }
        }
        private string m_SerialNoPassItem;

        /// <summary>
        /// 暗号化したデバイスタイプを特定する鍵情報
        /// </summary>
        public string DeviceTypePassItem
        {
            get { return m_DeviceTypePassItem; }
            set { m_DeviceTypePassItem = value; }
        }
        private string m_DeviceTypePassItem;

        /// <summary>
        /// 暗号化したカウンター値を特定する鍵情報
        /// </summary>
        public string CounterValuePassItem
        {
            get { return m_CounterValuePassItem; }
            set { m_CounterValuePassItem = value; }
        }
        private string m_CounterValuePassItem;

        /// <summary>
        /// 暗号化したロット情報を特定する鍵情報
        /// </summary>
        public string LotNoPassItem
        {
            get { return m_LotNoPassItem; }
            set { m_LotNoPassItem = value; }
        }
        private string m_LotNoPassItem;

        /// <summary>
        /// 暗号化した変換係数1情報を特定する鍵情報
        /// </summary>
        public string Coeff1PassItem
        {
            get { return m_Coeff1PassItem; }
            set { m_Coeff1PassItem = value; }
        }
        private string m_Coeff1PassItem;

        /// <summary>
        /// 暗号化した変換係数2情報を特定する鍵情報
        /// </summary>
        public string Coeff2PassItem
        {
            get { return m_Coeff2PassItem; }
            set { m_Coeff2PassItem = value; }
        }
        private string m_Coeff2PassItem;

        /// <summary>
        /// 暗号化した変換係数3情報を特定する鍵情報
        /// </summary>
        public string Coeff3PassItem
        {
            get { return m_Coeff3PassItem; }
            set { m_Coeff3PassItem = value; }
        }
        private string m_Coeff3PassItem;

        /// <summary>
        /// 自動読み込み 0:OFF 1:ON
        /// </summary>
        public string AutoReading
        {
            get { return m_AutoReading; }
            set { m_AutoReading = value; }
        }
        private string m_AutoReading;
        
        #endregion

        #region◆コンストラクタ群◆
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SystemDataToolDataManaging()
        {
            // Only the log directory receives a default, so a file without SysLogFileDir keeps
            // that path.
            Initialize();
        }

        #endregion

        #region◆メソッド群◆

        #region -機　能- 初期化処
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            //ログファイル保存場所
            m_sysLogFileDir = @"C:\HuskieToolDataManagingSystem\Log";
        }
        #endregion

        #region - 機能 XMLファイル読み込み
        /// <summary>
        /// XMLファイル読み込み
        /// </summary>
        public bool ReadXML(XmlNode node)
        {
            // Fills the properties from the child elements of the System node and returns true;
            // any exception reaches the caller instead of a false result.
            bool bResult = false;

            try
            {
                // Children are taken in document order, so if an element name repeats, the last
                // occurrence wins.
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode childNode = node.ChildNodes[i];
                    // Non-element children such as comments, text and whitespace are skipped.
                    if (childNode.NodeType == XmlNodeType.Element)
                    {
                        switch (childNode.Name)
                        {
                            case "SysLogFileDir":
                                {
                                    // An empty SysLogFileDir element sets the directory to an
                                    // empty string, replacing the default.
                                    m_sysLogFileDir = childNode.InnerText;
                                    break;
                                }
                            case "SearchPeriod":
                                {
                                    this.SearchPeriod = childNode.InnerText;
                                    break;
                                }
                            case "WriteDelayTime":
                                {
                                    this.WriteDelayTime = childNode.InnerText;
                                    break;
                                }
                            case "ReadDelayTime":
                                {
                                    this.ReadDelayTime = childNode.InnerText;
                                    break;
                                }
                            case "SerialNoItem":
                                {
                                    this.SerialNoItem = childNode.InnerText;
                                    break;
                                }
                            case "DeviceTypeItem":
                                {
                                    this.DeviceTypeItem = childNode.InnerText;
                                    break;
                                }
                            case "CounterValueItem":
                                {
                                    this.CounterValueItem = childNode.InnerText;
                                    break;
                                }
                            case "LotNoItem":
                                {
                                    this.LotNoItem = childNode.InnerText;
                                    break;
                                }
                            case "MaxPairingDevice":
                                {
                                    this.MaxPairingDeviceItem = childNode.InnerText;
                                    break;
                                }
                            case "SearchDeviceFilter":
                                {
                                    this.SearchDeviceFilterItem = childNode.InnerText;
                                    // An empty element becomes null, matching WriteXML, which
                                    // omits the element when the value is null or empty.
                                    if (this.SearchDeviceFilterItem == "")
                                    {
                                        this.SearchDeviceFilterItem = null;
                                    }
                                    break;
                                }
                            case "FuncMode":
                                {
                                    this.FuncMode = childNode.InnerText;
                                    break;
                                }
                            case "Password":
                                {
                                    this.Password = childNode.InnerText;
                                    break;
                                }
                            case "SerialNoPassItem":
                                {
                                    this.SerialNoPassItem = childNode.InnerText;
                                    break;
                                }
                            case "DeviceTypePassItem":
                                {
                                    this.DeviceTypePassItem = childNode.InnerText;
                                    break;
                                }
                            case "CounterValuePassItem":
                                {
                                    this.CounterValuePassItem = childNode.InnerText;
                                    break;
                                }
                            case "LotNoPassItem":
                                {
                                    this.LotNoPassItem = childNode.InnerText;
                                    break;
                                }
                            case "Coeff1PassItem":
                                {
                                    this.Coeff1PassItem = childNode.InnerText;
                                    break;
                                }
                            case "Coeff2PassItem":
                                {
                                    this.Coeff2PassItem = childNode.InnerText;
                                    break;
                                }
                            case "Coeff3PassItem":
                                {
                                    this.Coeff3PassItem = childNode.InnerText;
                                    break;
                                }
                            case "AutoReading":
                                {
                                    this.AutoReading = childNode.InnerText;
                                    break;

                                }
                            // Unknown element names are ignored and not kept, so the next write
                            // drops them from the file.
                            default:
                                {
                                    break;
                                }
                        }
                    }
                }

                //終了
                bResult = true;
            }
            catch (Exception ex)
            {
                // Rethrows to ToolDataManagingReadSetting, whose catch logs the message and
                // returns false.
                throw ex;
            }

            return bResult;
        }
        #endregion

        #region - 機能 XMLファイル書き込み
        /// <summary>
        /// XMLファイル書き込み
        /// </summary>
        public bool WriteXML(XmlWriter writer)
        {
            // Writes one System element with a child per setting in a fixed order, while ReadXML
            // accepts any order; returns true or lets the writer's exception propagate.
            bool bResult = false;

            try
            {
                // This element is opened but not closed here; the caller's WriteEndElement closes
                // it, so WriteXML must be followed by exactly that call.
                writer.WriteStartElement("System");
                writer.WriteElementString("SysLogFileDir", m_sysLogFileDir);
                // A null property is written as an empty element, which ReadXML reads back as an
                // empty string, so null settings become empty after a save and a load.
                writer.WriteElementString("SearchPeriod", this.SearchPeriod);
                writer.WriteElementString("WriteDelayTime", this.WriteDelayTime);
                writer.WriteElementString("ReadDelayTime", this.ReadDelayTime);
                writer.WriteElementString("SerialNoItem", this.SerialNoItem);
                writer.WriteElementString("DeviceTypeItem", this.DeviceTypeItem);
                writer.WriteElementString("CounterValueItem", this.CounterValueItem);
                writer.WriteElementString("LotNoItem", this.LotNoItem);
                writer.WriteElementString("MaxPairingDevice", this.MaxPairingDeviceItem);
                // Only this setting is omitted when null or empty; reading a file without it
                // leaves the property at its current value, which is null on a fresh object.
                if (this.SearchDeviceFilterItem != null && this.SearchDeviceFilterItem != "")
                {
                    writer.WriteElementString("SearchDeviceFilter", this.SearchDeviceFilterItem);
                }
                writer.WriteElementString("FuncMode", this.FuncMode);
                writer.WriteElementString("Password", this.Password);
                writer.WriteElementString("SerialNoPassItem", this.SerialNoPassItem);
                writer.WriteElementString("DeviceTypePassItem", this.DeviceTypePassItem);
                writer.WriteElementString("CounterValuePassItem", this.CounterValuePassItem);
                writer.WriteElementString("LotNoPassItem", this.LotNoPassItem);

                writer.WriteElementString("Coeff1PassItem", this.Coeff1PassItem);
                writer.WriteElementString("Coeff2PassItem", this.Coeff2PassItem);
                writer.WriteElementString("Coeff3PassItem", this.Coeff3PassItem);

                writer.WriteElementString("AutoReading", this.AutoReading);

                bResult = true;
            }
            catch (Exception ex)
            {
                // Rethrows to ToolDataManagingWriteSetting, which logs the message, returns false
                // and closes the writer.
                throw ex;
            }

            return bResult;
        }
        #endregion
        #endregion
    }
}
