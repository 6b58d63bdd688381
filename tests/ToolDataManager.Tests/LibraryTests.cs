/*
 * Checks library parts on their own: settings written to XML and read back, the dated system log,
 * Crypt's round trip and Validation's regex check.
 */
using System;
using System.IO;
using System.Reflection;
using ToolDataLibrary;
using Xunit;

namespace ToolDataManager.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void SettingsWrittenAreReadBack()
        {
            string file = Path.Combine(Ui.Dir, "roundtrip.xml");
            EnvSettings.Initialize(file);
            PropertyInfo[] properties = typeof(SystemDataToolDataManaging).GetProperties();
            // Each property gets its own name plus a suffix, so a value landing in the wrong field
            // fails the comparison. SysLogFileDir gets a folder under the test directory instead.
            foreach (PropertyInfo p in properties)
            {
                p.SetValue(EnvSettings.SystemDataToolData, p.Name == "SysLogFileDir" ? Path.Combine(Ui.Dir, "Log") : p.Name + "-value");
            }
            Assert.True(EnvSettings.ToolDataManagingWriteSetting());

            EnvSettings.Initialize(file);
            Assert.True(EnvSettings.ToolDataManagingReadSetting());
            foreach (PropertyInfo p in properties)
            {
                Assert.Equal(p.Name == "SysLogFileDir" ? Path.Combine(Ui.Dir, "Log") : p.Name + "-value", p.GetValue(EnvSettings.SystemDataToolData));
            }

            // Reading a file that does not exist returns false.
            EnvSettings.Initialize(Path.Combine(Ui.Dir, "missing.xml"));
            Assert.False(EnvSettings.ToolDataManagingReadSetting());
        }

        [Fact]
        public void LogLinesGoToTodaysFileUnderLogFolder()
        {
            string dir = Path.Combine(Ui.Dir, "LogTest");
            // The expected layout is the log folder, then a four-digit year folder, a two-digit
            // month folder, and finally syslog_ plus yyyyMMdd and .log.
            string file = Path.Combine(dir, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), "syslog_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            LogFile.Initialize(dir);
            Assert.True(LogFile.SysLogCreate());
            LogFile.SysLogWrite("first line", LogFile.LogType.Err);
            LogFile.SysLogWrite("second line", LogFile.LogType.Warning, "host1", "user1");
            string[] lines = File.ReadAllLines(file);
            Assert.EndsWith(",[Error],first line", lines[0]);
            // When host and user are given, they come before the type label; each line ends with
            // the label and the message.
            Assert.EndsWith(",host1,user1,[警告],second line", lines[1]);

            Assert.True(LogFile.SysLogDelete());
            Assert.False(File.Exists(file));
            // Delete reports true once it removes the file and false when there is none left.
            Assert.False(LogFile.SysLogDelete());
        }

        [Fact]
        public void CryptDecryptsWhatItEncrypts()
        {
            string secret = Crypt.Encrypt("abc 123 ÄÖ");
            Assert.NotEqual("abc 123 ÄÖ", secret);
            Assert.Equal("abc 123 ÄÖ", Crypt.Decrypt(secret));
            // The sample includes spaces and non-ASCII letters. Empty input encrypts to empty.
            Assert.Equal("", Crypt.Encrypt(""));
        }

        [Fact]
        public void ValidationGivesValidGroupOnMatchOnly()
        {
            string valid = "unchanged";
            // InputValidation returns false on a match and true on a mismatch. A match stores the
            // valid group, here 42 without its spaces, and a mismatch leaves the ref value
            // unchanged.
            Assert.False(Validation.InputValidation(@"^\s*(?<valid>\d{1,4})\s*$", " 42 ", ref valid));
            Assert.Equal("42", valid);
            Assert.True(Validation.InputValidation(@"^\s*(?<valid>\d{1,4})\s*$", "12x", ref valid));
            Assert.Equal("42", valid);
        }
    }
}
