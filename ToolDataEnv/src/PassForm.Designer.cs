namespace ToolDataEnv
{
    public partial class PassForm
    {
        System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Button btnPasswordOk;
        private System.Windows.Forms.Button btnPasswordCancel;
        private System.Windows.Forms.Label lbPasswordMessage;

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
            this.lbPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.btnPasswordOk = new System.Windows.Forms.Button();
            this.btnPasswordCancel = new System.Windows.Forms.Button();
            this.lbPasswordMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new System.Drawing.Point(36, 28);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(54, 12);
            this.lbPassword.TabIndex = 0;
            this.lbPassword.Text = "Password";
            this.lbPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(150, 25);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(100, 19);
            this.tbPassword.TabIndex = 1;
            // 
            // btnPasswordOk
            // 
            this.btnPasswordOk.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnPasswordOk.Location = new System.Drawing.Point(38, 95);
            this.btnPasswordOk.Name = "btnPasswordOk";
            this.btnPasswordOk.Size = new System.Drawing.Size(150, 50);
            this.btnPasswordOk.TabIndex = 2;
            this.btnPasswordOk.Text = "OK";
            this.btnPasswordOk.UseVisualStyleBackColor = true;
            this.btnPasswordOk.Click += new System.EventHandler(this.btnPasswordOk_Click);
            // 
            // btnPasswordCancel
            // 
            this.btnPasswordCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnPasswordCancel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnPasswordCancel.Location = new System.Drawing.Point(236, 95);
            this.btnPasswordCancel.Name = "btnPasswordCancel";
            this.btnPasswordCancel.Size = new System.Drawing.Size(150, 50);
            this.btnPasswordCancel.TabIndex = 3;
            this.btnPasswordCancel.Text = "Cancel";
            this.btnPasswordCancel.UseVisualStyleBackColor = true;
            this.btnPasswordCancel.Click += new System.EventHandler(this.btnPasswordCancel_Click);
            // 
            // lbPasswordMessage
            // 
            this.lbPasswordMessage.AutoSize = true;
            this.lbPasswordMessage.ForeColor = System.Drawing.Color.Red;
            this.lbPasswordMessage.Location = new System.Drawing.Point(56, 62);
            this.lbPasswordMessage.Name = "lbPasswordMessage";
            this.lbPasswordMessage.Size = new System.Drawing.Size(0, 12);
            this.lbPasswordMessage.TabIndex = 4;
            // 
            // PassForm
            // 
            this.AcceptButton = this.btnPasswordOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnPasswordCancel;
            this.ClientSize = new System.Drawing.Size(424, 178);
            this.Controls.Add(this.lbPasswordMessage);
            this.Controls.Add(this.btnPasswordCancel);
            this.Controls.Add(this.btnPasswordOk);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lbPassword);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PassForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Password";
            this.Load += new System.EventHandler(this.PassForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
