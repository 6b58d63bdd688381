namespace ToolDataEnv
{
    public partial class ChgPassForm
    {
        System.ComponentModel.IContainer components = null;
        private const string defaultPassword = "C4MFwnxrAMs=";
        private System.Windows.Forms.Label lbPasswordOld;
        private System.Windows.Forms.Label lbPasswordNew;
        private System.Windows.Forms.TextBox tbPasswordOld;
        private System.Windows.Forms.Label lbPasswordOldHelp;
        private System.Windows.Forms.Label lbPasswordNewHelp;
        private System.Windows.Forms.TextBox tbPasswordNew;
        private System.Windows.Forms.Button btnPasswordOk;
        private System.Windows.Forms.Button btnPasswordCancel;
        private System.Windows.Forms.Label lbPasswordMessage;
        private string prePasswordOld = "";
        private string prePasswordNew = "";
        private bool errorFlg = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChgPassForm));
            this.lbPasswordOld = new System.Windows.Forms.Label();
            this.lbPasswordNew = new System.Windows.Forms.Label();
            this.tbPasswordOld = new System.Windows.Forms.TextBox();
            this.lbPasswordOldHelp = new System.Windows.Forms.Label();
            this.lbPasswordNewHelp = new System.Windows.Forms.Label();
            this.tbPasswordNew = new System.Windows.Forms.TextBox();
            this.btnPasswordOk = new System.Windows.Forms.Button();
            this.btnPasswordCancel = new System.Windows.Forms.Button();
            this.lbPasswordMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbPasswordOld
            // 
            this.lbPasswordOld.AutoSize = true;
            this.lbPasswordOld.Location = new System.Drawing.Point(36, 28);
            this.lbPasswordOld.Name = "lbPasswordOld";
            this.lbPasswordOld.Size = new System.Drawing.Size(81, 12);
            this.lbPasswordOld.TabIndex = 0;
            this.lbPasswordOld.Text = "Password (old)";
            this.lbPasswordOld.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbPasswordNew
            // 
            this.lbPasswordNew.AutoSize = true;
            this.lbPasswordNew.Location = new System.Drawing.Point(36, 62);
            this.lbPasswordNew.Name = "lbPasswordNew";
            this.lbPasswordNew.Size = new System.Drawing.Size(86, 12);
            this.lbPasswordNew.TabIndex = 1;
            this.lbPasswordNew.Text = "Password (new)";
            this.lbPasswordNew.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbPasswordOld
            // 
            this.tbPasswordOld.Location = new System.Drawing.Point(150, 25);
            this.tbPasswordOld.Name = "tbPasswordOld";
            this.tbPasswordOld.PasswordChar = '*';
            this.tbPasswordOld.Size = new System.Drawing.Size(100, 19);
            this.tbPasswordOld.TabIndex = 2;
            this.tbPasswordOld.TextChanged += new System.EventHandler(this.tbPasswordOld_TextChanged);
            this.tbPasswordOld.Validating += new System.ComponentModel.CancelEventHandler(this.tbPasswordOld_Validating);
            // 
            // lbPasswordOldHelp
            // 
            this.lbPasswordOldHelp.AutoSize = true;
            this.lbPasswordOldHelp.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbPasswordOldHelp.Location = new System.Drawing.Point(270, 28);
            this.lbPasswordOldHelp.Name = "lbPasswordOldHelp";
            this.lbPasswordOldHelp.Size = new System.Drawing.Size(136, 12);
            this.lbPasswordOldHelp.TabIndex = 3;
            this.lbPasswordOldHelp.Text = "Alphanumeric 4 - 8 digits";
            // 
            // lbPasswordNewHelp
            // 
            this.lbPasswordNewHelp.AutoSize = true;
            this.lbPasswordNewHelp.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbPasswordNewHelp.Location = new System.Drawing.Point(270, 62);
            this.lbPasswordNewHelp.Name = "lbPasswordNewHelp";
            this.lbPasswordNewHelp.Size = new System.Drawing.Size(136, 12);
            this.lbPasswordNewHelp.TabIndex = 5;
            this.lbPasswordNewHelp.Text = "Alphanumeric 4 - 8 digits";
            // 
            // tbPasswordNew
            // 
            this.tbPasswordNew.Location = new System.Drawing.Point(150, 59);
            this.tbPasswordNew.Name = "tbPasswordNew";
            this.tbPasswordNew.PasswordChar = '*';
            this.tbPasswordNew.Size = new System.Drawing.Size(100, 19);
            this.tbPasswordNew.TabIndex = 4;
            this.tbPasswordNew.TextChanged += new System.EventHandler(this.tbPasswordNew_TextChanged);
            this.tbPasswordNew.Validating += new System.ComponentModel.CancelEventHandler(this.tbPasswordNew_Validating);
            // 
            // btnPasswordOk
            // 
            this.btnPasswordOk.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnPasswordOk.Location = new System.Drawing.Point(38, 129);
            this.btnPasswordOk.Name = "btnPasswordOk";
            this.btnPasswordOk.Size = new System.Drawing.Size(150, 50);
            this.btnPasswordOk.TabIndex = 6;
            this.btnPasswordOk.Text = "OK";
            this.btnPasswordOk.UseVisualStyleBackColor = true;
            this.btnPasswordOk.Click += new System.EventHandler(this.btnPasswordOk_Click);
            // 
            // btnPasswordCancel
            // 
            this.btnPasswordCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnPasswordCancel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnPasswordCancel.Location = new System.Drawing.Point(236, 129);
            this.btnPasswordCancel.Name = "btnPasswordCancel";
            this.btnPasswordCancel.Size = new System.Drawing.Size(150, 50);
            this.btnPasswordCancel.TabIndex = 7;
            this.btnPasswordCancel.Text = "Cancel";
            this.btnPasswordCancel.UseVisualStyleBackColor = true;
            this.btnPasswordCancel.Click += new System.EventHandler(this.btnPasswordCancel_Click);
            // 
            // lbPasswordMessage
            // 
            this.lbPasswordMessage.AutoSize = true;
            this.lbPasswordMessage.ForeColor = System.Drawing.Color.Red;
            this.lbPasswordMessage.Location = new System.Drawing.Point(56, 93);
            this.lbPasswordMessage.Name = "lbPasswordMessage";
            this.lbPasswordMessage.Size = new System.Drawing.Size(0, 12);
            this.lbPasswordMessage.TabIndex = 8;
            // 
            // ChgPassForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnPasswordCancel;
            this.ClientSize = new System.Drawing.Size(424, 212);
            this.Controls.Add(this.lbPasswordMessage);
            this.Controls.Add(this.btnPasswordCancel);
            this.Controls.Add(this.btnPasswordOk);
            this.Controls.Add(this.lbPasswordNewHelp);
            this.Controls.Add(this.tbPasswordNew);
            this.Controls.Add(this.lbPasswordOldHelp);
            this.Controls.Add(this.tbPasswordOld);
            this.Controls.Add(this.lbPasswordNew);
            this.Controls.Add(this.lbPasswordOld);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChgPassForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Change password";
            this.Load += new System.EventHandler(this.ChgPassForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
