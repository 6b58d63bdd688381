using System;
using System.Windows.Forms;
using ToolDataLibrary;

namespace ToolDataEnv
{
    public partial class ChgPassForm : Form
    {
        public ChgPassForm()
        {
            InitializeComponent();
        }

        //---------------------------------------------------------------
        // This window's loading function
        // Function:Center the location of this window to desktop.
        //
        //   sender :obj
        //   e      :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void ChgPassForm_Load(object sender, EventArgs e)
        {
            // Centres on the primary screen by hand, which overrides the CenterScreen start
            // position set in the designer.
            int width = Screen.PrimaryScreen.Bounds.Width / 2;
            int height = Screen.PrimaryScreen.Bounds.Height / 2;
            this.Location =
                new System.Drawing.Point((width - (Size.Width / 2)), (height - (Size.Height / 2)));
            // Puts the caret in the old-password box when the dialog opens.
            ActiveControl = tbPasswordOld;
        }
        
        
        //---------------------------------------------------------------
        // Password decision
        // Function:Confirm old password whether it is valid or not.
        //          If it is valid, new one will be saved into setting.
        //          Else, invalid message will be showed.
        //
        //   sender :obj
        //   e      :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void btnPasswordOk_Click(object sender, EventArgs e)
        {
            // Only the minimum length is checked here. Typing is already held to 8 alphanumeric
            // characters by PasswordValidating.
            if (tbPasswordNew.Text.Length < 4)
            {
                return;
            }

            lbPasswordMessage.Text = "";
            string tmpOld = ToolDataLibrary.Crypt.Encrypt(tbPasswordOld.Text);
            if (StoredPassword() == tmpOld)
            {
                // The comparison is made on the plain text the user typed.
                if (tbPasswordOld.Text == tbPasswordNew.Text)
                {
                    lbPasswordMessage.Text = "Old and new password are same.";
                }
                else
                {
                    ToolDataLibrary.EnvSettings.SystemDataToolData.Password =
                    ToolDataLibrary.Crypt.Encrypt(tbPasswordNew.Text);
                    // Write new setting; a failed write is shown as in EnvForm, and the new
                    // password then holds until exit only.
                    if (ToolDataLibrary.EnvSettings.
                        ToolDataManagingWriteSetting())
                    {
                        // Logging change event
                        ToolDataLibrary.LogFile.
                            SysLogWrite("Password changed.",
                                        ToolDataLibrary.LogFile.LogType.Info);
                    }
                    else
                    {
                        MessageBox.Show("Cannot write setting.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Close();
                }
            }
            else
            {
                lbPasswordMessage.Text = "Old password not match.";
            }
        }

        //---------------------------------------------------------------
        // Stored password
        // Function:Stored passwords are compared in encrypted form. Null or
        //          empty storage falls back to the built-in default value in
        //          the same encrypted form. PassForm uses it too.
        //
        //   return :string
        //---------------------------------------------------------------
        internal static string StoredPassword()
        {
            string pass = ToolDataLibrary.EnvSettings.SystemDataToolData.Password == null ? "" :
                          ToolDataLibrary.EnvSettings.SystemDataToolData.Password;
            if(pass == "")
            {
                pass = defaultPassword;
            }
            return pass;
        }

        //---------------------------------------------------------------
        // Do nothing and close this window
        // Function:Reset old and new password.
        //          And,close this window.
        //
        //   sender :obj
        //   e      :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void btnPasswordCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tbPasswordOld_TextChanged(object sender, EventArgs e)
        {
            // Runs the same filter on every keystroke so a bad character is reverted at once. A
            // null argument is passed because the validator never reads it.
            tbPasswordOld_Validating(sender, null);
        }

        //---------------------------------------------------------------
        // Password check (Old)
        // Function:Confirm old password whether it is valid or not.
        //
        //   sender :obj
        //   e      :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void tbPasswordOld_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            PasswordValidating(tbPasswordOld, ref prePasswordOld);
        }

        private void tbPasswordNew_TextChanged(object sender, EventArgs e)
        {
            // Same per-keystroke filtering as the old-password box.
            tbPasswordNew_Validating(sender, null);
        }
        
        //---------------------------------------------------------------
        // Password check (New)
        // Function:Confirm new password whether it is valid or not.
        //
        //   sender :obj
        //   e      :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void tbPasswordNew_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            PasswordValidating(tbPasswordNew, ref prePasswordNew);
        }

        //---------------------------------------------------------------
        // Password validation
        // Function:Check characters by using regular expression and 
        //          length ragulation : 4 - 8 digits.
        //          
        //
        //   textbox   :TextBox
        //   preString :string
        //
        //   return  :void
        //---------------------------------------------------------------
        private void PasswordValidating(TextBox textbox, ref string preString)
        {
            // Checks the box's text and, if it breaks the rules, rolls it back to the last
            // accepted text held in preString.
            string msg = "";
            errorFlg = false;
            string pattern = "^(?<valid>[a-zA-Z\\d]*)$";
            // errorFlg is set from the validation library's return value, which this code treats
            // as true meaning the text breaks the alphanumeric pattern.
            errorFlg = ToolDataLibrary.Validation.InputValidation(pattern,
                                                                  textbox.Text,
                                                                  ref msg);
            if (textbox.Text.Length < 4)
            {
                // Yellow marks text that is still shorter than the 4-character minimum but is
                // allowed while typing.
                textbox.BackColor = System.Drawing.Color.Yellow;
            }
            else
            {
                textbox.BackColor = System.Drawing.Color.White;
            }
            if (errorFlg == true || textbox.Text.Length > 8)
            {
                // Setting Text raises TextChanged again, which revalidates the restored, already
                // accepted text and leaves it as it is. The caret is moved to the end so typing
                // can continue.
                textbox.Text = preString;
                textbox.SelectionStart = textbox.Text.Length;
            }
            else
            {
                preString = textbox.Text;
            }
        }
    }
}
