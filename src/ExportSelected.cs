/*
 * Collects export settings for one or more Outlook messages and passes them to an
 * ExportSelectedMails dialog. The designer-built controls hold all the choices: the format radio
 * buttons, the naming combo box and the read-only destination box that only Browse_Click fills.
 * btnExport_Click puts them together. It checks the license first, then builds the output folder,
 * then picks one format string and runs the export dialog. The hover handlers only swap images and
 * colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using System.IO;

namespace BelveNia
{
    public partial class ExportSelected : Form
    {
        /// <summary>
        /// Holds the messages to export; the list constructor replaces this list with the caller's,
        /// and the single-message constructor adds to it.
        /// </summary>
        List<MapiMessage> Messages = new List<MapiMessage>();
        public ExportSelected(List<MapiMessage> messages)
        {
            InitializeComponent();
            Messages = messages;
        }
        public ExportSelected(MapiMessage message)
        {
            InitializeComponent();
            Messages.Add(message);
        }

        /// <summary>
        /// A new license helper per form; btnExport_Click reads MyLicense from it on each click.
        /// </summary>
        TLLInterface tlli = new TLLInterface();

        private void Browse_MouseEnter(object sender, EventArgs e)
        {    Browse.Image = Properties.Resources.Folder_1;
        }

        private void Browse_MouseLeave(object sender, EventArgs e)
        {   Browse.Image = Properties.Resources.Folder;
        }

        /// <summary>
        /// DestinationPath is ReadOnly, so this dialog is the only way to fill it; cancelling
        /// leaves the previous path as it was.
        /// </summary>
        private void Browse_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                DestinationPath.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Hover inverts the button: the blue 67,130,197 used as the text color in the designer
        /// becomes the background, and MouseLeave restores it.
        /// </summary>
        private void btnCancel_MouseEnter(object sender, EventArgs e)
        {
            btnCancel.BackColor = Color.FromArgb(67, 130, 197);
            btnCancel.ForeColor = Color.White;
        }

        private void btnCancel_MouseLeave(object sender, EventArgs e)
        {
            btnCancel.BackColor = Color.White;
            btnCancel.ForeColor = Color.FromArgb(67, 130, 197);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult closes it and returns Cancel
            // to the caller.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnExport_MouseEnter(object sender, EventArgs e)
        {
            btnExport.BackColor = Color.FromArgb(67, 130, 197);
            btnExport.ForeColor = Color.White;
        }

        private void btnExport_MouseLeave(object sender, EventArgs e)
        {
            btnExport.BackColor = Color.White;
            btnExport.ForeColor = Color.FromArgb(67, 130, 197);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {

            // The license is loaded only once; the branch below looks at MyLicense again after
            // this call, so a license that still fails to load leaves it null.
            if (tlli.MyLicense == null)
            {
                string msg = "";
                bool isValid = tlli.IsLicenseValid(ref msg);
            }
            // A missing or TRIAL license opens the activation dialog and exports nothing.
            if (tlli.MyLicense == null || tlli.MyLicense.Restrictions == "TRIAL")
            {
                ActivateNow an = new ActivateNow();
                an.ShowDialog();
            }
            else
            {
                // Disabled while the modal export runs and enabled again at the end, including
                // when the path is empty.
                btnExport.Enabled = false;
                if (DestinationPath.Text == "" || DestinationPath.Text == null)
                {
                    MessageBox.Show("Please Select A Destination Path To Export Messages!", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    // CreateDirectory does nothing if the folder already exists. The "RenvoVan"
                    // name must match the success message below.
                    Directory.CreateDirectory(DestinationPath.Text + "/RenvoVan/");
                    string DestPath = DestinationPath.Text + "/RenvoVan/";
                    // The radio buttons share groupBox1, so at most one is checked and PST starts
                    // checked. The first checked one sets the format string; EML has no branch of
                    // its own and is covered by the final else.
                    if (radioButtonPst.Checked)
                    {
                        // comboBoxNaming.Text is passed as typed or chosen, for example
                        // "Subject+Date(YYYY-MM-DD)". The using block disposes the child form once
                        // ShowDialog returns.
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "pst"))
                            export.ShowDialog();
                    }
                    else if (radioButtonEmlx.Checked)
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "emlx"))
                            export.ShowDialog();
                    }
                    else if (radioButtonRtf.Checked)
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "rtf"))
                            export.ShowDialog();
                    }
                    else if (radioButtonHTML.Checked)
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "html"))
                            export.ShowDialog();
                    }
                    else if (radioButtonMhtml.Checked)
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "mhtml"))
                            export.ShowDialog();
                    }

                    else if (radioButtonIcs.Checked)
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "ics"))
                            export.ShowDialog();
                    }
                    else if (radioButtonVcf.Checked)
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "vcf"))
                            export.ShowDialog();
                    }
                    else
                    {
                        using (ExportSelectedMails export = new ExportSelectedMails(Messages, comboBoxNaming.Text, DestPath, "eml"))
                            export.ShowDialog();
                    }

                    // The success message is shown once the export dialog has returned, without
                    // looking at that dialog's result.
                    Close();
                    MessageBox.Show("Messages Saved Successfully To Selected Location Inside The Folder Named 'RenvoVan'.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                btnExport.Enabled = true;
            }
        }
    }
}
