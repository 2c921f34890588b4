/*
 * Runs one export of an opened mailbox storage on a background thread while this small dialog
 * shows a label and a progress bar. Option picks what is exported: contacts, calendars, checked
 * folders or everything. Format picks the output: a new PST, an MBOX built from an intermediate
 * PST, or one file per item as MSG, EML, MHTML, vCard or iCalendar, written into directories that
 * mirror the folders. The tree walks map each checked node back to its source folder by setting
 * folderName and folderId and then calling SearchFolder, which leaves the match in Folder, so
 * those three fields must be set and read in that order. The worker touches controls only through
 * Invoke, and it sets DialogResult when it finishes: OK after a completed export and Abort after a
 * reported failure.
 */
using System;
using Aspose.Email.Outlook.Pst;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Formats.Mbox;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using Aspose.Email;
using System.IO;
using System.Globalization;

namespace BelveNia
{
    /// <summary>
    /// The outcome leaves the form through its DialogResult, which the worker sets with Invoke. The
    /// worker reads the option fields and writes folderName, folderId, Folder and SplitCount
    /// without any lock. The UI thread reaches the controls only through the Abort button and
    /// through the delegates the worker passes to Invoke.
    /// </summary>
    public class ExportProgress : Form
    {
        /// <summary>
        /// When true, each item loop stops at 20 items, progress maxima are fixed at 20, and the
        /// PST split refuses to run. The returns that enforce the limit leave the whole current
        /// method, so whatever that call had left, such as the folder's subfolders, is skipped as
        /// well.
        /// </summary>
        bool Demo = false;
        /// <summary>
        /// Length in bytes of the source file, read once by the constructor. Only the split
        /// estimate in ExportAll uses it.
        /// </summary>
        long FileSize;
        /// <summary>
        /// The opened source storage that every export reads from. It belongs to the caller: this
        /// form never disposes it, and the split attaches its event handlers to it.
        /// </summary>
        PersonalStorage PST;
        /// <summary>
        /// Folder tree of the source. Nodes[0] is the root node, whose children are the top-level
        /// folders. Each node's Text is the folder's display name, possibly followed by an item
        /// count, and its Tag holds the folder's entry id string, the pair that SearchFolder
        /// matches on.
        /// </summary>
        TreeView PstTree;
        /// <summary>
        /// Worker thread started by the Load handler and aborted by btnAbort_Click.
        /// </summary>
        Thread ExportingThread;
        /// <summary>
        /// Search keys for SearchFolder, set before each search and also shown in the progress
        /// label. Recursive calls overwrite them, so they hold only the folder currently being
        /// handled.
        /// </summary>
        string folderName;
        string folderId;
        /// <summary>
        /// Estimated number of split chunks, which sizes each chunk's progress step. It stays 1
        /// unless a split runs with Demo off.
        /// </summary>
        int SplitCount = 1;
        /// <summary>
        /// Result of the last SearchFolder call, or null when nothing matched. The export methods
        /// read their source items from it.
        /// </summary>
        FolderInfo Folder;
        /// <summary>
        /// Output directory. Every output path is built as DestinationPath + "/" + a name.
        /// </summary>
        string DestinationPath;
        /// <summary>
        /// Output format key. The dispatches here handle pst, msg, eml, mbox, mhtml and default,
        /// and any other value falls to the last branch of each dispatch.
        /// </summary>
        string Format;
        /// <summary>
        /// Path of the source file. Outputs are named after its file name without extension.
        /// </summary>
        string OstFilePath;
        /// <summary>
        /// Key passed to MessageFileName to shape each message's file name.
        /// </summary>
        string NamingConvention;
        /// <summary>
        /// Which export runs: contacts, calendars, selected or all. Any other value makes
        /// StartExportingThread do nothing.
        /// </summary>
        string Option;
        /// <summary>
        /// Split settings for the pst export of all folders. SplitSize is the chunk size in
        /// SizeUnit, which is MB or is otherwise treated as GB.
        /// </summary>
        bool SplitOption;
        decimal SplitSize;
        string SizeUnit;
        TLLInterface tlli = new TLLInterface();
        /// <summary>
        /// Characters that become '-' in subjects before the subjects are used as file names.
        /// Folder names and sender addresses go through ToFileName instead, which uses the
        /// platform's own list.
        /// </summary>
        internal static char[] invalidChars = { '\\', '/', ':', '*', '?', '\"', '<', '>', '|', '[', ']', '^', '`', '~' };
        /// <summary>
        /// The item count at the end of tree node text, so that "Inbox (12)" becomes "Inbox" and
        /// "Archive (old) (3)" becomes "Archive (old)". A text without a count stays as it is.
        /// </summary>
        Regex itemCount = new Regex(@" \([0-9]+\)$");

        private ProgressBar ProgressExport;
        private Button btnAbort;
        private Label labelProgress;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Stores the source, the tree and the choices. No export work starts until the form's Load
        /// event.
        /// </summary>
        public ExportProgress(PersonalStorage PST, TreeView tree, string ostFilePath, string nameconvention, string path, string option, string format, bool splitoption, decimal splitsize, string sizeunit, bool demo)
        {
            InitializeComponent();
            this.PST = PST;
            PstTree = tree;
            OstFilePath = ostFilePath;
            NamingConvention = nameconvention;
            DestinationPath = path;
            Option = option;
            Format = format;
            SplitOption = splitoption;
            SplitSize = splitsize;
            SizeUnit = sizeunit;
            Demo = demo;

            // FileInfo.Length throws FileNotFoundException when the file does not exist, so the
            // form cannot be constructed for a missing source path.
            FileSize = new FileInfo(OstFilePath).Length;
        }

        private void ExportProgress_Load(object sender, EventArgs e)
        {
            // The export runs on its own thread so the dialog keeps painting. Every control access
            // from that thread goes through Invoke. It is a background thread, so an Invoke left
            // waiting once the dialog's message loop has ended does not keep the program running.
            ExportingThread = new Thread(new ThreadStart(StartExportingThread));
            ExportingThread.IsBackground = true;
            ExportingThread.Start();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            // Abort raises ThreadAbortException inside the worker at whatever step it has reached,
            // and ExportFailed treats that exception as no failure. Close then runs at once,
            // without waiting for the worker.
            ExportingThread.Abort();
            this.Close();
        }

        /// <summary>
        /// Shows why the export failed and closes the dialog with Abort, not OK. The
        /// ThreadAbortException of an Abort click is no failure, so it shows nothing.
        /// </summary>
        private void ExportFailed(Exception ex)
        {
            if (ex is ThreadAbortException)
                return;
            // MessageBox.Show runs on the worker thread, so the export thread waits here until the
            // box is dismissed. Only then is the result set.
            MessageBox.Show(ex.Message, "Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.Invoke((MethodInvoker)delegate
            {
                // Setting DialogResult on a form shown with ShowDialog also closes it.
                this.DialogResult = DialogResult.Abort;
            });
        }

