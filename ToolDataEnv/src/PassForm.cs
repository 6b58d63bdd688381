using System;
using System.Windows.Forms;

namespace ToolDataEnv
{
    public partial class PassForm : Form
    {
        public PassForm()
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
        private void PassForm_Load(object sender, EventArgs e)
        {
            int width = Screen.PrimaryScreen.Bounds.Width / 2;
            int height = Screen.PrimaryScreen.Bounds.Height / 2;
            this.Location =
                new System.Drawing.Point((width - (Size.Width / 2)), (height - (Size.Height / 2)));
            ActiveControl = tbPassword;
        }

        //---------------------------------------------------------------
        // Password decision
        // Function:Confirm password whether it is valid or not.
        //          If it is valid, this window is closed with OK.
        //          Else, invalid message will be showed.
        //
        //   sender :obj
        //   e      :EventArgs
        //
        //   return :void
        //---------------------------------------------------------------
        private void btnPasswordOk_Click(object sender, EventArgs e)
        {
            lbPasswordMessage.Text = "";
            string tmpPass = ToolDataLibrary.Crypt.Encrypt(tbPassword.Text);
            // Compared in encrypted form, with the same default as ChgPassForm.
            if (ChgPassForm.StoredPassword() == tmpPass)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                lbPasswordMessage.Text = "Password not match.";
            }
        }

        //---------------------------------------------------------------
        // Do nothing and close this window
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
    }
}
