/*
 * Tests that fix the export naming rules: names built from subject, sender and delivery date,
 * removal of path characters, numbering of names already taken, and folder names kept through
 * export. Each test writes a small storage file with Storage.Write, then either reads it back with
 * PersonalStorage or runs an export over it and compares the resulting names or counts.
 */
using System.IO;
using System.Linq;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using Xunit;

namespace BelveNia.Tests
{
    /// <summary>The rules that the exports rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void NamingConventionsComposeSubjectSenderAndDate()
        {
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + Storage.Note("Hi", "a@b") + "</Folder>");
            MapiMessage msg = PersonalStorage.FromFile(file).RootFolder.GetSubFolder("Inbox").GetContents()[0];
            // The free-typed convention falls back to subject plus the current culture's short
            // date with slashes turned to hyphens, so its expected name is computed here rather
            // than written out.
            string d = msg.DeliveryTime.ToString("d").Replace('/', '-');
            string[] conventions =
            {
                "Subject", "Subject+Date(YYYY-MM-DD)", "Subject+Date(DD-MM-YYYY)", "Date(YYYY-MM-DD)+Subject", "From+Subject+Date(DD-MM-YYYY)",
                "From+Subject+Date(YYYY-MM-DD)", "Date(DD-MM-YYYY)+From+Subject", "Date(YYYY-MM-DD)+From+Subject", "typed freely",
            };
            // Expected date-first names begin with a space before the parenthesised date, and
            // sender and subject are joined by a hyphen.
            string[] expected =
            {
                "Hi", "Hi (2026-03-02)", "Hi (02-03-2026)", " (2026-03-02) Hi", "a@b-Hi (02-03-2026)",
                "a@b-Hi (2026-03-02)", " (02-03-2026) a@b-Hi", " (2026-03-02) a@b-Hi", "Hi (" + d + ")",
            };

            Assert.Equal(expected, conventions.Select(c => ExportProgress.MessageFileName(msg, "Hi", "a@b", c)));
            // ExtractDefault, the standard export, names its files by the same rules.
            Assert.Equal(expected.Select(n => "mail/Inbox/" + n + ".msg"), conventions.Select(c => Storage.Files(Storage.Run(file, "all", "default", c)).Single()));
        }

        [Fact]
        public void FileNamesLoseWhatAPathCannotHold()
        {
            Assert.Equal("a-b", ExportProgress.ToFileName("a/b"));
            // Dots become hyphens as well, so a name can never point to a parent folder.
            Assert.Equal("--", ExportProgress.ToFileName(".."));
            Assert.Null(ExportProgress.ToFileName(null));
        }

        [Fact]
        public void TakenNamesGetTheNextNumber()
        {
            string dir = Path.GetDirectoryName(Storage.Write(""));
            string report = Path.Combine(dir, "Report.msg");
            Assert.Equal(report, ExportProgress.AppendFileNumberIfExists(report, ".msg"));

            File.WriteAllText(report, "");
            Assert.Equal(Path.Combine(dir, "Report (1).msg"), ExportProgress.AppendFileNumberIfExists(report, ".msg"));

            File.WriteAllText(Path.Combine(dir, "Report (1).msg"), "");
            Assert.Equal(Path.Combine(dir, "Report (2).msg"), ExportProgress.AppendFileNumberIfExists(report, ".msg"));
            // A name that already ends in a number has that number raised instead of getting a
            // second suffix.
            Assert.Equal(Path.Combine(dir, "Report (2).msg"), ExportProgress.AppendFileNumberIfExists(Path.Combine(dir, "Report (1).msg"), ".msg"));
        }

        [Fact]
        public void TreeNodeTextLosesItsCountButKeepsTheNamesParenthesis()
        {
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + Storage.Note("A") + Storage.Note("B") + "</Folder><Folder DisplayName='Archive (old)'>" + Storage.Note("Old")
                + "</Folder><Folder DisplayName='Projects 2025'>" + Storage.Note("P") + "<Folder DisplayName='Q1'>" + Storage.Note("Q") + "</Folder></Folder>");

            Assert.Equal(new[] { "mail/Archive (old)/Old.msg", "mail/Inbox/A.msg", "mail/Inbox/B.msg", "mail/Projects 2025/P.msg", "mail/Projects 2025/Q1/Q.msg" },
                Storage.Files(Storage.Run(file, "selected", "msg")));

            string dest = Storage.Run(file, "all", "pst");
            FolderInfo root = PersonalStorage.FromFile(Directory.GetFiles(dest, "*.pst").Single()).RootFolder;
            // Each display name is followed by its ContentCount, and an empty Deleted Items folder
            // comes first.
            Assert.Equal(new[] { "Deleted Items 0", "Inbox 2", "Archive (old) 1", "Projects 2025 1" }, root.GetSubFolders().Select(f => f.DisplayName + " " + f.ContentCount));
            Assert.Equal(1, root.GetSubFolder("Projects 2025").GetSubFolder("Q1").ContentCount);
        }
    }
}
