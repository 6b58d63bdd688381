namespace ToolDataEnv
{
    public partial class EnvForm
    {
        System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown nudSearchPeriod;
        private System.Windows.Forms.Label lbSearchPeriod;
        private System.Windows.Forms.Label lbLogPath;
        private System.Windows.Forms.TextBox tbLogPath;
        private System.Windows.Forms.Button btnLogPath;
        private System.Windows.Forms.Button btnEnvOK;
        private System.Windows.Forms.Button btnEnvCancel;
        private System.Windows.Forms.GroupBox gbSearchMethod;
        private System.Windows.Forms.RadioButton rbtnSearchAuto;
        private System.Windows.Forms.RadioButton rbtnSearchManual;
        private System.Windows.Forms.Label lbDeviceSearch;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        public static int searchPeriod { get; set; }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvForm));
            this.nudSearchPeriod = new System.Windows.Forms.NumericUpDown();
            this.lbSearchPeriod = new System.Windows.Forms.Label();
            this.lbLogPath = new System.Windows.Forms.Label();
            this.tbLogPath = new System.Windows.Forms.TextBox();
            this.btnLogPath = new System.Windows.Forms.Button();
            this.btnEnvOK = new System.Windows.Forms.Button();
            this.btnEnvCancel = new System.Windows.Forms.Button();
            this.gbSearchMethod = new System.Windows.Forms.GroupBox();
            this.rbtnSearchAuto = new System.Windows.Forms.RadioButton();
            this.rbtnSearchManual = new System.Windows.Forms.RadioButton();
            this.lbDeviceSearch = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.nudSearchPeriod)).BeginInit();
            this.gbSearchMethod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // nudSearchPeriod
            // 
            this.nudSearchPeriod.Location = new System.Drawing.Point(348, 32);
            this.nudSearchPeriod.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.nudSearchPeriod.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nudSearchPeriod.Name = "nudSearchPeriod";
            this.nudSearchPeriod.Size = new System.Drawing.Size(45, 19);
            this.nudSearchPeriod.TabIndex = 0;
            this.nudSearchPeriod.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // lbSearchPeriod
            // 
            this.lbSearchPeriod.AutoSize = true;
            this.lbSearchPeriod.Location = new System.Drawing.Point(267, 36);
            this.lbSearchPeriod.Name = "lbSearchPeriod";
            this.lbSearchPeriod.Size = new System.Drawing.Size(75, 12);
            this.lbSearchPeriod.TabIndex = 1;
            this.lbSearchPeriod.Text = "Search period";
            // 
            // lbLogPath
            // 
            this.lbLogPath.AutoSize = true;
            this.lbLogPath.Location = new System.Drawing.Point(26, 114);
            this.lbLogPath.Name = "lbLogPath";
            this.lbLogPath.Size = new System.Drawing.Size(91, 12);
            this.lbLogPath.TabIndex = 2;
            this.lbLogPath.Text = "Save Log files in";
            // 
            // tbLogPath
            // 
            this.tbLogPath.Location = new System.Drawing.Point(123, 111);
            this.tbLogPath.Name = "tbLogPath";
            this.tbLogPath.Size = new System.Drawing.Size(270, 19);
            this.tbLogPath.TabIndex = 3;
            this.tbLogPath.Text = "C:\\ToolDataManagingSystem\\Log";
            this.tbLogPath.Validating += new System.ComponentModel.CancelEventHandler(this.tbLogPath_Validating);
            // 
            // btnLogPath
            // 
            this.btnLogPath.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnLogPath.Location = new System.Drawing.Point(399, 105);
            this.btnLogPath.Name = "btnLogPath";
            this.btnLogPath.Size = new System.Drawing.Size(42, 30);
            this.btnLogPath.TabIndex = 4;
            this.btnLogPath.Text = "...";
            this.btnLogPath.UseVisualStyleBackColor = true;
            this.btnLogPath.Click += new System.EventHandler(this.btnLogPath_Click);
            // 
            // btnEnvOK
            // 
            this.btnEnvOK.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnEnvOK.Location = new System.Drawing.Point(53, 153);
            this.btnEnvOK.Name = "btnEnvOK";
            this.btnEnvOK.Size = new System.Drawing.Size(150, 50);
            this.btnEnvOK.TabIndex = 5;
            this.btnEnvOK.Text = "OK";
            this.btnEnvOK.UseVisualStyleBackColor = true;
            this.btnEnvOK.Click += new System.EventHandler(this.btnEnvOK_Click);
            // 
            // btnEnvCancel
            // 
            this.btnEnvCancel.CausesValidation = false;
            this.btnEnvCancel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnEnvCancel.Location = new System.Drawing.Point(253, 153);
            this.btnEnvCancel.Name = "btnEnvCancel";
            this.btnEnvCancel.Size = new System.Drawing.Size(150, 50);
            this.btnEnvCancel.TabIndex = 6;
            this.btnEnvCancel.Text = "Cancel";
            this.btnEnvCancel.UseVisualStyleBackColor = true;
            this.btnEnvCancel.Click += new System.EventHandler(this.btnEnvCancel_Click);
            // 
            // gbSearchMethod
            // 
            this.gbSearchMethod.Controls.Add(this.rbtnSearchAuto);
            this.gbSearchMethod.Controls.Add(this.rbtnSearchManual);
            this.gbSearchMethod.Location = new System.Drawing.Point(113, 12);
            this.gbSearchMethod.Name = "gbSearchMethod";
            this.gbSearchMethod.Size = new System.Drawing.Size(105, 75);
            this.gbSearchMethod.TabIndex = 7;
            this.gbSearchMethod.TabStop = false;
            this.gbSearchMethod.Text = "Method";
            // 
            // rbtnSearchAuto
            // 
            this.rbtnSearchAuto.AutoSize = true;
            this.rbtnSearchAuto.Checked = true;
            this.rbtnSearchAuto.Location = new System.Drawing.Point(14, 20);
            this.rbtnSearchAuto.Name = "rbtnSearchAuto";
            this.rbtnSearchAuto.Size = new System.Drawing.Size(75, 16);
            this.rbtnSearchAuto.TabIndex = 1;
            this.rbtnSearchAuto.TabStop = true;
            this.rbtnSearchAuto.Text = "Automatic";
            this.rbtnSearchAuto.UseVisualStyleBackColor = true;
            this.rbtnSearchAuto.CheckedChanged += new System.EventHandler(this.rbtnSearchAuto_CheckedChanged);
            // 
            // rbtnSearchManual
            // 
            this.rbtnSearchManual.AutoSize = true;
            this.rbtnSearchManual.Location = new System.Drawing.Point(14, 44);
            this.rbtnSearchManual.Name = "rbtnSearchManual";
            this.rbtnSearchManual.Size = new System.Drawing.Size(59, 16);
            this.rbtnSearchManual.TabIndex = 0;
            this.rbtnSearchManual.Text = "Manual";
            this.rbtnSearchManual.UseVisualStyleBackColor = true;
            this.rbtnSearchManual.CheckedChanged += new System.EventHandler(this.rbtnSearchManual_CheckedChanged);
            // 
            // lbDeviceSearch
            // 
            this.lbDeviceSearch.AutoSize = true;
            this.lbDeviceSearch.Location = new System.Drawing.Point(26, 32);
            this.lbDeviceSearch.Name = "lbDeviceSearch";
            this.lbDeviceSearch.Size = new System.Drawing.Size(78, 12);
            this.lbDeviceSearch.TabIndex = 8;
            this.lbDeviceSearch.Text = "Device search";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // EnvForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 221);
            this.Controls.Add(this.lbDeviceSearch);
            this.Controls.Add(this.gbSearchMethod);
            this.Controls.Add(this.btnEnvCancel);
            this.Controls.Add(this.btnEnvOK);
            this.Controls.Add(this.btnLogPath);
            this.Controls.Add(this.tbLogPath);
            this.Controls.Add(this.lbLogPath);
            this.Controls.Add(this.lbSearchPeriod);
            this.Controls.Add(this.nudSearchPeriod);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnvForm";
            this.Text = "Preference";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EnvForm_FormClosing);
            this.Load += new System.EventHandler(this.EnvForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudSearchPeriod)).EndInit();
            this.gbSearchMethod.ResumeLayout(false);
            this.gbSearchMethod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
