using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ToolDataEnv
{
    public partial class EnvForm : Form
    {
        /// <summary>
        /// Builds the preference dialog. If designer setup throws, the error goes to the debug
        /// output and the application is asked to exit rather than showing a half-built form.
        /// </summary>
        public EnvForm()
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                Application.Exit();
            }
        }

        //---------------------------------------------------------------
        // Load EnvForm
        // Function  :Center the location of this window to desktop
        //            and initialize displayed character at Log file path.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void EnvForm_Load(object sender, EventArgs e)
        {
            // Create setting file at first time.
            ToolDataLibrary.EnvSettings.Initialize();
            // A failed read is only traced. Loading continues, and the values below then fall back
            // to their defaults wherever the store leaves them null.
            bool success = ToolDataLibrary.EnvSettings.ToolDataManagingReadSetting();
            if (!success)
            {
                System.Diagnostics.Debug.WriteLine("Cannot open the file");
            }

            //---------------------------------------
            // Center location of main window
            //---------------------------------------
            int width = Screen.PrimaryScreen.Bounds.Width / 2;
            int height = Screen.PrimaryScreen.Bounds.Height / 2;
            // Centres on the primary screen by hand. For a 1920x1080 screen and a 469x260 window
            // this gives (960-234, 540-130) = (726, 410).
            Location = new System.Drawing.Point((width - (Size.Width / 2)), (height - (Size.Height / 2)));
           
            // Set log file path
            try
            {
                if(ToolDataLibrary.EnvSettings.SystemDataToolData.SysLogFileDir == null)
                {
                    // Default used when no log folder has been stored yet.
                    tbLogPath.Text = @"C:\BelvaniaToolDataManagingSystem\Log";
                }
                else
                {
                    tbLogPath.Text = ToolDataLibrary.EnvSettings.SystemDataToolData.SysLogFileDir;
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            try
            {
                // A stored period of "0" means manual search. Null falls back to 30, the lowest
                // value the period spinner accepts.
                if(ToolDataLibrary.EnvSettings.SystemDataToolData.SearchPeriod == null)
                {
                    EnvForm.searchPeriod = 30;
                }
                else
                {
                    // int.Parse throws on text that is not a number. The catch below then leaves
                    // the designer defaults, Automatic and 30, in place.
                    EnvForm.searchPeriod = int.Parse(ToolDataLibrary.EnvSettings.SystemDataToolData.SearchPeriod);
                }

                // Zero cannot be shown in the spinner, whose range is 30 to 180. Manual mode
                // therefore parks the spinner at its minimum.
                if(EnvForm.searchPeriod == 0)
                {
                    rbtnSearchManual.Checked = true;
                    nudSearchPeriod.Value = nudSearchPeriod.Minimum;
                }
                else
                {
                    rbtnSearchAuto.Checked = true;
                    // A stored value outside 30 to 180 makes this assignment throw, which leaves
                    // Automatic checked with the spinner unchanged.
                    nudSearchPeriod.Value = EnvForm.searchPeriod;
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }


        //---------------------------------------------------------------
        // Select Manual radio button
        // Function  :Disable search period settings.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void rbtnSearchManual_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio handlers fire on every switch, one for the button losing its check and
            // one for the button gaining it. Each sets a fixed state, so the handler that runs
            // last decides the result. Under this form's logic that is the newly checked button's
            // handler.
            lbSearchPeriod.Enabled = false;
            nudSearchPeriod.Enabled = false;
        }


        //---------------------------------------------------------------
        // Select Auto radio button
        // Function  :Enabled search period settings.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void rbtnSearchAuto_CheckedChanged(object sender, EventArgs e)
        {
            lbSearchPeriod.Enabled = true;
            nudSearchPeriod.Enabled = true;
        }
        
        
        //---------------------------------------------------------------
        // Push "..." button
        // Function  :Manage to specify setting folder by clicking button.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void btnLogPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            
            fbd.Description = "Please specifiy folder.";
            fbd.RootFolder = Environment.SpecialFolder.Desktop;
            fbd.SelectedPath = @"";
            fbd.ShowNewFolderButton = true;
            
            if(fbd.ShowDialog(this) == DialogResult.OK)
            {
                System.Diagnostics.Debug.WriteLine(fbd.SelectedPath);
                tbLogPath.Text = fbd.SelectedPath;
            }
            fbd.Dispose();
        }
        
       
        //---------------------------------------------------------------
        // Terminate this window with OK.
        // Function  :Commit settings or apply default setting.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void btnEnvOK_Click(object sender, EventArgs e)
        {   
            // Set search period
            if (nudSearchPeriod.Enabled == true)
            {
                // The spinner's enabled state, driven by the radio buttons, decides the mode. Any
                // enabled value in 30 to 180 is saved, and a disabled spinner saves 0 to mean
                // manual.
                EnvForm.searchPeriod = (int)nudSearchPeriod.Value;
            }
            else
            {
                EnvForm.searchPeriod = 0;
            }
            // The store keeps the period as text, which the load step parses back with int.Parse.
            ToolDataLibrary.EnvSettings.SystemDataToolData.SearchPeriod = EnvForm.searchPeriod.ToString();

            // Set Log file path
            ToolDataLibrary.EnvSettings.SystemDataToolData.SysLogFileDir = tbLogPath.Text;

            //---------------------------
            // Write new settings
            //---------------------------
            bool success = ToolDataLibrary.EnvSettings.ToolDataManagingWriteSetting();
            if (!success)
            {
                // On a write failure the user is told and a warning is logged. The dialog still
                // closes, so the in-memory values stay changed even though they were not saved.
                MessageBox.Show("Cannot write setting.",
                                "Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                ToolDataLibrary.LogFile.SysLogWrite("Cannot write setting.", 
                                                    ToolDataLibrary.LogFile.LogType.Warning);
            }
            Close();
        }


        //---------------------------------------------------------------
        // Terminate without settings.
        // Function  :Abondon the changed values.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void btnEnvCancel_Click(object sender, EventArgs e)
        {
            Close();
        }


        //---------------------------------------------------------------
        // Close this window
        // Function  :Close even while the Log file path is invalid;
        //            only OK is held back by the path check.
        //
        //   sender  :obj
        //   e       :FormClosingEventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void EnvForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
        }


        //---------------------------------------------------------------
        // Check Log file path
        // Function  :Check the path is valid or not.
        //
        //   sender  :obj
        //   e       :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void tbLogPath_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // GetFullPath is used only as a syntax check and the result is discarded. The
                // folder is not required to exist.
                System.IO.Path.GetFullPath(tbLogPath.Text);
                errorProvider1.SetError(tbLogPath, "");
                tbLogPath.BackColor = System.Drawing.Color.White;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                errorProvider1.SetError(tbLogPath, "Invalid path name.");
                tbLogPath.BackColor = System.Drawing.Color.Red;
                // Cancelling keeps focus in the box until the path parses, and the OK button
                // cannot take focus while this is set. Cancel and closing still work.
                e.Cancel = true;
            }
        }
    }
}
