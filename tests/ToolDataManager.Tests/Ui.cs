using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ToolDataLibrary;
using ToolDataManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolDataManager.Tests
{
    /// <summary>
    /// Drives the program's forms on the test thread: settings file and tool files beside the test
    /// exe, private controls by name, and a message loop pumped until a state is reached.
    /// </summary>
    static class Ui
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string SettingsFile = Path.Combine(Dir, EnvSettings.ENV_SETTINGS_FILE);
        public static readonly string Bluetooth = Path.Combine(Dir, "bluetooth");

        /// <summary>
        /// Writes the shipped settings beside the test exe, with the named elements changed.
        /// </summary>
        public static void Settings(params string[] nameValue)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Dir, "shipped.xml"));
            for (int i = 0; i < nameValue.Length; i += 2)
            {
                XmlNode node = doc.SelectSingleNode("/ToolDataManaging/System/" + nameValue[i]);
                if (node == null)
                {
                    node = doc.SelectSingleNode("/ToolDataManaging/System").AppendChild(doc.CreateElement(nameValue[i]));
                }
                node.InnerText = nameValue[i + 1];
            }
            doc.Save(SettingsFile);
        }

        /// <summary>
        /// Puts the sample tools back into the "bluetooth" folder as they were shipped.
        /// </summary>
        public static void FreshTools()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(Dir, "devices")))
            {
                File.Copy(file, Path.Combine(Bluetooth, Path.GetFileName(file)), true);
            }
        }

        public static string ToolFile(string name)
        {
            return File.ReadAllText(Path.Combine(Bluetooth, name + ".txt"));
        }

        /// <summary>
        /// Opens a MainForm as Program does, on the given settings, in testMode and with initLog;
        /// runs the case and closes the form. DataUnit's row counter and LogFile's file path are
        /// set back first, as in a new process.
        /// </summary>
        public static void WithMainForm(Action<MainForm> test, params string[] settings)
        {
            Settings(settings);
            FreshTools();
            typeof(MainForm.DataUnit).GetField("indexCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            typeof(LogFile).GetField("m_sysLogFilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            MainForm form = new MainForm();
            form.testMode = true;
            form.initLog = true;
            try
            {
                form.Show();
                Application.DoEvents();
                test(form);
            }
            finally
            {
                form.testMode = true;
                form.Close();
                form.Dispose();
            }
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(object owner, string button)
        {
            Get<Button>(owner, button).PerformClick();
        }

        public static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Pumps the message loop until the condition holds, at most ten seconds.
        /// </summary>
        public static bool Until(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > 10000)
                {
                    return false;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Queues the action for the dialog of type T (with that title, when one is given): it runs
        /// once that dialog is open, from the dialog's own message loop.
        /// </summary>
        public static void WhenOpen<T>(Action<T> act, string title = null) where T : Form
        {
            (System.Threading.SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext()).Post(_ =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (title == null || f.Text == title));
                if (dialog == null)
                {
                    WhenOpen(act, title);
                }
                else
                {
                    act(dialog);
                }
            }, null);
        }

        /// <summary>
        /// Answers the message box with that title by its button.
        /// </summary>
        public static void Answer(string title, string button)
        {
            WhenOpen<Form>(f => f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick(), title);
        }

        public static DataGridViewRow Row(MainForm form, string item)
        {
            return Get<DataGridView>(form, "dgvData").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == item);
        }

        /// <summary>
        /// Searches through the form's button until the device list shows that many tools.
        /// </summary>
        public static DataGridView Search(MainForm form, int tools)
        {
            DataGridView devices = Get<DataGridView>(form, "dgvDeviceList");
            Click(form, "btnStartSearch");
            Assert.True(Until(() => Get<Button>(form, "btnConnect").Enabled && devices.Rows.Count == tools));
            return devices;
        }

        /// <summary>
        /// Searches, selects the named tool and connects to it through the form's buttons.
        /// </summary>
        public static void Connect(MainForm form, string tool)
        {
            DataGridView devices = Search(form, 2);
            devices.CurrentCell = devices.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == tool).Cells[0];
            Click(form, "btnConnect");
        }

        public static void Read(MainForm form)
        {
            Click(form, "btnRead");
            Assert.True(Until(() => Get<Button>(form, "btnRead").Enabled));
        }
    }
}
