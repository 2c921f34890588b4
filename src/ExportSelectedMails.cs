using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;

namespace BelveNia
{
    /// <summary>
    /// Progress dialog that writes the messages chosen in Export Selected into DestPath in one
    /// format, on a worker thread. Message files are named as ExportProgress names them.
    /// </summary>
    public class ExportSelectedMails : Form
    {
        List<MapiMessage> Messages;
        string NamingConvention;
        string DestPath;
        string Format;
        Thread ExportingThread;

        private ProgressBar ProgressExport;
        private Button btnAbort;
        private Label labelProgress;
        private System.ComponentModel.IContainer components = null;

        public ExportSelectedMails(List<MapiMessage> messages, string nameconvention, string destPath, string format)
        {
            InitializeComponent();
            Messages = messages;
            NamingConvention = nameconvention;
            DestPath = destPath;
            Format = format;
        }

        private void ExportSelectedMails_Load(object sender, EventArgs e)
        {
            ExportingThread = new Thread(new ThreadStart(StartExportingThread));
            ExportingThread.Start();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            ExportingThread.Abort();
            this.Close();
        }

        private void StartExportingThread()
        {
            this.Invoke((MethodInvoker)delegate
            {
                this.ProgressExport.Maximum = Messages.Count;
                this.labelProgress.Text = "[ Starting Export ....]";
            });

            if (Format == "pst")
            {
                using (PersonalStorage pst = PersonalStorage.Create(ExportProgress.AppendFileNumberIfExists(DestPath + "Selected Messages.pst", ".pst"), FileFormatVersion.Unicode))
                {
                    FolderInfo folder = pst.RootFolder.AddSubFolder("Selected Messages");
                    foreach (MapiMessage message in Messages)
                    {
                        folder.AddMessage(message);
                        Exported(message);
                    }
                }
            }
            else
            {
                foreach (MapiMessage message in Messages)
                {
                    // Contacts and appointments are cast as ExportProgress casts them, so an item
                    // of another kind throws and is skipped.
                    try
                    {
                        if (Format == "vcf")
                            ExportProgress.SaveContacts(message, DestPath);
                        else if (Format == "ics")
                            ExportProgress.SaveCalendars(message, DestPath);
                        else
                        {
                            MailMessage customMsg = MailMessageInterpretorFactory.Instance.GetIntepretor(message.MessageClass).Interpret(message);
                            string subject = message.Subject;
                            if (subject == "" || subject == null)
                                subject = "(no subject)";
                            else
                            {
                                foreach (char cx in ExportProgress.invalidChars)
                                {
                                    subject = subject.Replace(cx, '-');
                                }
                            }

                            string file = DestPath + ExportProgress.MessageFileName(message, subject, ExportProgress.ToFileName(message.SenderEmailAddress), NamingConvention);
                            if (Format == "emlx")
                                customMsg.Save(ExportProgress.AppendFileNumberIfExists(file + ".emlx", ".emlx"), SaveOptions.DefaultEmlx);
                            else
                                ExportProgress.SaveAs(customMsg, file, Format);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    Exported(message);
                }
            }

            this.Invoke((MethodInvoker)delegate
            {
                this.labelProgress.Text = "[ Export Completed! ]";
                this.ProgressExport.Value = this.ProgressExport.Maximum;
                this.DialogResult = DialogResult.OK;
                this.Close();
            });
        }

        private void Exported(MapiMessage message)
        {
            this.Invoke((MethodInvoker)delegate
            {
                this.labelProgress.Text = "[ Exporting : " + message.Subject + " ]";
                if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                    this.ProgressExport.Value = ProgressExport.Value + 1;
            });
        }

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
            this.ProgressExport = new System.Windows.Forms.ProgressBar();
            this.btnAbort = new System.Windows.Forms.Button();
            this.labelProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProgressExport
            // 
            this.ProgressExport.Location = new System.Drawing.Point(12, 51);
            this.ProgressExport.Name = "ProgressExport";
            this.ProgressExport.Size = new System.Drawing.Size(491, 23);
            this.ProgressExport.TabIndex = 0;
            // 
            // btnAbort
            // 
            this.btnAbort.BackColor = System.Drawing.Color.White;
            this.btnAbort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAbort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAbort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(130)))), ((int)(((byte)(197)))));
            this.btnAbort.Location = new System.Drawing.Point(205, 94);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(105, 31);
            this.btnAbort.TabIndex = 17;
            this.btnAbort.Text = "Abort";
            this.btnAbort.UseVisualStyleBackColor = false;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProgress.Location = new System.Drawing.Point(12, 16);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(78, 18);
            this.labelProgress.TabIndex = 18;
            this.labelProgress.Text = "Exporting...";
            // 
            // ExportSelectedMails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(515, 137);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.ProgressExport);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(531, 176);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(531, 176);
            this.Name = "ExportSelectedMails";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Progress";
            this.Load += new System.EventHandler(this.ExportSelectedMails_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
