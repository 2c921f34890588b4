using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;

namespace BelveNia
{
    static class Program
    {
        /// <summary>
        /// BelveNia.exe FILE DESTINATION OPTION FORMAT NAMING SPLIT [FOLDER ...]
        /// OPTION is contacts, calendars, selected, all or messages; SPLIT is "-" for none, else a
        /// size with its unit, such as 500MB or 2GB; the FOLDERs named are checked, all when none.
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            PersonalStorage storage = PersonalStorage.FromFile(args[0]);
            string[] checkedFolders = args.Skip(6).ToArray();
            List<FolderInfo> checkedFolderInfos = new List<FolderInfo>();
            TreeView tree = new TreeView { CheckBoxes = true };
            TreeNode root = tree.Nodes.Add(Path.GetFileName(args[0]));
            root.Tag = storage.RootFolder.EntryIdString;
            AddFolders(root, storage.RootFolder, checkedFolders, checkedFolderInfos);

            // Demo mode is judged as ExportSelected.btnExport_Click judges the licence.
            TLLInterface tlli = new TLLInterface();
            string msg = "";
            tlli.IsLicenseValid(ref msg);
            bool demo = tlli.MyLicense == null || tlli.MyLicense.Restrictions == "TRIAL";

            bool splitoption = args[5] != "-";
            string sizeunit = splitoption ? args[5].TrimStart("0123456789.".ToCharArray()) : "";
            decimal splitsize = splitoption ? decimal.Parse(args[5].Substring(0, args[5].Length - sizeunit.Length), CultureInfo.InvariantCulture) : 0;

            if (args[2] == "messages")
                new ExportSelected(checkedFolderInfos.SelectMany(f => f.EnumerateMapiMessages()).ToList()).ShowDialog();
            else
                new ExportProgress(storage, tree, args[0], args[4], args[1], args[2], args[3], splitoption, splitsize, sizeunit, demo).ShowDialog();
        }

        /// <summary>
        /// One node a folder, "DisplayName (ContentCount)", its Tag the folder's EntryIdString; the
        /// checked folders are added to checkedFolderInfos.
        /// </summary>
        static void AddFolders(TreeNode parent, FolderInfo folder, string[] checkedFolders, List<FolderInfo> checkedFolderInfos)
        {
            foreach (FolderInfo inFolder in folder.GetSubFolders())
            {
                TreeNode node = parent.Nodes.Add(inFolder.DisplayName + " (" + inFolder.ContentCount + ")");
                node.Tag = inFolder.EntryIdString;
                node.Checked = checkedFolders.Length == 0 || checkedFolders.Contains(inFolder.DisplayName);
                if (node.Checked)
                    checkedFolderInfos.Add(inFolder);
                AddFolders(node, inFolder, checkedFolders, checkedFolderInfos);
            }
        }
    }
}
