/*
 * Runs MainForm against tools kept as text files under Ui.Bluetooth and drives it through its own
 * buttons: searching, connecting, reading, writing, clearing and disconnecting. Each test then
 * checks the grid, the status labels and the tool files. Every test starts the form with setting
 * pairs; Fast sets ReadDelayTime and WriteDelayTime to 0, and With appends further pairs to it.
 * The results of a read or write are checked only after its button is enabled again or the status
 * changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommunicationLibrary;
using Xunit;

namespace ToolDataManager.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Setting names and values alternate.
        /// </summary>
        private static readonly string[] Fast = { "ReadDelayTime", "0", "WriteDelayTime", "0" };

        private static string[] With(params string[] more)
        {
            // Concat builds a new array, so Fast itself never changes between tests.
            return Fast.Concat(more).ToArray();
        }

        [Fact]
        public void StartLoadsShippedSettingsAndLogsStart()
        {
            string log = Path.Combine("Log", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), "syslog_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // The line written before start must be gone. The pattern anchors the whole file to a
            // single start line, so the test fails if start appends to the existing log.
            File.WriteAllText(log, "line before start\n");
            Ui.WithMainForm(form =>
            {
                DataGridView data = Ui.Get<DataGridView>(form, "dgvData");
                // The shipped settings give 18 rows: the first four are listed below, and the last
                // one, Buzzer timer, is a combo box.
                Assert.Equal(18, data.Rows.Count);
                string[] items = data.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
                Assert.Equal(new[] { "Serial No.", "Model No.", "Counter", "Lot No." }, items.Take(4));
                Assert.Equal("Buzzer timer", items[17]);
                Assert.IsType<DataGridViewComboBoxCell>(data.Rows[17].Cells[1]);
                Assert.Equal("Not connected", Ui.Get<ToolStripStatusLabel>(form, "lbStatus").Text);
                Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d,[^,]*,\[Infomation\],System start\.\r?\n$", File.ReadAllText(log));
            });
        }

        [Fact]
        public void SearchListsPairedToolsEachPeriodAndFilters()
        {
            Ui.WithMainForm(form =>
            {
                // With SearchPeriod 1 the search repeats, so setting Tool-0002 to unpaired in its
                // file must drop it from the list on a later pass.
                DataGridView devices = Ui.Search(form, 2);
                Assert.Equal("Disconnected", devices.Rows[0].Cells[2].Value);
                string path = Path.Combine(Ui.Bluetooth, "Tool-0002.txt");
                File.WriteAllText(path, File.ReadAllText(path).Replace("Paired=true", "Paired=false"));
                Assert.True(Ui.Until(() => devices.Rows.Count == 1));
                Ui.Click(form, "btnStopSearch");
                Assert.True(Ui.Get<Button>(form, "btnStartSearch").Enabled);
            }, "SearchPeriod", "1");
            Ui.WithMainForm(form =>
            {
                // With period 0 the form searches once: the stop button stays hidden and Start is
                // enabled again afterwards.
                Assert.False(Ui.Get<Button>(form, "btnStopSearch").Visible);
                DataGridView devices = Ui.Search(form, 1);
                Assert.True(Ui.Get<Button>(form, "btnStartSearch").Enabled);
                // The filter 0002$ leaves only Tool-0002 in the list.
                Assert.Equal(new[] { "Tool-0002" }, devices.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                Assert.Equal("001A7DDA7102", devices.Rows[0].Cells[1].Value);
            }, "SearchPeriod", "0", "SearchDeviceFilter", "0002$");
        }

        [Fact]
        public void ConnectReadsAtOnceAndDecodesEveryRow()
        {
            Ui.WithMainForm(form =>
            {
                // With AutoReading set to true, the form reads on connect without btnRead being
                // clicked.
                Ui.Connect(form, "Tool-0001");
                Assert.True(Ui.Until(() => Ui.Get<Button>(form, "btnRead").Enabled));
                // Decoded types differ by row: whole numbers come back as int, γCoefficient as a
                // string with one decimal place, and Buzzer timer and the text rows as strings.
                Assert.Equal(12, Ui.Row(form, "αCoefficient").Cells[1].Value);
                Assert.Equal(34, Ui.Row(form, "βCoefficient").Cells[1].Value);
                Assert.Equal("12.5", Ui.Row(form, "γCoefficient").Cells[1].Value);
                Assert.Equal(1234, Ui.Row(form, "Counter").Cells[1].Value);
                Assert.Equal("1", Ui.Row(form, "Buzzer timer").Cells[1].Value);
                Assert.Equal("SN00000001", Ui.Row(form, "Serial No.").Cells[1].Value);
                Assert.Equal("SV000001", Ui.Row(form, "Service History1").Cells[1].Value);
                Assert.Equal("Connected", Ui.Get<DataGridView>(form, "dgvDeviceList").CurrentRow.Cells[2].Value);
            }, With("AutoReading", "true"));
        }

        [Fact]
        public void WriteSendsEveryRowEncodedAndCommits()
        {
            Ui.WithMainForm(form =>
            {
                Ui.Connect(form, "Tool-0002");
                Ui.Read(form);
                Assert.Equal("5.0", Ui.Row(form, "γCoefficient").Cells[1].Value);
                Ui.Row(form, "αCoefficient").Cells[1].Value = "99";
                Ui.Row(form, "γCoefficient").Cells[1].Value = "7.5";
                Ui.Row(form, "Service History2").Cells[1].Value = "AB12";
                Ui.Row(form, "Buzzer timer").Cells[1].Value = "2";
                Ui.Click(form, "btnWrite");
                Assert.True(Ui.Until(() => Ui.Get<Button>(form, "btnWrite").Enabled));
                string tool = Ui.ToolFile("Tool-0002");
                // Every row is written, not only the edited ones: the c0 and l1 lines hold
                // unedited values. Text such as AB12 is padded with spaces to a fixed width.
                Assert.Contains("a0=00990000000", tool);
                Assert.Contains("a2=00750000000", tool);
                Assert.Contains("r1=AB12       ", tool);
                Assert.Contains("a9=10000000000", tool);
                Assert.Contains("c0=00000042000", tool);
                Assert.Contains("l1=SN00000002 ", tool);

                Ui.Click(form, "btnDisconnect");
                // Reconnecting and reading back shows the write reached the tool file;
                // αCoefficient returns as the int 99.
                Ui.Connect(form, "Tool-0002");
                Ui.Read(form);
                Assert.Equal(99, Ui.Row(form, "αCoefficient").Cells[1].Value);
            }, Fast);
        }

        [Fact]
        public void UndecodableCellStopsReadAndDisconnects()
        {
            Ui.WithMainForm(form =>
            {
                string path = Path.Combine(Ui.Bluetooth, "Tool-0001.txt");
                // Changing the a9 entry makes the Buzzer timer row undecodable, as the expected
                // message shows.
                File.WriteAllText(path, File.ReadAllText(path).Replace("a9=0500", "a9=0600"));
                Ui.Connect(form, "Tool-0001");
                Ui.Click(form, "btnRead");
                // A failed decode ends the read and disconnects; the message names the failing row
                // and Read stays disabled.
                Assert.True(Ui.Until(() => Ui.Get<ToolStripStatusLabel>(form, "lbStatus").Text == "Not connected"));
                Assert.Equal("Error:Cannot read:Buzzer timer", Ui.Get<ToolStripStatusLabel>(form, "lbMessage").Text);
                Assert.False(Ui.Get<Button>(form, "btnRead").Enabled);
            }, Fast);
        }

        [Fact]
        public void FailedWriteCommitsNothing()
        {
            Ui.WithMainForm(form =>
            {
                Ui.Connect(form, "Tool-0001");
                Ui.Read(form);
                Ui.Row(form, "Service History1").Cells[1].Value = "NEW1";
                // βCoefficient holds letters, so this write must fail even though the Service
                // History1 edit is valid.
                Ui.Row(form, "βCoefficient").Cells[1].Value = "abc";
                WriteFails(form, "Tool-0001");

                Ui.Click(form, "btnDisconnect");
                string path = Path.Combine(Ui.Bluetooth, "Tool-0002.txt");
                // In the second case, Tool-0002's file loses its r9 line and the tool is written
                // without a prior read; this write must fail too.
                File.WriteAllLines(path, File.ReadAllLines(path).Where(l => !l.StartsWith("r9=")));
                Ui.Connect(form, "Tool-0002");
                foreach (string item in new[] { "Counter", "αCoefficient", "βCoefficient" })
                {
                    Ui.Row(form, item).Cells[1].Value = "7";
                }
                Ui.Row(form, "γCoefficient").Cells[1].Value = "7.5";
                WriteFails(form, "Tool-0002");
            }, Fast);
        }

        /// <summary>
        /// Writes through the form's button and expects the error, with the tool's file unchanged.
        /// </summary>
        private static void WriteFails(MainForm form, string tool)
        {
            // The snapshot is taken before the click and compared once the button is enabled
            // again, so a partial write fails the test.
            string before = Ui.ToolFile(tool);
            Ui.Click(form, "btnWrite");
            Assert.True(Ui.Until(() => Ui.Get<Button>(form, "btnWrite").Enabled));
            Assert.Equal("Error:Cannot write", Ui.Get<ToolStripStatusLabel>(form, "lbMessage").Text);
            Assert.Equal(before, Ui.ToolFile(tool));
        }

        [Fact]
        public void EditIsValidatedPerRow()
        {
            Ui.WithMainForm(form =>
            {
                Ui.Connect(form, "Tool-0001");
                Ui.Read(form);
                DataGridView data = Ui.Get<DataGridView>(form, "dgvData");
                DataGridViewRow alpha = Ui.Row(form, "αCoefficient");
                // The value 12x is rejected: the row shows an error, its value cell turns red, and
                // Write stays disabled until the row is valid.
                Edit(data, alpha, "12x");
                Assert.Equal("Invalid data", alpha.ErrorText);
                Assert.Equal(Color.Red, alpha.Cells[1].Style.BackColor);
                Assert.False(Ui.Get<Button>(form, "btnWrite").Enabled);

                Edit(data, alpha, " 42 ");
                // A valid edit is stored trimmed, as 42, and the cell colour and the Write button
                // return to normal.
                Assert.Equal("42", alpha.Cells[1].Value);
                Assert.Equal(Color.White, alpha.Cells[1].Style.BackColor);
                Assert.True(Ui.Get<Button>(form, "btnWrite").Enabled);
            }, Fast);
        }

        /// <summary>
        /// Leaves the row with an edited value. Mono's grid neither marks the row dirty nor raises
        /// RowValidating, so this does both as the .NET grid does.
        /// </summary>
        private static void Edit(DataGridView data, DataGridViewRow row, string text)
        {
            // Making the cell current ties the dirty flag and the row event to this row.
            data.CurrentCell = row.Cells[1];
            row.Cells[1].Value = text;
            // These non-public members are looked up by name. If the grid type lacks them,
            // GetField or GetMethod returns null and the call throws.
            typeof(DataGridView).GetField("isCurrentCellDirty", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, true);
            typeof(DataGridView).GetMethod("OnRowValidating", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(data, new object[] { new DataGridViewCellCancelEventArgs(1, row.Index) });
        }

        [Fact]
        public void ClearFillsZeros()
        {
            Ui.WithMainForm(form =>
            {
                Ui.Connect(form, "Tool-0001");
                Ui.Read(form);
                Ui.Click(form, "btnClear");
                // Clear fills each row with zeros in that row's own format.
                Assert.Equal("0000", Ui.Row(form, "αCoefficient").Cells[1].Value);
                Assert.Equal("00.0", Ui.Row(form, "γCoefficient").Cells[1].Value);
                Assert.Equal("0", Ui.Row(form, "Buzzer timer").Cells[1].Value);
                Assert.Equal("00000000", Ui.Row(form, "Service History1").Cells[1].Value);
            }, Fast);
        }

        [Fact]
        public void ToolOutOfRangeCannotConnect()
        {
            Ui.WithMainForm(form =>
            {
                DataGridView devices = Ui.Search(form, 2);
                // The tool is still listed, but its file is removed before Connect, so the
                // connection fails, the error is shown and Read stays disabled.
                File.Delete(Path.Combine(Ui.Bluetooth, "Tool-0001.txt"));
                devices.CurrentCell = devices.Rows[0].Cells[0];
                Ui.Click(form, "btnConnect");
                Assert.Equal("Error: Cannot connect.", Ui.Get<ToolStripStatusLabel>(form, "lbMessage").Text);
                Assert.False(Ui.Get<Button>(form, "btnRead").Enabled);
            }, Fast);
        }

        [Fact]
        public void DisconnectReleasesOldestPairingPastLimit()
        {
            Ui.WithMainForm(form =>
            {
                Ui.Connect(form, "Tool-0001");
                Ui.Click(form, "btnDisconnect");
                // With MaxPairingDevice 1, the first disconnect keeps Tool-0001 paired. Connecting
                // a second tool and disconnecting then unpairs the older one, while the newer one
                // stays paired.
                Assert.Contains("Paired=true", Ui.ToolFile("Tool-0001"));
                Ui.Connect(form, "Tool-0002");
                Ui.Click(form, "btnDisconnect");
                Assert.True(Ui.Until(() => Ui.ToolFile("Tool-0001").Contains("Paired=false")));
                Assert.Contains("Paired=true", Ui.ToolFile("Tool-0002"));
            }, With("MaxPairingDevice", "1"));
        }

        [Fact]
        public void ClosingInTestModeDisconnects()
        {
            Communication com = null;
            Ui.WithMainForm(form =>
            {
                Ui.Connect(form, "Tool-0001");
                // com is kept outside the lambda so its connection can still be checked after the
                // form has closed.
                com = Ui.Get<Communication>(form, "com");
                Assert.True(com.client.Connected);
            }, Fast);
            Assert.False(com.client.Connected);
        }

        [Fact]
        public void ExitIsRefusedWhileConnectedAndYesReleasesPairings()
        {
            Ui.WithMainForm(form =>
            {
                // Leaving test mode makes closing ask first. While a tool is connected, only a
                // Warning appears and the form stays open.
                form.testMode = false;
                Ui.Connect(form, "Tool-0001");
                Ui.Answer("Warning", "OK");
                form.Close();
                Assert.True(form.Visible);

                // After disconnecting, Cancel on Confirm exit keeps the form open, and Yes closes
                // it.
                Ui.Click(form, "btnDisconnect");
                Ui.Answer("Confirm exit", "Cancel");
                form.Close();
                Assert.True(form.Visible);

                Ui.Answer("Confirm exit", "Yes");
                form.Close();
                Assert.False(form.Visible);
                // Exiting with Yes unpairs Tool-0001, the tool connected here, and leaves
                // Tool-0002 paired.
                Assert.Contains("Paired=false", Ui.ToolFile("Tool-0001"));
                Assert.Contains("Paired=true", Ui.ToolFile("Tool-0002"));
            }, Fast);
        }
    }
}
