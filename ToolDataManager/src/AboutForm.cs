/*
 * Shows a fixed-size dialog, centred on its parent, with the running application's product name
 * and version. OK closes it, and ShowDialog then returns DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace ToolDataManager
{
    /// <summary>
    /// Version information: the product name and version of the running assembly.
    /// </summary>
    public class AboutForm : Form
    {
        private System.Windows.Forms.Label lbProductName;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Button btnOk;

        public AboutForm()
        {
            InitializeComponent();
            lbProductName.Text = Application.ProductName;
            // The text is exactly "Version " followed by ProductVersion, which is what
            // VersionDialogShowsRunningVersion compares against.
            lbVersion.Text = "Version " + Application.ProductVersion;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lbProductName = new System.Windows.Forms.Label();
            this.lbVersion = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbProductName
            // 
            this.lbProductName.AutoSize = true;
            this.lbProductName.Location = new System.Drawing.Point(30, 24);
            this.lbProductName.Name = "lbProductName";
            this.lbProductName.TabIndex = 0;
            // 
            // lbVersion
            // 
            this.lbVersion.AutoSize = true;
            this.lbVersion.Location = new System.Drawing.Point(30, 50);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(200, 84);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // AboutForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 120);
            this.Controls.Add(this.lbProductName);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Version infomation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
