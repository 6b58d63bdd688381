/*
 * Writes timestamped lines to one log file per day, kept under the configured directory as
 * yyyy/MM/syslog_yyyyMMdd.log. Initialize sets the directory and the host name. On every call,
 * SysLogWrite checks the cached path and goes through SysLogCreate to create the day's file when
 * the path is empty, the file is missing or the date in its name is not today; only then does it
 * append. The cached path in m_sysLogFilePath is shared by all methods, and SysLogDelete and
 * IsSysLogFileNameOk act on whatever file it names.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace ToolDataLibrary
{
    /// <summary>
    /// ログクラス
    /// </summary>
    public static class LogFile
    {
        #region◆メンバ変数群◆

        public const string SYS_LOG_NAME = "syslog_";

        #endregion

        #region◆プロパティ群◆
        /// <summary>
        /// パス文字列
        /// </summary>
        public static string SysLogFileDir
        {
            get { return m_sysLogFileDir; }
            set { m_sysLogFileDir = value; }
        }
        private static string m_sysLogFileDir;
        /// <summary>
        /// Full path of the current day's file; null until SysLogCreate, SysLogDelete or
        /// SysLogWrite sets it, and kept across calls until the date changes.
        /// </summary>
        private static string m_sysLogFilePath;
        #endregion

        public enum LogType
        {
            Info,
            Err,
            Warning,
            None
        }

        /// <summary>
        /// ホスト名
        /// </summary>
        private static string HostName;

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize(string syslogDir)
        {
            m_sysLogFileDir = syslogDir;
			// The host name is captured once here; the first SysLogWrite overload writes it on
			// every line, and leaves that field empty if Initialize was never called.
			HostName = Environment.MachineName;
			Debug.WriteLine("Host=" + HostName);
        }

        /// <summary>
        /// システムログ作成
        /// ファイルが存在する場合は、何もしない
        /// ファイルが存在しない場合は、ファイルを作る
        /// </summary>
        public static bool SysLogCreate()
        {
            //ログファイルの生成
            DateTime dtNow = DateTime.Now;
            //ログファイルのパスを作る。ログファイルを置くディレクトリにファイル名をつける。
            //フォルダーを作る。
            string sLogSubFileDir = Path.Combine(m_sysLogFileDir, dtNow.ToString("yyyy"));
            // These path steps run before the try, so a null directory, as when Initialize was
            // never called, throws to the caller instead of returning false.
            sLogSubFileDir = Path.Combine(sLogSubFileDir, dtNow.ToString("MM"));

            try
            {
                //フォルダーを作る。
                Directory.CreateDirectory(sLogSubFileDir);

                //ファイル名を作る。
                string fileName = SYS_LOG_NAME + dtNow.ToString("yyyyMMdd") + ".log";

                //システムログフルパス名を作る
                m_sysLogFilePath = Path.Combine(sLogSubFileDir, fileName);

                //ログファイルを作る。
                if (!File.Exists(m_sysLogFilePath))
                {
                    // The new file's handle is disposed at once so that later File.AppendText
                    // calls can open it.
                    using (File.Create(m_sysLogFilePath)) { }
                }

                return true;
            }
            catch (System.Exception ex)
            {
				Debug.WriteLine(ex);
                return false;
            }     
        }

        /// <summary>
        /// システムログ削除
        /// </summary>
        public static bool SysLogDelete()
        {
            //サービス起動時にシステムログファイルが作られていない場合の対応
            if (m_sysLogFilePath == null)
            {
                // Computes today's path without creating the file; when a path is already cached,
                // that file is the one deleted, even if it belongs to an earlier day.
                DateTime dtNow = DateTime.Now;
                //ログファイルのパスを作る。ログファイルを置くディレクトリにファイル名をつける。
                string sLogSubFileDir = Path.Combine(m_sysLogFileDir, dtNow.ToString("yyyy"));
                sLogSubFileDir = Path.Combine(sLogSubFileDir, dtNow.ToString("MM"));

                //ファイル名を作る。
                string fileName = SYS_LOG_NAME + dtNow.ToString("yyyyMMdd") + ".log";

                //システムログフルパス名を作る
                m_sysLogFilePath = Path.Combine(sLogSubFileDir, fileName);
            }

            if (File.Exists(m_sysLogFilePath))
            {
                try
                {
                    File.Delete(m_sysLogFilePath);
                    return true;
                }
                catch (System.Exception ex)
                {
					Debug.WriteLine(ex);
                    return false;
                }
            }
            else
            {
                // False both when the file does not exist and when deletion fails.
                return false;
            }
        }

        /// <summary>
        /// システムログファイルの日付に問題がないことをチェックして
        /// 返す、もし問題があった場合はfalseを返す。
        /// </summary>
        public static bool IsSysLogFileNameOk()
        {
            bool result = false;

            try
            {
                // An empty path counts as not current; a null path fails inside the try and also
                // yields false.
                if (m_sysLogFilePath == "")
                {
                    return result;
                }

                //システムログファイル名を取得 
                string sysLogFileNameSub = Path.GetFileNameWithoutExtension(m_sysLogFilePath);

                //日付文字列を取得 
                string sysLogFileDate = sysLogFileNameSub.Replace(SYS_LOG_NAME, "");
                //"syslog_yyyyMMdd.log"のファイル名の日付が今日の日付と一緒の場合はログファイルの日付は変更されていない
                //日付が一緒の場合はtrue
                DateTime dtNow = DateTime.Now;
                // The file name without the syslog_ prefix is compared with today's date in the
                // same yyyyMMdd format, so the check turns false once the day changes and the next
                // write starts a new file.
                string s = dtNow.ToString("yyyyMMdd");

                //比較
                if (sysLogFileDate == s)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// ログ書き込み
        /// </summary>
        public static bool SysLogWrite(string message, LogType type)
        {
            StringBuilder sLogData = new StringBuilder();
            try
            {
                if (m_sysLogFilePath == null) m_sysLogFilePath = "";

                // A new file is made when there is no path, the file is gone or the day has
                // changed; SysLogCreate's result is not checked, so if it fails the append below
                // throws and is caught.
                if ((m_sysLogFilePath == "") || (File.Exists(m_sysLogFilePath) == false) || (IsSysLogFileNameOk() == false))
                {
                    SysLogCreate();
                }

                //文字列の生成
                DateTime dt_Now = DateTime.Now;
                // Line format: timestamp, host, a bracketed type tag and the message, separated by
                // commas; LogType.None adds no tag.
                sLogData.Append(dt_Now.ToString("yyyy/MM/dd HH:mm:ss"));
                sLogData.Append(",");

				//ホスト名を入力する
				sLogData.Append(HostName);
				sLogData.Append(",");

                switch (type)
                {
                    case LogType.Info:
                        sLogData.Append("[Infomation],");
                        break;
                    case LogType.Err:
                        sLogData.Append("[Error],");
                        break;
                    case LogType.Warning:
                        sLogData.Append("[Warning],");
                        break;
                    default:
                        break;
                }
                sLogData.Append(message);

                using (StreamWriter sw = File.AppendText(m_sysLogFilePath))
                {
                    sw.WriteLine(sLogData);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // Always returns true; write failures are only printed to the console.
            return true;
        }

        /// <summary>
        /// Same flow as the overload above, but with caller-supplied host and login name fields and
        /// Japanese type tags.
        /// </summary>
        public static bool SysLogWrite(string message, LogType type, string hostname, string loginname)
        {
            StringBuilder sLogData = new StringBuilder();
            try
            {
                if ((m_sysLogFilePath == "") || (File.Exists(m_sysLogFilePath) == false) || (IsSysLogFileNameOk() == false))
                {
                    SysLogCreate();
                }

                //文字列の生成
                DateTime dt_Now = DateTime.Now;
                sLogData.Append(dt_Now.ToString("yyyy/MM/dd HH:mm:ss"));
                sLogData.Append(",");

                //ホスト名を入力する
                sLogData.Append(hostname);
                sLogData.Append(",");

                //ユーザ名を入力する
                sLogData.Append(loginname);
                sLogData.Append(",");

                switch (type)
                {
                    case LogType.Info:
                        sLogData.Append("[情報],");
                        break;
                    case LogType.Err:
                        sLogData.Append("[エラー],");
                        break;
                    case LogType.Warning:
                        sLogData.Append("[警告],");
                        break;
                    default:
                        break;
                }
                sLogData.Append(message);

                using (StreamWriter sw = File.AppendText(m_sysLogFilePath))
                {
                    sw.WriteLine(sLogData);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return true;
        }

        
    }
}