        /// <summary>
        /// Dispatches on Option. Contacts and calendars walk every top-level folder of the source,
        /// selected exports the checked tree nodes and reports failures through ExportFailed, and
        /// all finishes and closes the dialog inside ExportAll.
        /// </summary>
        private void StartExportingThread()
        {
            if (Option == "contacts")
            {
                foreach (FolderInfo inFolder in PST.RootFolder.GetSubFolders())
                {
                    // Each top-level folder becomes a directory under DestinationPath/<source
                    // name>. For the source box.ost and the destination out, that is
                    // out/box/<folder>. CreateDirectory inside ExportContacts also creates the
                    // missing parents.
                    ExportContacts(inFolder, DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath));
                }

                // This branch sets OK without calling Close, while the calendars branch below does
                // both.
                this.Invoke((MethodInvoker)delegate
                {
                    this.DialogResult = DialogResult.OK;
                });
            }
            else if (Option == "calendars")
            {
                foreach (FolderInfo inFolder in PST.RootFolder.GetSubFolders())
                {
                    ExportCalendars(inFolder, DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath));
                }

                this.Invoke((MethodInvoker)delegate
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                });
            }
            else if (Option == "selected")
            {
                // A failure that the export does not catch itself, such as a message that can't be
                // copied for MBOX, is reported here instead of ending the program.
                try
                {
                    this.ExportSelected();
                }
                catch (Exception ex)
                {
                    ExportFailed(ex);
                    return;
                }

                // Reached only when ExportSelected returned normally. The bar is forced full here
                // because the per-folder walks reset it to 0 after each folder.
                this.Invoke((MethodInvoker)delegate
                {
                    this.labelProgress.Text = "[ Export Completed! ]";
                    this.ProgressExport.Value = this.ProgressExport.Maximum;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                });
            }
            else if (Option == "all")
            {
                // ExportAll sets the dialog result itself, so nothing follows here.
                this.ExportAll();
            }
        }

        /// <summary>
        /// Depth-first search for the folder whose display name and entry id string both equal
        /// folderName and folderId. Folder is assigned only on a match, so the callers set it to
        /// null first, and it stays null when nothing matches. The last match wins, and a matched
        /// folder's own subfolders are not searched.
        /// </summary>
        private void SearchFolder(FolderInfo folderInfo)
        {
            if (folderInfo.HasSubFolders)
            {
                foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                {
                    // Both the name and the entry id must match, so folders with the same name in
                    // different places are told apart. A folder that fails either test is searched
                    // below.
                    if (inFolder.DisplayName == folderName && inFolder.EntryIdString == folderId)
                    {
                        Folder = inFolder;
                    }
                    else
                        SearchFolder(inFolder);
                }
            }
        }

        /// <summary>
        /// Exports only the checked folders under the tree's root node and chooses the walk by
        /// Format. A Format not listed in the switch uses the default walk, which writes contacts,
        /// appointments and messages according to the kind of folder.
        /// </summary>
        private void ExportSelected()
        {

            this.Invoke((MethodInvoker)delegate
            {
                this.ProgressExport.Value = 1;
                this.labelProgress.Text = "[ Starting Export ....]";
            });

            switch (Format)
            {
                case "pst":

                    // The name joins the source name, "-Selected Folders" and the long time string
                    // with ':' and '/' removed, so runs in different seconds get different files.
                    // A long time of 3:05:07 PM becomes 30507 PM.
                    using (PersonalStorage pst = PersonalStorage.Create(DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath) + "-Selected Folders" + DateTime.Now.ToLongTimeString().Replace(":", "").Replace("/", "") + ".pst", Aspose.Email.Outlook.Pst.FileFormatVersion.Unicode))
                    {
                        // ExportPst walks the whole tree and adds each checked folder directly
                        // under the new file's root.
                        ExportPst(pst, PstTree.Nodes[0]);
                    }

                    break;

                case "msg":
                    string dir = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                    // Each of these formats writes into one directory named after the source. The
                    // walk then adds a subdirectory for each checked folder and for each of its
                    // subfolders.
                    Directory.CreateDirectory(dir);
                    ExportMsg(PstTree.Nodes[0], dir);
                    break;

                case "eml":
                    string dir2 = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                    Directory.CreateDirectory(dir2);
                    ExportEml(PstTree.Nodes[0], dir2);
                    break;

                case "mhtml":
                    string dir3 = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                    Directory.CreateDirectory(dir3);
                    ExportMhtml(PstTree.Nodes[0], dir3);
                    break;

                case "mbox":
                    // MBOX is produced in two steps. The checked folders are first copied into a
                    // new intermediate PST in DestinationPath, named "Selected Folders" plus the
                    // time, and that file is then converted.
                    using (PersonalStorage pst2 = PersonalStorage.Create(DestinationPath + "/" + "Selected Folders" + DateTime.Now.ToLongTimeString().Replace(":", "").Replace("/", "") + ".pst",
                        Aspose.Email.Outlook.Pst.FileFormatVersion.Unicode))
                    {
                        ExportMbox(pst2, PstTree.Nodes[0]);

                        // The conversion runs inside pst2's using block, while the storage is
                        // still open. The .mbox is named after the source only, so every run
                        // targets the same path.
                        using (MboxStorageWriter mbox = new MboxrdStorageWriter(DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath) + ".mbox", false))
                        {
                            MailboxConverter.ConvertPersonalStorageToMbox(pst2, mbox, null);
                        }
                    }

                    break;

                default:
                    string dir4 = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                    Directory.CreateDirectory(dir4);
                    ExportDefault(PstTree.Nodes[0], dir4);
                    break;
            }

        }

        /// <summary>
        /// Exports everything in the source. Most branches read the source folders directly, while
        /// the pst-without-split and mbox branches go through the tree. The final block sets OK and
        /// closes the dialog for every branch that did not return early.
        /// </summary>
        private void ExportAll()
        {

            //pst file 

            if (Format == "pst")
            {
                if (SplitOption == true)
                {
                    if (Demo == true)
                    {
                        // In demo mode nothing is split. The message box appears on the worker
                        // thread, and the method then goes on to the final block, which reports
                        // OK.
                        MessageBox.Show("To Use This Feature Please Puchase A Valid License!", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            // A maximum of 102 and a start of 2 leave exactly 100 steps for the
                            // chunks. With SplitCount 4, each StorageProcessed event adds 100 / 4
                            // = 25, giving 27, 52, 77 and 102.
                            this.ProgressExport.Maximum = 102;
                            this.ProgressExport.Value = 2;
                        });

                        try
                        {
                            if (SizeUnit == "MB")
                            {
                                // Estimated number of chunks, used only to size the progress
                                // steps. Convert.ToInt32 rounds a decimal to the nearest integer,
                                // with ties going to even. A 2,500 MB file split at 1,000 MB gives
                                // 2.5 and so 2, and a file under half a chunk gives 0. A SplitSize
                                // of 0 throws DivideByZeroException, which the catch below
                                // reports.
                                SplitCount = Convert.ToInt32(FileSize / (SplitSize * 1024 * 1024));
                                // The handlers are attached before SplitInto so that the events
                                // raised during the split reach this form.
                                PST.StorageProcessed += new Aspose.Email.Outlook.Pst.StorageProcessedEventHandler(PstSplit_OnStorageProcessed);
                                PST.ItemMoved += new Aspose.Email.Outlook.Pst.ItemMovedEventHandler(PstSplit_OnItemMoved);
                                // SplitInto takes the chunk size in bytes as a long, so a
                                // SplitSize of 1.5 MB gives 1.5 × 1,048,576 = 1,572,864. The
                                // chunks are written into DestinationPath.
                                PST.SplitInto((long)(SplitSize * 1024 * 1024), DestinationPath + "/");
                            }
                            else
                            {
                                // Same steps with the GB factor 1024³ = 1,073,741,824. A file of
                                // exactly 3 GB split at 2 GB gives 1.5, which rounds to 2.
                                SplitCount = Convert.ToInt32(FileSize / (SplitSize * 1024 * 1024 * 1024));
                                PST.StorageProcessed += new Aspose.Email.Outlook.Pst.StorageProcessedEventHandler(PstSplit_OnStorageProcessed);
                                PST.ItemMoved += new Aspose.Email.Outlook.Pst.ItemMovedEventHandler(PstSplit_OnItemMoved);
                                PST.SplitInto((long)(SplitSize * 1024 * 1024 * 1024), DestinationPath + "/");
                            }

                        }
                        catch (Exception ex)
                        {
                            ExportFailed(ex);
                            return;
                        }

                        // A failed split has been reported above, so the bar is set to full only
                        // after a split that succeeded.
                        this.Invoke((MethodInvoker)delegate
                        {
                            this.ProgressExport.Value = this.ProgressExport.Maximum;
                        });

                    }

                }
                else
                {
                    // Without splitting, every child of the tree root is copied, checked or not,
                    // into one new Unicode PST named after the source plus the time. ExportAllPst
                    // keeps the folder hierarchy.
                    using (PersonalStorage pst = PersonalStorage.Create(DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath) + DateTime.Now.ToLongTimeString().Replace(":", "").Replace("/", "") + ".pst", Aspose.Email.Outlook.Pst.FileFormatVersion.Unicode))
                    {
                        // Nodes[0] is the root node. Only its children become folders in the
                        // output, and the root itself gets none.
                        foreach (TreeNode n in PstTree.Nodes[0].Nodes)
                        {
                            ExportAllPst(pst, n, pst.RootFolder);
                        }
                    }
                }
            }
            else if (Format == "msg")
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 1;
                    this.labelProgress.Text = "[ Starting Export to MSG ....]";
                });

                string dir = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                Directory.CreateDirectory(dir);
                // The top-level folders come straight from the source storage, not from the tree,
                // so check marks play no part here. ExtractFolder resets the bar's maximum for
                // each folder that holds items.
                foreach (FolderInfo inFolder in PST.RootFolder.GetSubFolders())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 10;
                        this.labelProgress.Text = "[ Exporting : " + inFolder.DisplayName + " ]";
                    });
                    ExtractFolder(inFolder, "msg", dir);
                }

                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = this.ProgressExport.Maximum;
                    this.labelProgress.Text = "[ Export Completed.. ]";
                    this.DialogResult = DialogResult.OK;
                });

            }
            else if (Format == "eml")
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 1;
                    this.labelProgress.Text = "[ Starting Export to EML ....]";
                });

                string dir = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                Directory.CreateDirectory(dir);
                foreach (FolderInfo inFolder in PST.RootFolder.GetSubFolders())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 10;
                        this.labelProgress.Text = "[ Exporting : " + inFolder.DisplayName + " ]";
                    });
                    // Same walk as the msg branch, saving each message as .eml.
                    ExtractFolder(inFolder, "eml", dir);
                }

                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = this.ProgressExport.Maximum;
                    this.labelProgress.Text = "[ Export Completed.. ]";
                    this.DialogResult = DialogResult.OK;
                });

            }
            else if (Format == "mbox")
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 1;
                    this.labelProgress.Text = "[ Exporting : " + Path.GetFileNameWithoutExtension(OstFilePath) + ".ost into " + Path.GetFileNameWithoutExtension(OstFilePath) + ".mbox ]";
                });
                try
                {
                    // An exception anywhere in this path is reported, and the dialog closes
                    // without OK. The intermediate PST stays next to the .mbox.
                    using (PersonalStorage pst = PersonalStorage.Create(DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath) + DateTime.Now.ToLongTimeString().Replace(":", "").Replace("/", "") + ".pst",
                        Aspose.Email.Outlook.Pst.FileFormatVersion.Unicode))
                    {
                        // ExportMbox copies only the checked nodes under the tree root, here as in
                        // the selected export.
                        ExportMbox(pst, PstTree.Nodes[0]);
                        // The .mbox is written only after the intermediate PST is filled, and
                        // inside its using block, so the storage is still open.
                        using (MboxStorageWriter mbox = new MboxrdStorageWriter(DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath) + ".mbox", false))
                        {
                            MailboxConverter.ConvertPersonalStorageToMbox(pst, mbox, null);
                        }
                    }

                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = this.ProgressExport.Maximum;
                    });
                }
                catch (Exception ex)
                {
                    ExportFailed(ex);
                    return;
                }
            }
            else if (Format == "default")
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 1;
                    this.labelProgress.Text = "[ Starting Export to Standard Format ....]";
                });
                // ExtractDefault picks the output by folder name. Contacts folders give .vcf files
                // and calendar-like folders give .ics files. The other folders go through SaveAs
                // with the key "default", which writes .msg.
                string dir = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                Directory.CreateDirectory(dir);
                foreach (FolderInfo inFolder in PST.RootFolder.GetSubFolders())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 1;
                        this.labelProgress.Text = "[ Exporting : " + inFolder.DisplayName + " ]";
                    });
                    ExtractDefault(inFolder, "default", dir);
                }

                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = this.ProgressExport.Maximum;
                    this.labelProgress.Text = "[ Export Completed.. ]";
                });

            }
            else if (Format == "mhtml")
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 1;
                    this.labelProgress.Text = "[ Starting Export to MHTML ....]";
                });

                string dir = DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath);
                Directory.CreateDirectory(dir);
                foreach (FolderInfo inFolder in PST.RootFolder.GetSubFolders())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 10;
                        this.labelProgress.Text = "[ Exporting : " + inFolder.DisplayName + " ]";
                    });
                    // Same walk as the msg branch, saving each message as .mhtml.
                    ExtractFolder(inFolder, "mhtml", dir);
                }

                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = this.ProgressExport.Maximum;
                    this.labelProgress.Text = "[ Export Completed.. ]";
                });

            }
            else
            {
                // The copy is named after the source file, so "mail.ost" becomes "mail.pst".
                PST.SaveAs(DestinationPath + "/" + Path.GetFileNameWithoutExtension(OstFilePath) + ".pst", Aspose.Email.Outlook.Pst.FileFormat.Pst);
            }

            // Invoke throws once the form's handle is gone, for example when the form was closed
            // while the export ran. The empty catch lets the thread end without an unhandled
            // exception.
            try
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                });
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Mirrors the folder tree under path as directories, creating one for every folder
        /// visited. It saves vCards only for folders whose display name contains "Contacts". The
        /// match is case-sensitive, so "My Contacts" qualifies and "contacts" does not. Subfolders
        /// are tested by name again, so a subfolder named Family under Contacts gets a directory
        /// but no files.
        /// </summary>
        private void ExportContacts(FolderInfo folderInfo, string path)
        {
            int count = 0;
            // ToFileName turns characters that are not allowed in file names into '-', so a folder
            // name such as a/b still gives a single directory level.
            string folderPath = path + "/" + ToFileName(folderInfo.DisplayName);
            Directory.CreateDirectory(folderPath);

            // The maximum and the label are set for every folder visited, whether or not it holds
            // contacts.
            this.Invoke((MethodInvoker)delegate
            {
                if (Demo == true)
                {
                    this.ProgressExport.Maximum = 20;
                }
                else
                    this.ProgressExport.Maximum = folderInfo.ContentCount;

                this.labelProgress.Text = "[ Exporting Items Inside : " + folderInfo.DisplayName + " ]";
            });

            if (folderInfo.DisplayName == "Contacts" || folderInfo.DisplayName.Contains("Contacts"))
            {
                if (folderInfo.ContentCount > 0)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        // The maximum set above is raised by the count again. With Demo off, a
                        // folder of 50 items therefore ends with a maximum of 100; in demo mode
                        // the maximum is 20 plus the count.
                        this.ProgressExport.Maximum = this.ProgressExport.Maximum + folderInfo.ContentCount;
                    });

                    foreach (MapiMessage message in folderInfo.EnumerateMapiMessages())
                    {
                        try
                        {
                            // With Demo on, the 21st item returns from the whole call, so this
                            // folder's subfolders are not visited.
                            if (Demo == true && count >= 20)
                            {
                                return;
                            }
                            else
                            {
                                // Items that are not contacts make SaveContacts throw, and the
                                // empty catch below skips them. The count grows only after a save
                                // that worked.
                                SaveContacts(message, folderPath + "/");
                                this.Invoke((MethodInvoker)delegate
                                {
                                    // Value must never exceed Maximum, because ProgressBar throws
                                    // ArgumentOutOfRangeException when it does, hence the guard.
                                    if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    {
                                        this.ProgressExport.Value = ProgressExport.Value + 1;
                                    }
                                });
                                count++;
                            }
                        }
                        catch (Exception)
                        { }
                    }
                    count = 0;
                }

                if (folderInfo.HasSubFolders)
                {
                    foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                    {
                        ExportContacts(inFolder, folderPath);
                    }
                }
                // The subfolders are walked once, here, and not again below.
                return;
            }

            // This block of Code is For all Others Folder Calendar and Contact
            if (folderInfo.HasSubFolders)
            {
                foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                {
                    ExportContacts(inFolder, folderPath);
                }
            }
        }

        /// <summary>
        /// Same walk as ExportContacts, saving .ics files for folders whose display name contains
        /// "Calendar". Folders named only for holidays or birthdays are not matched here, unlike in
        /// ExtractDefault.
        /// </summary>
        private void ExportCalendars(FolderInfo folderInfo, string path)
        {
            int count = 0;
            string folderPath = path + "/" + ToFileName(folderInfo.DisplayName);
            Directory.CreateDirectory(folderPath);

            this.Invoke((MethodInvoker)delegate
            {
                if (Demo == true)
                {
                    this.ProgressExport.Maximum = 20;
                }
                else
                    this.ProgressExport.Maximum = folderInfo.ContentCount;

                this.labelProgress.Text = "[ Exporting Items Inside : " + folderInfo.DisplayName + " ]";
            });

            if (folderInfo.DisplayName == "Calendar" || folderInfo.DisplayName.Contains("Calendar"))
            {
                if (folderInfo.GetContents().Count > 0)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Maximum = this.ProgressExport.Maximum + folderInfo.ContentCount;
                    });

                    foreach (MapiMessage message in folderInfo.EnumerateMapiMessages())
                    {
                        try
                        {
                            if (Demo == true && count >= 20)
                            {
                                return;
                            }
                            else
                            {
                                // Items that are not appointments make the cast in SaveCalendars
                                // throw, and the empty catch skips them.
                                SaveCalendars(message, folderPath + "/");
                                this.Invoke((MethodInvoker)delegate
                                {
                                    if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    {
                                        this.ProgressExport.Value = ProgressExport.Value + 1;
                                    }
                                });
                                count++;
                            }
                        }
                        catch (Exception)
                        { }
                    }
                    count = 0;
                }

                if (folderInfo.HasSubFolders)
                {
                    foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                    {
                        ExportCalendars(inFolder, folderPath);
                    }
                }
                // The subfolders are walked once, here, and not again below.
                return;
            }

            // This block of Code is For all Others Folder Calendar and Contact
            if (folderInfo.HasSubFolders)
            {
                foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                {
                    ExportCalendars(inFolder, folderPath);
                }
            }
        }

        /// <summary>
        /// Writes one file per message for a folder and its subfolders, mirroring them as
        /// directories under path. Each message is turned into a MailMessage by the interpreter
        /// chosen for its message class, named by MessageFileName and saved by SaveAs in format. A
        /// message that fails anywhere in that chain is skipped silently.
        /// </summary>
        private void ExtractFolder(FolderInfo folderInfo, string format, string path)
        {
            // Counts items for the demo limit. It is incremented only when the whole try body ran
            // without an exception, so failed items do not use up the 20.
            int count = 0;
            string folderPath = path + "/" + ToFileName(folderInfo.DisplayName);
            this.Invoke((MethodInvoker)delegate
            {
                this.labelProgress.Text = "[ Creating Folder : " + folderInfo.DisplayName + " ]";
            });
            Directory.CreateDirectory(folderPath);

            if (folderInfo.ContentCount > 0)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    if (Demo == true)
                    {
                        this.ProgressExport.Maximum = 20;
                    }
                    else
                        this.ProgressExport.Maximum = folderInfo.ContentCount;

                    this.labelProgress.Text = "[ Exporting Items Inside : " + folderInfo.DisplayName + " ]";
                });

                foreach (MapiMessage message in folderInfo.EnumerateMapiMessages())
                {

                    try
                    {
                        if (Demo == true && count >= 20)
                        {
                            return;
                        }
                        else
                        {
                            // The interpreter is chosen by the MAPI message class and converts the
                            // message into a MailMessage that SaveAs can write.
                            MailMessageInterpretor mi = MailMessageInterpretorFactory.Instance.GetIntepretor(message.MessageClass);
                            MailMessage customMsg = mi.Interpret(message);
                            string subject = message.Subject;
                            // A null or empty sender comes back from ToFileName unchanged, and
                            // concatenating null adds nothing. A From naming convention then gives
                            // a name that starts with "-".
                            string sender = ToFileName(message.SenderEmailAddress);

                            // Empty subjects get a placeholder, and every invalidChars character
                            // in the others is replaced, so "Re: Q3 [draft]?" becomes "Re- Q3
                            // -draft--".
                            if (subject == "" || subject == null)
                                subject = "(no subject)";
                            else
                            {
                                foreach (char cx in invalidChars)
                                {
                                    subject = subject.Replace(cx, '-');
                                }
                            }

                            this.Invoke((MethodInvoker)delegate
                            {
                                this.labelProgress.Text = "[ Exporting : " + folderInfo.DisplayName + " / " + subject + " ]";
                            });

                            // The name has no extension yet. SaveAs adds it, and
                            // AppendFileNumberIfExists numbers repeats, so two messages with the
                            // same subject and date are both kept.
                            SaveAs(customMsg, folderPath + "/" + MessageFileName(message, subject, sender, NamingConvention), format);

                            this.Invoke((MethodInvoker)delegate
                            {
                                if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                {
                                    this.ProgressExport.Value = ProgressExport.Value + 1;
                                }
                            });

                        }
                        count++;
                    }
                    catch (Exception)
                    {
                    }

                }
                count = 0;
                // The bar is emptied after each folder, so it shows progress for one folder at a
                // time, not for the whole export.
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 0;
                });
            }

            if (folderInfo.HasSubFolders)
            {
                foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                {
                    ExtractFolder(inFolder, format, folderPath);
                }
            }
        }

        /// <summary>
        /// The name, without extension, that the naming convention gives a message file. The
        /// caller cleans subject and sender. "s" is the sortable pattern and always begins with
        /// yyyy-MM-dd whatever the culture, so its first 10 characters are the date. The DD-MM-YYYY
        /// conventions give day, month and year whatever the culture. The default case uses "d",
        /// the culture's short date, with '/' turned into '-'. The outer Replace turns any colon
        /// left in the date into '-'.
        /// </summary>
        internal static string MessageFileName(MapiMessage msg, string subject, string sender, string namingConvention)
        {
            switch (namingConvention)
            {
                case "Subject":
                    // Without a date, messages with the same subject share a name, and
                    // AppendFileNumberIfExists turns the second and third into "Hello (1)" and
                    // "Hello (2)".
                    return subject;
                case "Subject+Date(YYYY-MM-DD)":
                    // ToString("s") gives yyyy-MM-ddTHH:mm:ss, so Substring(0, 10) keeps
                    // yyyy-MM-dd. The subject Report yields "Report (yyyy-MM-dd)" filled with the
                    // delivery date.
                    return (subject + " (" + msg.DeliveryTime.ToString("s").Substring(0, 10) + ")").Replace(":", "-");
                case "Subject+Date(DD-MM-YYYY)":
                    return (subject + " (" + msg.DeliveryTime.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) + ")").Replace(":", "-");
                case "Date(YYYY-MM-DD)+Subject":
                    // The name begins with a space and the bracketed date, as in " (yyyy-MM-dd)
                    // Report".
                    return (" (" + msg.DeliveryTime.ToString("s").Substring(0, 10) + ") " + subject).Replace(":", "-");
                case "From+Subject+Date(DD-MM-YYYY)":
                    // The sender comes before the subject, joined by '-', giving "<sender>-Report
                    // (dd-MM-yyyy)".
                    return (sender + "-" + subject + " (" + msg.DeliveryTime.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) + ")").Replace(":", "-");
                case "From+Subject+Date(YYYY-MM-DD)":
                    return (sender + "-" + subject + " (" + msg.DeliveryTime.ToString("s").Substring(0, 10) + ")").Replace(":", "-");
                case "Date(DD-MM-YYYY)+From+Subject":
                    return (" (" + msg.DeliveryTime.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) + ") " + sender + "-" + subject).Replace(":", "-");
                case "Date(YYYY-MM-DD)+From+Subject":
                    return (" (" + msg.DeliveryTime.ToString("s").Substring(0, 10) + ") " + sender + "-" + subject).Replace(":", "-");
                default:
                    // The short date pattern follows the current culture. A culture that writes
                    // M/d/yyyy gives M-d-yyyy, while one that writes dd.MM.yyyy keeps its dots.
                    return (subject + " (" + msg.DeliveryTime.ToString("d").Replace('/', '-') + ")").Replace(":", "-");
            }
        }

        /// <summary>
        /// Writes a folder tree in the standard formats, choosing by display name. Names containing
        /// "Contacts" give .vcf files, names containing "Calendar", "Holidays" or "Birthdays" give
        /// .ics files, and any other folder gives message files through SaveAs. The tests run in
        /// that order, so a folder named "Contacts Calendar" is treated as contacts.
        /// </summary>
        private void ExtractDefault(FolderInfo folderInfo, string format, string path)
        {
            int count = 0;
            string folderPath = path + "/" + ToFileName(folderInfo.DisplayName);
            // The maximum and the label are set for every folder before its kind is known, and the
            // item guards below keep Value within that maximum.
            this.Invoke((MethodInvoker)delegate
            {
                if (Demo == true)
                {
                    this.ProgressExport.Maximum = 20;
                }
                else
                    this.ProgressExport.Maximum = folderInfo.ContentCount;

                this.labelProgress.Text = "[ Creating Folder : " + folderInfo.DisplayName + " ]";
            });
            Directory.CreateDirectory(folderPath);

            if (folderInfo.DisplayName == "Contacts" || folderInfo.DisplayName.Contains("Contacts"))
            {
                if (folderInfo.ContentCount > 0)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderInfo.DisplayName + " ]";
                    });

                    foreach (MapiMessage message in folderInfo.EnumerateMapiMessages())
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            this.labelProgress.Text = "[ Exporting : " + folderInfo.DisplayName + " / " + message.Subject + " ]";
                        });

                        try
                        {
                            // As in the other walks, the 21st item in demo mode ends this call
                            // before the subfolders are reached.
                            if (Demo == true && count >= 20)
                            {
                                return;
                            }
                            else
                            {
                                SaveContacts(message, folderPath + "/");
                                this.Invoke((MethodInvoker)delegate
                                {
                                    if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    {
                                        this.ProgressExport.Value = ProgressExport.Value + 1;
                                    }
                                });
                                count++;
                            }
                        }
                        catch (Exception)
                        { }

                    }
                    count = 0;
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 0;
                    });
                }

                if (folderInfo.HasSubFolders)
                {
                    foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                    {
                        ExtractDefault(inFolder, format, folderPath);
                    }
                }
                else
                    return;
            }
            //create .ics/ file for calendar
            else if (folderInfo.DisplayName == "Calendar" || folderInfo.DisplayName.Contains("Calendar") || folderInfo.DisplayName.Contains("Holidays") || folderInfo.DisplayName.Contains("Birthdays"))
            {
                if (folderInfo.ContentCount > 0)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderInfo.DisplayName + " ]";
                    });

                    foreach (MapiMessage message in folderInfo.EnumerateMapiMessages())
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            this.labelProgress.Text = "[ Exporting : " + folderInfo.DisplayName + " / " + message.Subject + " ]";
                        });
                        try
                        {
                            if (Demo == true && count >= 20)
                            {
                                return;
                            }
                            else
                            {
                                // This branch updates only the label, not the bar. The count still
                                // grows only after a save that worked.
                                SaveCalendars(message, folderPath + "/");
                                count++;

                            }
                        }
                        catch (Exception)
                        { }

                    }
                    count = 0;
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 0;
                    });
                }

                if (folderInfo.HasSubFolders)
                {
                    foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                    {
                        ExtractDefault(inFolder, format, folderPath);
                    }
                }
                else
                    return;
            }
            else
            {
                if (folderInfo.ContentCount > 0)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderInfo.DisplayName + " ]";
                    });

                    foreach (MapiMessage message in folderInfo.EnumerateMapiMessages())
                    {

                        try
                        {
                            // Same message path as ExtractFolder. With the format "default",
                            // SaveAs falls to its last case and writes .msg.
                            MailMessageInterpretor mi = MailMessageInterpretorFactory.Instance.GetIntepretor(message.MessageClass);
                            MailMessage customMsg = mi.Interpret(message);
                            string subject = message.Subject;
                            string sender = ToFileName(message.SenderEmailAddress);

                            if (subject == "" || subject == null)
                                subject = "(no subject)";
                            else
                            {
                                foreach (char cx in invalidChars)
                                {
                                    subject = subject.Replace(cx, '-');
                                }
                            }

                            this.Invoke((MethodInvoker)delegate
                            {
                                this.labelProgress.Text = "[ Exporting : " + folderInfo.DisplayName + " / " + subject + " ]";
                            });
                            // The demo check comes after the message has been interpreted and the
                            // label updated, so the 21st message is converted but not saved.
                            if (Demo == true && count >= 20)
                            {
                                return;
                            }
                            else
                            {
                                SaveAs(customMsg, folderPath + "/" + MessageFileName(message, subject, sender, NamingConvention), format);

                                this.Invoke((MethodInvoker)delegate
                                {
                                    if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    {
                                        this.ProgressExport.Value = ProgressExport.Value + 1;
                                    }
                                });
                                count++;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    count = 0;
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 0;
                    });
                }

                if (folderInfo.HasSubFolders)
                {
                    foreach (FolderInfo inFolder in folderInfo.GetSubFolders())
                    {
                        ExtractDefault(inFolder, format, folderPath);
                    }
                }
                else
                    return;
            }
        }

        /// <summary>
        /// Saves one message under path plus the format's extension, numbering the name when that
        /// file already exists. The keys "msg", "eml", "html" and "mhtml" use the library's
        /// matching default SaveOptions, and any other key, "default" included, writes .msg.
        /// </summary>
        internal static void SaveAs(MailMessage Msg, string path, string format)
        {
            switch (format)
            {
                case "msg":
                    Msg.Save(AppendFileNumberIfExists(path + ".msg", ".msg"), Aspose.Email.Mail.SaveOptions.DefaultMsg);
                    break;
                case "eml":
                    Msg.Save(AppendFileNumberIfExists(path + ".eml", ".eml"), Aspose.Email.Mail.SaveOptions.DefaultEml);
                    break;
                case "html":
                    Msg.Save(AppendFileNumberIfExists(path + ".html", ".html"), Aspose.Email.Mail.SaveOptions.DefaultHtml);
                    break;
                case "mhtml":
                    Msg.Save(AppendFileNumberIfExists(path + ".mhtml", ".mhtml"), Aspose.Email.Mail.SaveOptions.DefaultMhtml);
                    break;
                case "rtf":
                    // The rtf case writes the message's Body string as it is through a
                    // StreamWriter, into a file with the .rtf extension.
                    FileStream fs = new FileStream(AppendFileNumberIfExists(path + ".rtf", ".rtf"), FileMode.Create);
                    TextWriter tw = new StreamWriter(fs);
                    tw.Write(Msg.Body);
                    tw.Flush();
                    break;
                default:
                    Msg.Save(AppendFileNumberIfExists(path + ".msg", ".msg"), Aspose.Email.Mail.SaveOptions.DefaultMsg);
                    break;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the item is not a contact, and the caller's
        /// catch skips it. A contact without a display name maps to ".vcf", and a taken name gets
        /// a number, so contacts of the same name are all kept.
        /// </summary>
        internal static void SaveContacts(MapiMessage message, string path)
        {
            MapiContact contact = (MapiContact)message.ToMapiMessageItem();
            contact.Save(AppendFileNumberIfExists(path + ToFileName(contact.NameInfo.DisplayName) + ".vcf", ".vcf"), ContactSaveFormat.VCard);
        }

        /// <summary>
        /// The cast throws InvalidCastException for items that are not appointments, and the
        /// callers' catch blocks skip them. Appointments are named by their cleaned subject, so two
        /// meetings called Sync become Sync.ics and Sync (1).ics.
        /// </summary>
        internal static void SaveCalendars(MapiMessage message, string path)
        {
            MapiCalendar calendar = (MapiCalendar)message.ToMapiMessageItem();
            string subject = calendar.Subject;
            if (subject == "" || subject == null)
            {
                subject = "(no subject)";
            }
            else
            {
                foreach (char cx in invalidChars)
                {
                    subject = subject.Replace(cx, '-');
                }
            }

            calendar.Save(AppendFileNumberIfExists(path + subject + ".ics", ".ics"), AppointmentSaveFormat.Ics);
        }

        /// <summary>
        /// Copies a source folder into pst. It first looks in the target for a folder with the
        /// source's name and entry id, and adds one under parentFolder when none matches. It then
        /// finds the source folder again by the same keys and adds its messages. Subfolders are
        /// visited only when the folder holds items, because the recursion sits inside that check.
        /// </summary>
        private void ExportAllFoldersIntoPST(PersonalStorage pst, FolderInfo sourceFolder, FolderInfo parentFolder)
        {
            int count = 0;
            FolderInfo folderInfo;
            folderName = sourceFolder.DisplayName;
            folderId = sourceFolder.EntryIdString;
            Folder = null;
            SearchFolder(pst.RootFolder);
            this.Invoke((MethodInvoker)delegate
            {
                this.labelProgress.Text = "[ Adding Folder : " + folderName + " ]";
            });
            if (Folder == null)
            {
                folderInfo = parentFolder.AddSubFolder(folderName);
            }
            else
            {
                folderInfo = Folder;
            }

            // Folder is not reset before this search, so when the source has no match it keeps the
            // target folder from the first search, or null.
            SearchFolder(PST.RootFolder);
            this.Invoke((MethodInvoker)delegate
            {
                // Each folder adds 2 while the value is below 98, so starting from 0 the 49th
                // folder brings it to 98, and later folders leave it there.
                if (this.ProgressExport.Value < 98)
                {
                    ProgressExport.Value = ProgressExport.Value + 2;
                }

                this.labelProgress.Text = "[ Adding Items To : " + folderName + " ]";
            });
            if (Folder.ContentCount > 0)
            {
                foreach (MapiMessage message in Folder.EnumerateMapiMessages())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting : " + folderName + " ]";
                    });

                    if (Demo == true && count >= 20)
                    {
                        return;
                    }
                    else
                    {
                        // An exception from AddMessage is not caught here and leaves the method.
                        folderInfo.AddMessage(message);
                        count++;
                    }
                }
                count = 0;
                if (sourceFolder.HasSubFolders)
                {
                    foreach (FolderInfo inFolder in sourceFolder.EnumerateFolders())
                    {
                        ExportAllFoldersIntoPST(pst, inFolder, folderInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the whole tree from Node. For every checked node it adds a folder of that name
        /// directly under the new file's root and copies the matching source folder's items into
        /// it. Children are visited whether or not their parent is checked, so a checked subfolder
        /// also lands at the root level.
        /// </summary>
        private void ExportPst(PersonalStorage pst, TreeNode Node)
        {

            FolderInfo folderInfo;
            try
            {
                int count = 0;

                if (Node.Checked == true)
                {
                    // The tree text carries the item count, and stripping it lets the name match
                    // DisplayName in SearchFolder.
                    folderName = itemCount.Replace(Node.Text, "");
                    // Tag must hold the entry id. A node without a Tag throws here, and the outer
                    // catch skips that node.
                    folderId = Node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });
                    try
                    {
                        // Checked folders are added directly under the root of the new file, so
                        // the selected folders come out flat, not nested. When AddSubFolder
                        // throws, the folder of that name there, such as "Deleted Items" or an
                        // earlier checked folder of the same name, is used instead.
                        folderInfo = pst.RootFolder.AddSubFolder(folderName);
                    }
                    catch (Exception)
                    {
                        folderInfo = pst.RootFolder.GetSubFolder(folderName);
                    }
                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        if (Demo == true)
                        {
                            this.ProgressExport.Maximum = 20;
                        }
                        else
                            this.ProgressExport.Maximum = Folder.ContentCount;

                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });
                    // When SearchFolder found nothing, Folder is null and its first use throws.
                    // The outer catch then skips this node and its children silently.
                    foreach (MapiMessage message in Folder.EnumerateMapiMessages())
                    {
                        // The bar advances once before and once after each item, so each item
                        // moves it up to two steps, always capped at Maximum.
                        this.Invoke((MethodInvoker)delegate
                        {
                            if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                this.ProgressExport.Value = ProgressExport.Value + 1;
                            this.labelProgress.Text = "[ Exporting : " + folderName + " / " + message.Subject + " ]";
                        });
                        if (Demo == true && count >= 20)
                        {
                            return;
                        }
                        else
                        {
                            try
                            {
                                folderInfo.AddMessage(message);
                            }
                            catch (Exception ex)
                            {
                                // A message that cannot be added is reported in a box on the
                                // worker thread, which waits until the box is dismissed. The walk
                                // then goes on with the next item.
                                MessageBox.Show(ex.Message);
                            }
                            this.Invoke((MethodInvoker)delegate
                            {
                                if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    this.ProgressExport.Value = ProgressExport.Value + 1;
                            });
                            count++;
                        }
                    }
                    count = 0;
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 0;
                    });

                }
                // The children are walked inside the try, so an exception on this node also skips
                // its subtree.
                if (Node.Nodes.Count > 0)
                {
                    foreach (TreeNode node in Node.Nodes)
                    {
                        ExportPst(pst, node);
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies every node under Node, checked or not, and keeps the hierarchy. Each child is
        /// created under the folder just made for its parent, so the output mirrors the tree.
        /// </summary>
        private void ExportAllPst(PersonalStorage pst, TreeNode Node, FolderInfo parentFolder)
        {
            FolderInfo folderInfo;
            try
            {
                int count = 0;
                folderName = itemCount.Replace(Node.Text, "");
                folderId = Node.Tag.ToString();
                this.Invoke((MethodInvoker)delegate
                {
                    this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                });
                try
                {
                    folderInfo = parentFolder.AddSubFolder(folderName);
                }
                catch (Exception)
                {
                    // If AddSubFolder throws, the folder of that name under parentFolder in the
                    // output file, such as "Deleted Items", is reused.
                    folderInfo = parentFolder.GetSubFolder(folderName);
                }

                Folder = null;
                // The source folder is found by the node's name and entry id across the whole
                // source tree, not only below the parent.
                SearchFolder(PST.RootFolder);
                this.Invoke((MethodInvoker)delegate
                {
                    if (Demo == true)
                    {
                        this.ProgressExport.Maximum = 20;
                    }
                    else
                        this.ProgressExport.Maximum = Folder.ContentCount;

                    this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                });
                // A node without a matching source folder leaves Folder null. The resulting
                // exception, including one passed back through Invoke, lands in the outer catch
                // and skips the node and its subtree.
                foreach (MapiMessage message in Folder.EnumerateMapiMessages())
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting : " + folderName + " / " + message.Subject + " ]";
                    });
                    if (Demo == true && count >= 20)
                    {
                        // The demo return leaves before the children are walked.
                        return;
                    }
                    else
                    {
                        try
                        {
                            folderInfo.AddMessage(message);
                            this.Invoke((MethodInvoker)delegate
                            {
                                if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    this.ProgressExport.Value = ProgressExport.Value + 1;
                            });
                        }
                        catch (Exception)
                        { }

                        count++;
                    }
                }
                count = 0;
                this.Invoke((MethodInvoker)delegate
                {
                    this.ProgressExport.Value = 0;
                });
                if (Node.Nodes.Count > 0)
                {
                    foreach (TreeNode node in Node.Nodes)
                    {
                        // The children go under folderInfo, the folder made or reused for this
                        // node.
                        ExportAllPst(pst, node, folderInfo);
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        private void ExportSelectedPst(PersonalStorage pst, TreeNode Node, FolderInfo parentFolder)
        {


            // Like ExportAllPst, but limited to checked nodes and keeping the hierarchy. An
            // unchecked node is skipped together with its whole subtree, because children are
            // walked only inside this block.
            if (Node.Checked == true)
            {
                FolderInfo folderInfo;
                try
                {
                    int count = 0;
                    folderName = itemCount.Replace(Node.Text, "");
                    folderId = Node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });
                    try
                    {
                        folderInfo = parentFolder.AddSubFolder(folderName);
                    }
                    catch (Exception)
                    {
                        folderInfo = parentFolder.GetSubFolder(folderName);
                    }

                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        if (Demo == true)
                        {
                            this.ProgressExport.Maximum = 20;
                        }
                        else
                            this.ProgressExport.Maximum = Folder.ContentCount;

                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });
                    foreach (MapiMessage message in Folder.EnumerateMapiMessages())
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            this.labelProgress.Text = "[ Exporting : " + folderName + " / " + message.Subject + " ]";
                        });
                        if (Demo == true && count >= 20)
                        {
                            return;
                        }
                        else
                        {
                            try
                            {
                                folderInfo.AddMessage(message);
                                this.Invoke((MethodInvoker)delegate
                                {
                                    if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                        this.ProgressExport.Value = ProgressExport.Value + 1;
                                });
                            }
                            catch (Exception)
                            { }

                            count++;
                        }
                    }
                    count = 0;
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 0;
                    });
                    if (Node.Nodes.Count > 0)
                    {
                        foreach (TreeNode node in Node.Nodes)
                        {
                            ExportSelectedPst(pst, node, folderInfo);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Each checked node is handed to ExtractFolder, which makes the folder's directory under
        /// path and walks that folder's own subfolders, so only an unchecked node's children are
        /// walked here.
        /// </summary>
        private void ExportMsg(TreeNode Node, string path)
        {
            foreach (TreeNode node in Node.Nodes)
            {
                if (node.Checked == true)
                {
                    folderName = itemCount.Replace(node.Text, "");
                    folderId = node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });
                    // CreateDirectory does nothing when the directory already exists.
                    // ExtractFolder makes the folder's own subdirectory.
                    Directory.CreateDirectory(path);

                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });

                    // When no source folder matched, Folder is null and ExtractFolder throws on
                    // it. That ends the whole export and reaches the catch in
                    // StartExportingThread.
                    this.ExtractFolder(Folder, "msg", path);
                }
                else if (node.Nodes.Count > 0)
                {
                    // An unchecked node with children is searched deeper, so a checked folder
                    // inside an unchecked one is still exported.
                    ExportMsg(node, path);
                }

            }
        }

        private void ExportEml(TreeNode Node, string path)
        {
            // Same walk and the same null handling as ExportMsg, saving each message as .eml.
            foreach (TreeNode node in Node.Nodes)
            {
                if (node.Checked == true)
                {
                    folderName = itemCount.Replace(node.Text, "");
                    folderId = node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });
                    Directory.CreateDirectory(path);

                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });

                    this.ExtractFolder(Folder, "eml", path);
                }
                else if (node.Nodes.Count > 0)
                {
                    ExportEml(node, path);
                }

            }
        }

        /// <summary>
        /// Copies the items of each checked folder into pst, in a folder of the same name under the
        /// root. Children are walked whether or not the node is checked. Folders are matched by
        /// name in the target, so two checked folders called Inbox end up in one Inbox there.
        /// </summary>
        private void ExportMbox(PersonalStorage pst, TreeNode Node)
        {
            // One counter serves every node at this level and is reset after each folder. A
            // child's recursive call has its own counter.
            int count = 0;
            foreach (TreeNode node in Node.Nodes)
            {
                if (node.Checked == true)
                {
                    folderName = itemCount.Replace(node.Text, "");
                    folderId = node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });

                    // The lookup comes back null when the root has no folder of that name, and
                    // only then is one added. Repeated names therefore reuse the first folder.
                    if (pst.RootFolder.GetSubFolder(folderName) == null)
                    {
                        pst.RootFolder.AddSubFolder(folderName);
                    }
                    FolderInfo folder = pst.RootFolder.GetSubFolder(folderName);

                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        if (Demo == true)
                        {
                            this.ProgressExport.Maximum = 20;
                        }
                        else
                            this.ProgressExport.Maximum = Folder.ContentCount;

                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });
                    foreach (MapiMessage message in Folder.EnumerateMapiMessages())
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            this.labelProgress.Text = "[ Exporting : " + folderName + " / " + message.Subject + " ]";
                        });
                        if (Demo == true && count >= 20)
                        {
                            // In demo mode the 21st item returns from this call, so the remaining
                            // nodes at this level and their subtrees are skipped. The caller's
                            // loop carries on.
                            return;
                        }
                        else
                        {
                            // An exception here is not caught in this method. It ends the whole
                            // MBOX export, and StartExportingThread or ExportAll reports it.
                            folder.AddMessage(message);
                            this.Invoke((MethodInvoker)delegate
                            {
                                if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                                    this.ProgressExport.Value = ProgressExport.Value + 1;
                            });
                            count++;
                        }
                    }
                    count = 0;
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.ProgressExport.Value = 0;
                    });
                }
                if (node.Nodes.Count > 0)
                {
                    ExportMbox(pst, node);
                }

            }
        }

        private void ExportMhtml(TreeNode Node, string path)
        {
            // Same walk and the same null handling as ExportMsg, saving each message as .mhtml.
            foreach (TreeNode node in Node.Nodes)
            {
                if (node.Checked == true)
                {
                    folderName = itemCount.Replace(node.Text, "");
                    folderId = node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });
                    Directory.CreateDirectory(path);

                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });

                    this.ExtractFolder(Folder, "mhtml", path);
                }
                else if (node.Nodes.Count > 0)
                {
                    ExportMhtml(node, path);
                }

            }
        }

        private void ExportDefault(TreeNode Node, string path)
        {
            // Same walk as ExportMsg, but each checked folder goes to ExtractDefault, which writes
            // vCard, iCalendar or message files according to the folder's name.
            foreach (TreeNode node in Node.Nodes)
            {
                if (node.Checked == true)
                {
                    folderName = itemCount.Replace(node.Text, "");
                    folderId = node.Tag.ToString();
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Creating Folder : " + folderName + " ]";
                    });
                    Directory.CreateDirectory(path);

                    Folder = null;
                    SearchFolder(PST.RootFolder);
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.labelProgress.Text = "[ Exporting Items Inside : " + folderName + " ]";
                    });

                    this.ExtractDefault(Folder, "default", path);
                }
                else if (node.Nodes.Count > 0)
                {
                    ExportDefault(node, path);
                }

            }
        }

        public void PstSplit_OnStorageProcessed(object sender, StorageProcessedEventArgs e)
        {
            // The split runs on the worker thread, so this update goes through Invoke.
            this.Invoke((MethodInvoker)delegate
            {
                this.labelProgress.Text = "[ The chunk is processed:" + Path.GetFileName(e.FileName) + " ]";
                if (this.ProgressExport.Value < this.ProgressExport.Maximum)
                {
                    // Each chunk adds 100 / SplitCount in integer division, and Math.Max turns a
                    // count of 0 into 1. With SplitCount 3 each step is 33, taking the bar from 2
                    // to 35, 68 and 101; Math.Min keeps any extra chunk from passing 102.
                    this.ProgressExport.Value = Math.Min(this.ProgressExport.Maximum, ProgressExport.Value + (100 / Math.Max(SplitCount, 1)));
                }
            });
        }

        /// <summary>
        /// Attached during the split but takes no action, so moved items are not reported.
        /// </summary>
        public void PstSplit_OnItemMoved(object sender, ItemMovedEventArgs e)
        {
        }

        /// <summary>
        /// Makes a name usable as a single file or directory name. Every character from
        /// Path.GetInvalidFileNameChars, which includes the path separators, becomes '-'. Null or
        /// empty input comes back as it is.
        /// </summary>
        internal static string ToFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            foreach (char cx in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(cx, '-');
            }
            // A name made only of dots and spaces, such as "..", which names the parent directory,
            // has its dots turned into '-', giving "--".
            if (name.Trim('.', ' ').Length == 0)
                name = name.Replace('.', '-');
            return name;
        }

        internal static string AppendFileNumberIfExists(string file, string ext)
        {
            // Returns file unchanged when nothing exists at that path. Otherwise it builds "name
            // (n)" plus the extension with the first free n. Every caller here passes the
            // extension, and an empty ext takes it from the file name instead.
            if (File.Exists(file))
            {
                // Append a sequence number to the file name.
                string dir = Path.GetDirectoryName(file);
                string fn = Path.GetFileNameWithoutExtension(file);
                string ex = string.Empty;
                if (ext == string.Empty)
                {
                    ex = Path.GetExtension(file);
                }
                else
                {
                    ex = ext;
                }

                int i = 0;

                // A name that already ends in a number in parentheses continues from that number.
                // With Invoice (3).msg taken, fn becomes "Invoice " with an empty separator, and
                // the loop tries Invoice (4).msg. Other brackets don't match, so "(no subject)"
                // becomes "(no subject) (1)".
                Regex re = new Regex(@"\(([0-9]+)\)$");
                Match match = re.Match(fn);
                string separator = " ";
                if (match.Success)
                {
                    separator = string.Empty;
                    string number = match.Groups[1].Captures[0].Value;
                    i = int.Parse(number);
                    fn = fn.Replace("(" + number + ")", "");
                }

                do
                {
                    i++;
                    // The pattern places fn, the separator, (i) and ext in that order. i starts
                    // one past any number found, and the loop keeps going until a name is free.
                    file = Path.Combine(dir, string.Format("{0}{3}({1}){2}", fn, i, ex, separator));
                } while (File.Exists(file));
            }

            return file;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer's component container. The source storage and the worker
            // thread are not touched here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a label, the progress bar and the Abort button on a centred dialog
        /// whose size is fixed, because its minimum and maximum sizes are equal. It also wires the
        /// Abort click and the Load event that starts the export.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportProgress));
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
            // ExportProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(515, 137);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.ProgressExport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(531, 176);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(531, 176);
            this.Name = "ExportProgress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export Progress";
            this.Load += new System.EventHandler(this.ExportProgress_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
