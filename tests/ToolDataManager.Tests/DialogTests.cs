/*
 * Drives the password, change-password, preference and version dialogs through their controls and
 * checks what each one shows, returns or saves. Where a password is stored, it is Crypt.Encrypt of
 * Secret, and StoredSetting reads back from the XML file what a dialog saved. The actions on a
 * dialog are set up before ShowDialog, or before the menu click that opens it, because those calls
 * return only once the dialog has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ToolDataEnv;
using ToolDataLibrary;
using Xunit;

namespace ToolDataManager.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// This plain text is what gets typed into the dialogs; the settings only ever hold
        /// Crypt.Encrypt of it.
        /// </summary>
        private const string Secret = "abcd1234";

        /// <summary>
        /// Reads the file itself rather than EnvSettings, so the test sees what was actually saved.
        /// If the name is missing under System, SelectSingleNode returns null and InnerText throws.
        /// </summary>
        private static string StoredSetting(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Ui.SettingsFile);
            return doc.SelectSingleNode("/ToolDataManaging/System/" + name).InnerText;
        }

        /// <summary>
        /// Loads the settings as MainForm does before it opens a dialog.
        /// </summary>
        private static void LoadSettings(params string[] settings)
        {
            Ui.Settings(settings);
            EnvSettings.Initialize();
            Assert.True(EnvSettings.ToolDataManagingReadSetting());
        }

        [Fact]
        public void PassFormAcceptsOnlyStoredPassword()
        {
            LoadSettings("FuncMode", "1", "Password", Crypt.Encrypt(Secret));
            string message = null;
            Ui.WhenOpen<PassForm>(f =>
            {
                Ui.Get<TextBox>(f, "tbPassword").Text = "wrong123";
                Ui.Click(f, "btnPasswordOk");
                // The message is recorded only if the wrong password kept the dialog open; a
                // dialog that closed wrongly shows up as "closed".
                message = f.Visible ? Ui.Get<Label>(f, "lbPasswordMessage").Text : "closed";
                Ui.Get<TextBox>(f, "tbPassword").Text = Secret;
                Ui.Click(f, "btnPasswordOk");
            });
            // Only the right password may end the dialog with OK.
            Assert.Equal(DialogResult.OK, new PassForm().ShowDialog());
            Assert.Equal("Password not match.", message);

            Ui.WhenOpen<PassForm>(f => Ui.Click(f, "btnPasswordCancel"));
            Assert.Equal(DialogResult.Cancel, new PassForm().ShowDialog());
        }

        [Fact]
        public void PasswordUnlocksProtectedRows()
        {
            // The settings given after the lambda start the form with the encrypted Secret as its
            // password.
            Ui.WithMainForm(form =>
            {
                DataGridViewRow alpha = Ui.Row(form, "αCoefficient");
                DataGridViewRow gamma = Ui.Row(form, "γCoefficient");
                // In the locked state, the αCoefficient value cell is yellow, γCoefficient is
                // read-only and btnClear is hidden.
                Assert.Equal(Color.Yellow, alpha.Cells[1].Style.BackColor);
                Assert.True(gamma.Cells[1].ReadOnly);
                Assert.False(Ui.Get<Button>(form, "btnClear").Visible);

                // Cancelling the prompt that a click on a protected cell opens must leave that
                // cell read-only.
                Ui.WhenOpen<PassForm>(f => Ui.Click(f, "btnPasswordCancel"));
                Ui.Call(form, "dgvData_CellClick", Ui.Get<DataGridView>(form, "dgvData"), new DataGridViewCellEventArgs(1, alpha.Index));
                Assert.True(alpha.Cells[1].ReadOnly);

                Ui.WhenOpen<PassForm>(f =>
                {
                    Ui.Get<TextBox>(f, "tbPassword").Text = Secret;
                    Ui.Click(f, "btnPasswordOk");
                });
                // The same click with the right password unlocks the rows: the cell turns white
                // and γCoefficient becomes editable, while Serial No. stays read-only.
                Ui.Call(form, "dgvData_CellClick", Ui.Get<DataGridView>(form, "dgvData"), new DataGridViewCellEventArgs(1, alpha.Index));
                Assert.Equal(Color.White, alpha.Cells[1].Style.BackColor);
                Assert.False(gamma.Cells[1].ReadOnly);
                Assert.True(Ui.Row(form, "Serial No.").Cells[1].ReadOnly);
            }, "FuncMode", "1", "Password", Crypt.Encrypt(Secret));
        }

        [Fact]
        public void ChangePasswordNeedsOldOneAndANewOne()
        {
            LoadSettings("FuncMode", "1", "Password", Crypt.Encrypt(Secret));
            // One dialog takes three attempts. A wrong old password and then an old password equal
            // to the new one each leave a message, and a valid change then closes it.
            string[] messages = new string[2];
            Ui.WhenOpen<ChgPassForm>(f =>
            {
                TextBox oldBox = Ui.Get<TextBox>(f, "tbPasswordOld");
                TextBox newBox = Ui.Get<TextBox>(f, "tbPasswordNew");
                oldBox.Text = "wrong123";
                newBox.Text = "next5678";
                Ui.Click(f, "btnPasswordOk");
                messages[0] = Ui.Get<Label>(f, "lbPasswordMessage").Text;
                oldBox.Text = Secret;
                newBox.Text = Secret;
                Ui.Click(f, "btnPasswordOk");
                messages[1] = Ui.Get<Label>(f, "lbPasswordMessage").Text;
                newBox.Text = "next5678";
                Ui.Click(f, "btnPasswordOk");
            });
            // The result of ShowDialog is not checked; the saved setting proves the change.
            // Comparing it through Crypt.Encrypt assumes that equal input encrypts to equal
            // output.
            new ChgPassForm().ShowDialog();
            Assert.Equal(new[] { "Old password not match.", "Old and new password are same." }, messages);
            Assert.Equal(Crypt.Encrypt("next5678"), StoredSetting("Password"));
        }

        [Fact]
        public void PreferenceSavesSearchMethodAndLogFolder()
        {
            Ui.WithMainForm(form =>
            {
                ToolStripMenuItem preference = Ui.Get<ToolStripMenuItem>(form, "tmItemPreference");
                Ui.WhenOpen<EnvForm>(f =>
                {
                    Ui.Get<RadioButton>(f, "rbtnSearchManual").Checked = true;
                    Ui.Click(f, "btnEnvOK");
                });
                // Manual search stores SearchPeriod as 0 and hides btnStopSearch.
                preference.PerformClick();
                Assert.Equal("0", StoredSetting("SearchPeriod"));
                Assert.False(Ui.Get<Button>(form, "btnStopSearch").Visible);

                Ui.WhenOpen<EnvForm>(f =>
                {
                    Ui.Get<RadioButton>(f, "rbtnSearchAuto").Checked = true;
                    Ui.Get<NumericUpDown>(f, "nudSearchPeriod").Value = 45;
                    Ui.Get<TextBox>(f, "tbLogPath").Text = "Log2";
                    Ui.Click(f, "btnEnvOK");
                });
                // Automatic search stores the chosen period, 45, together with the new log folder,
                // and shows btnStopSearch again.
                preference.PerformClick();
                Assert.Equal("45", StoredSetting("SearchPeriod"));
                Assert.Equal("Log2", StoredSetting("SysLogFileDir"));
                Assert.True(Ui.Get<Button>(form, "btnStopSearch").Visible);

                bool cancelFocused = false;
                bool closed = false;
                Ui.WhenOpen<EnvForm>(f =>
                {
                    TextBox path = Ui.Get<TextBox>(f, "tbLogPath");
                    // Focus moves from the emptied path box to Cancel before the click, so any
                    // check on leaving the box runs as it would with a real click. Cancel must
                    // still close the dialog.
                    path.Focus();
                    path.Text = "";
                    cancelFocused = Ui.Get<Button>(f, "btnEnvCancel").Focus();
                    Ui.Click(f, "btnEnvCancel");
                    closed = !f.Visible;
                    if (!closed)
                    {
                        // Setting Abort closes a dialog that Cancel failed to close, so
                        // PerformClick returns and the assertions report the failure instead of
                        // the test hanging.
                        f.DialogResult = DialogResult.Abort;
                    }
                });
                preference.PerformClick();
                Assert.True(cancelFocused && closed);
                Assert.Equal("Log2", StoredSetting("SysLogFileDir"));
            });
        }

        [Fact]
        public void VersionDialogShowsRunningVersion()
        {
            Ui.WithMainForm(form =>
            {
                string shown = null;
                Ui.WhenOpen<AboutForm>(f =>
                {
                    shown = Ui.Get<Label>(f, "lbVersion").Text;
                    Ui.Click(f, "btnOk");
                });
                // The menu item opens AboutForm, and its label must hold the running application's
                // version.
                Ui.Get<ToolStripMenuItem>(form, "aboutThisSoftwareToolStripMenuItem").PerformClick();
                Assert.Equal("Version " + Application.ProductVersion, shown);
            });
        }
    }
}
