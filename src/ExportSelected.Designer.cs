using System.ComponentModel;

namespace BelveNia
{
    partial class ExportSelected
    {
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.RadioButton radioButtonPst;
        private System.Windows.Forms.RadioButton radioButtonHTML;
        private System.Windows.Forms.RadioButton radioButtonEmlx;
        private System.Windows.Forms.RadioButton radioButtonEml;
        private System.Windows.Forms.RadioButton radioButtonMhtml;
        private System.Windows.Forms.RadioButton radioButtonRtf;
        private System.Windows.Forms.GroupBox groupBoxNaming;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxNaming;
        private System.Windows.Forms.PictureBox Browse;
        private System.Windows.Forms.TextBox DestinationPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BelveNia.ExportSelected));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.radioButtonPst = new System.Windows.Forms.RadioButton();
            this.radioButtonHTML = new System.Windows.Forms.RadioButton();
            this.radioButtonEmlx = new System.Windows.Forms.RadioButton();
            this.radioButtonEml = new System.Windows.Forms.RadioButton();
            this.radioButtonMhtml = new System.Windows.Forms.RadioButton();
            this.radioButtonRtf = new System.Windows.Forms.RadioButton();
            this.groupBoxNaming = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxNaming = new System.Windows.Forms.ComboBox();
            this.Browse = new System.Windows.Forms.PictureBox();
            this.DestinationPath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonIcs = new System.Windows.Forms.RadioButton();
            this.radioButtonVcf = new System.Windows.Forms.RadioButton();
            this.groupBoxNaming.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Browse)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(130)))), ((int)(((byte)(197)))));
            this.btnCancel.Location = new System.Drawing.Point(370, 362);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(105, 31);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnCancel.MouseEnter += new System.EventHandler(this.btnCancel_MouseEnter);
            this.btnCancel.MouseLeave += new System.EventHandler(this.btnCancel_MouseLeave);
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.Color.White;
            this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(130)))), ((int)(((byte)(197)))));
            this.btnExport.Image = global::BelveNia.Properties.Resources.export;
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExport.Location = new System.Drawing.Point(529, 362);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(105, 31);
            this.btnExport.TabIndex = 31;
            this.btnExport.Text = "Export";
            this.btnExport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            this.btnExport.MouseEnter += new System.EventHandler(this.btnExport_MouseEnter);
            this.btnExport.MouseLeave += new System.EventHandler(this.btnExport_MouseLeave);
            // 
            // radioButtonPst
            // 
            this.radioButtonPst.AutoSize = true;
            this.radioButtonPst.Checked = true;
            this.radioButtonPst.Location = new System.Drawing.Point(12, 24);
            this.radioButtonPst.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonPst.Name = "radioButtonPst";
            this.radioButtonPst.Size = new System.Drawing.Size(170, 17);
            this.radioButtonPst.TabIndex = 27;
            this.radioButtonPst.TabStop = true;
            this.radioButtonPst.Text = "PST ( Microsoft Outlook (.pst) )";
            this.radioButtonPst.UseVisualStyleBackColor = true;
            // 
            // radioButtonHTML
            // 
            this.radioButtonHTML.AutoSize = true;
            this.radioButtonHTML.Location = new System.Drawing.Point(301, 24);
            this.radioButtonHTML.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonHTML.Name = "radioButtonHTML";
            this.radioButtonHTML.Size = new System.Drawing.Size(236, 17);
            this.radioButtonHTML.TabIndex = 2;
            this.radioButtonHTML.Text = "HTML ( Save e-mails as HTML Web Pages )";
            this.radioButtonHTML.UseVisualStyleBackColor = true;
            // 
            // radioButtonEmlx
            // 
            this.radioButtonEmlx.AutoSize = true;
            this.radioButtonEmlx.Location = new System.Drawing.Point(12, 70);
            this.radioButtonEmlx.Name = "radioButtonEmlx";
            this.radioButtonEmlx.Size = new System.Drawing.Size(87, 17);
            this.radioButtonEmlx.TabIndex = 1;
            this.radioButtonEmlx.Text = "EMLX (.emlx)";
            this.radioButtonEmlx.UseVisualStyleBackColor = true;
            // 
            // radioButtonEml
            // 
            this.radioButtonEml.AutoSize = true;
            this.radioButtonEml.Location = new System.Drawing.Point(12, 47);
            this.radioButtonEml.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonEml.Name = "radioButtonEml";
            this.radioButtonEml.Size = new System.Drawing.Size(135, 17);
            this.radioButtonEml.TabIndex = 0;
            this.radioButtonEml.Text = "EML ( RFC 822 (.eml) ) ";
            this.radioButtonEml.UseVisualStyleBackColor = true;
            // 
            // radioButtonMhtml
            // 
            this.radioButtonMhtml.AutoSize = true;
            this.radioButtonMhtml.Location = new System.Drawing.Point(301, 47);
            this.radioButtonMhtml.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonMhtml.Name = "radioButtonMhtml";
            this.radioButtonMhtml.Size = new System.Drawing.Size(254, 17);
            this.radioButtonMhtml.TabIndex = 0;
            this.radioButtonMhtml.Text = "MHTML ( Save e-mails as MHTML Web Pages )";
            this.radioButtonMhtml.UseVisualStyleBackColor = true;
            // 
            // radioButtonRtf
            // 
            this.radioButtonRtf.AutoSize = true;
            this.radioButtonRtf.Location = new System.Drawing.Point(301, 70);
            this.radioButtonRtf.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonRtf.Name = "radioButtonRtf";
            this.radioButtonRtf.Size = new System.Drawing.Size(145, 17);
            this.radioButtonRtf.TabIndex = 0;
            this.radioButtonRtf.Text = "RTF ( Rich Text Format ) ";
            this.radioButtonRtf.UseVisualStyleBackColor = true;
            // 
            // groupBoxNaming
            // 
            this.groupBoxNaming.Controls.Add(this.label3);
            this.groupBoxNaming.Controls.Add(this.comboBoxNaming);
            this.groupBoxNaming.Location = new System.Drawing.Point(11, 156);
            this.groupBoxNaming.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxNaming.Name = "groupBoxNaming";
            this.groupBoxNaming.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBoxNaming.Size = new System.Drawing.Size(623, 89);
            this.groupBoxNaming.TabIndex = 29;
            this.groupBoxNaming.TabStop = false;
            this.groupBoxNaming.Text = "Naming Convention ( Applicable Only For Mails )";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 41);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(214, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Select Naming Convention For Saving Mails";
            // 
            // comboBoxNaming
            // 
            this.comboBoxNaming.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F);
            this.comboBoxNaming.FormattingEnabled = true;
            this.comboBoxNaming.Items.AddRange(new object[] {
            "Subject",
            "Subject+Date(YYYY-MM-DD)",
            "Subject+Date(DD-MM-YYYY)",
            "Date(YYYY-MM-DD)+Subject",
            "From+Subject+Date(DD-MM-YYYY)",
            "From+Subject+Date(YYYY-MM-DD)",
            "Date(DD-MM-YYYY)+From+Subject",
            "Date(YYYY-MM-DD)+From+Subject"});
            this.comboBoxNaming.Location = new System.Drawing.Point(240, 36);
            this.comboBoxNaming.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.comboBoxNaming.Name = "comboBoxNaming";
            this.comboBoxNaming.Size = new System.Drawing.Size(364, 23);
            this.comboBoxNaming.TabIndex = 0;
            this.comboBoxNaming.Text = "Subject";
            // 
            // Browse
            // 
            this.Browse.Image = global::BelveNia.Properties.Resources.Folder;
            this.Browse.Location = new System.Drawing.Point(561, 22);
            this.Browse.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Browse.Name = "Browse";
            this.Browse.Size = new System.Drawing.Size(48, 46);
            this.Browse.TabIndex = 2;
            this.Browse.TabStop = false;
            this.Browse.Click += new System.EventHandler(this.Browse_Click);
            this.Browse.MouseEnter += new System.EventHandler(this.Browse_MouseEnter);
            this.Browse.MouseLeave += new System.EventHandler(this.Browse_MouseLeave);
            // 
            // DestinationPath
            // 
            this.DestinationPath.BackColor = System.Drawing.Color.White;
            this.DestinationPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.DestinationPath.Location = new System.Drawing.Point(134, 38);
            this.DestinationPath.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.DestinationPath.Name = "DestinationPath";
            this.DestinationPath.ReadOnly = true;
            this.DestinationPath.Size = new System.Drawing.Size(419, 23);
            this.DestinationPath.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 43);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(118, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Select Destination Path";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.Browse);
            this.groupBox4.Controls.Add(this.DestinationPath);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Location = new System.Drawing.Point(13, 258);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox4.Size = new System.Drawing.Size(621, 87);
            this.groupBox4.TabIndex = 28;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Destination Path";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonPst);
            this.groupBox1.Controls.Add(this.radioButtonHTML);
            this.groupBox1.Controls.Add(this.radioButtonVcf);
            this.groupBox1.Controls.Add(this.radioButtonIcs);
            this.groupBox1.Controls.Add(this.radioButtonEmlx);
            this.groupBox1.Controls.Add(this.radioButtonEml);
            this.groupBox1.Controls.Add(this.radioButtonMhtml);
            this.groupBox1.Controls.Add(this.radioButtonRtf);
            this.groupBox1.Location = new System.Drawing.Point(11, 12);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Size = new System.Drawing.Size(623, 128);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Select Export Option";
            // 
            // radioButtonIcs
            // 
            this.radioButtonIcs.AutoSize = true;
            this.radioButtonIcs.Location = new System.Drawing.Point(12, 93);
            this.radioButtonIcs.Name = "radioButtonIcs";
            this.radioButtonIcs.Size = new System.Drawing.Size(67, 17);
            this.radioButtonIcs.TabIndex = 1;
            this.radioButtonIcs.Text = "ICS (.ics)";
            this.radioButtonIcs.UseVisualStyleBackColor = true;
            // 
            // radioButtonVcf
            // 
            this.radioButtonVcf.AutoSize = true;
            this.radioButtonVcf.Location = new System.Drawing.Point(301, 93);
            this.radioButtonVcf.Name = "radioButtonVcf";
            this.radioButtonVcf.Size = new System.Drawing.Size(72, 17);
            this.radioButtonVcf.TabIndex = 1;
            this.radioButtonVcf.Text = "VCF (.vcf)";
            this.radioButtonVcf.UseVisualStyleBackColor = true;
            // 
            // ExportSelected
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(645, 402);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.groupBoxNaming);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(661, 424);
            this.Name = "ExportSelected";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Selected";
            this.groupBoxNaming.ResumeLayout(false);
            this.groupBoxNaming.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Browse)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonVcf;
        private System.Windows.Forms.RadioButton radioButtonIcs;
    }
}
