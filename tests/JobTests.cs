/*
 * Runs the program end to end on small storage files and checks what it writes. Each test builds a
 * folder tree with Storage.Write and starts an export, either through Program.Main via Storage.Run
 * or by opening an export dialog itself. It then compares the files under a fresh destination
 * folder, as sorted relative paths with '/' between parts. Message boxes and dialogs are handled
 * by Storage.WhenShown, which polls the open forms on a timer of this thread. Each WhenShown must
 * therefore be registered before the call whose message loop shows the form.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using Xunit;

namespace BelveNia.Tests
{
    /// <summary>One test a job of shared/JOBS.md, through the start as the program runs it.</summary>
    public class JobTests
    {
        [Fact]
        public void ContactsBecomeVCards()
        {
            // The Replace turns the one contact into two in Contacts plus a third in a new 'Team
            // Contacts' subfolder. The name clash in Contacts gives the second file a " (1)"
            // suffix, while the subfolder's copy keeps the plain name.
            string file = Storage.Write(Storage.Mail.Replace(Storage.Contact, Storage.Contact + Storage.Contact + "<Folder DisplayName='Team Contacts'>" + Storage.Contact + "</Folder>"));
            string dest = Storage.Run(file, "contacts", "default");

            Assert.Equal(new[] { "mail/Contacts/Ada Lovelace (1).vcf", "mail/Contacts/Ada Lovelace.vcf", "mail/Contacts/Team Contacts/Ada Lovelace.vcf" }, Storage.Files(dest));
            // vCard lines are expected to end in CRLF, so a bare "\n" would fail here.
            Assert.Contains("FN:Ada Lovelace\r\n", File.ReadAllText(Path.Combine(dest, "mail/Contacts/Ada Lovelace.vcf")));
        }

        [Fact]
        public void CalendarsBecomeICalendarFiles()
        {
            // In Mail, only the Calendar folder has an appointment just before "</Folder>", so
            // this nests a 'Team Calendar' folder there. Each folder then holds one appointment,
            // and neither name needs a suffix.
            string file = Storage.Write(Storage.Mail.Replace(Storage.Appointment + "</Folder>", Storage.Appointment + "<Folder DisplayName='Team Calendar'>" + Storage.Appointment + "</Folder></Folder>"));
            string dest = Storage.Run(file, "calendars", "default");

            Assert.Equal(new[] { "mail/Calendar/Kick-off.ics", "mail/Calendar/Team Calendar/Kick-off.ics" }, Storage.Files(dest));
            Assert.Contains("BEGIN:VEVENT\r\n", File.ReadAllText(Path.Combine(dest, "mail/Calendar/Kick-off.ics")));
        }

        [Theory]
        [InlineData("pst", @"mail-Selected Folders.*\.pst", "Subject=\"Hello\"")]
        [InlineData("msg", "mail/Inbox/Hello.msg", "\u00D0\u00CF\u0011\u00E0")]
        [InlineData("eml", "mail/Inbox/Projects/Plan- A-B.eml", "Subject: Plan: A/B")]
        [InlineData("mhtml", @"mail/Inbox/\(no subject\).mhtml", "Content-Type: text/html")]
        [InlineData("mbox", "mail.mbox", "From ada@example.com ")]
        [InlineData("standard", "mail/Inbox/Hello.msg", "\u00D0\u00CF\u0011\u00E0")]
        public void CheckedFoldersExportToEachFormat(string format, string file, string content)
        {
            // Only "Inbox" is passed as a checked folder, so its 'Projects' subfolder is expected
            // in the output but 'Sent Items' is not. AssertWritten anchors each pattern as a
            // regex, which is why the parentheses are escaped in the mhtml case. It reads the file
            // as ISO-8859-1, so each byte maps to one char. The subject "Plan: A/B" becomes "Plan-
            // A-B", and an empty subject becomes "(no subject)".
            string dest = Storage.Run(Storage.Write(Storage.Mail), "selected", format, "Subject", "-", "Inbox");

            Storage.AssertWritten(dest, file, content);
            // Searching the text of every written file catches the Sent Items message even inside
            // one .pst or .mbox, where file names alone would not show it.
            Assert.DoesNotContain("Re: Hello", string.Concat(Storage.Files(dest).Select(f => File.ReadAllText(Path.Combine(dest, f)))));
            Assert.DoesNotContain(Storage.Files(dest), f => f.Contains("Sent Items"));
        }

        [Fact]
        public void FoldersWhoseNameIsTakenInTheNewFileKeepTheirMessages()
        {
            // A second checked "Inbox", and "Deleted Items", which every new file already holds.
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + Storage.Note("A") + "</Folder><Folder DisplayName='Archive'><Folder DisplayName='Inbox'>"
                + Storage.Note("B") + "</Folder></Folder><Folder DisplayName='Deleted Items'>" + Storage.Note("D") + "</Folder>");
            string source = File.ReadAllText(file);

            // Each Run writes to its own new folder, so Single demands exactly one .pst per
            // export.
            FolderInfo selected = PersonalStorage.FromFile(Directory.GetFiles(Storage.Run(file, "selected", "pst"), "*.pst").Single()).RootFolder;
            FolderInfo all = PersonalStorage.FromFile(Directory.GetFiles(Storage.Run(file, "all", "pst"), "*.pst").Single()).RootFolder;

            // A count of 2 means the note from the Inbox under Archive landed beside the top
            // Inbox's note instead of being dropped.
            Assert.Equal(2, selected.GetSubFolder("Inbox").ContentCount);
            // A new file already has 'Deleted Items', so its one note must be added to that
            // folder.
            Assert.Equal(1, all.GetSubFolder("Deleted Items").ContentCount);
            Assert.Equal(source, File.ReadAllText(file));
        }

        [Theory]
        [InlineData("pst", @"mail\d+.*\.pst", "<Folder DisplayName=\"Projects\"")]
        [InlineData("msg", "mail/Sent Items/Re- Hello.msg", "\u00D0\u00CF\u0011\u00E0")]
        [InlineData("eml", "mail/Inbox/Projects/Plan- A-B.eml", "Subject: Plan: A/B")]
        [InlineData("mhtml", "mail/Contacts/Ada Lovelace.mhtml", "Content-Type: text/html")]
        [InlineData("default", "mail/Contacts/Ada Lovelace.vcf", "FN:Ada Lovelace")]
        [InlineData("mbox", "mail.mbox", "From me@example.com ")]
        [InlineData("whole", "input.pst", "<Folder DisplayName=\"Calendar\"", "input.ost")]
        public void WholeFileExportsToEachFormat(string format, string file, string content, string storage = "mail.ost")
        {
            // The "whole" case writes input.ost and expects input.pst. The content strings use
            // double quotes, while Write uses single quotes, so a byte-for-byte copy of the input
            // would not pass.
            string dest = Storage.Run(Storage.Write(Storage.Mail, storage), "all", format);

            Storage.AssertWritten(dest, file, content);
        }

        [Fact]
        public void WholeFileSplitsBySize()
        {
            // Behind the licence check: the start refuses a split in demo mode.
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + string.Concat(Enumerable.Range(0, 12).Select(i => Storage.Note("Item " + i, body: new string('x', 400)))) + "</Folder>");
            string dest = Path.GetDirectoryName(file);
            new ExportProgress(PersonalStorage.FromFile(file), new TreeView(), file, "Subject", dest, "all", "pst", true, 0.002m, "MB", false).ShowDialog();

            string[] parts = Directory.GetFiles(dest, "mail_*.pst");
            Assert.True(parts.Length > 1);
            Assert.All(parts, p => Assert.True(new FileInfo(p).Length <= 0.002 * 1024 * 1024));
            // The parts sum to 12, which shows no note was lost or written twice by the split.
            Assert.Equal(12, parts.Sum(p => PersonalStorage.FromFile(p).RootFolder.GetSubFolder("Inbox").ContentCount));

            // A size of 0 can't split: the error is shown, and the dialog does not close with OK.
            bool reported = false;
            // Closing through BeginInvoke posts the close to the form's queue instead of running
            // it inside the timer tick.
            Storage.WhenShown<Form>(f => f.Text == "Message", f => { reported = true; f.BeginInvoke((MethodInvoker)f.Close); });
            Assert.NotEqual(DialogResult.OK, new ExportProgress(PersonalStorage.FromFile(file), new TreeView(), file, "Subject", dest, "all", "pst", true, 0m, "MB", false).ShowDialog());
            Assert.True(reported);
        }

        [Fact]
        public void MboxFailuresAreReported()
        {
            // The .mbox is written through MimeKit, which refuses a sender that is no mail address.
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + Storage.Note("Hello", "/O=EXCHANGELABS/OU=EXCHANGE ADMINISTRATIVE GROUP/CN=RECIPIENTS/CN=ADA") + "</Folder>");
            // Each WhenShown disposes its timer after its first match, so a new watcher is
            // registered before each run. A total of 2 means both options reported the failure.
            int reported = 0;
            foreach (string option in new[] { "selected", "all" })
            {
                Storage.WhenShown<Form>(f => f.Text == "Message", f => { reported++; f.BeginInvoke((MethodInvoker)f.Close); });
                Storage.Run(file, option, "mbox");
            }

            Assert.Equal(2, reported);
        }

        [Fact]
        public void MessageFilesAreNamedByTheConvention()
        {
            // Two identical "A/B?" subjects and one empty subject test the cleaning, the
            // placeholder and the duplicate suffix together.
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + Storage.Note("A/B?") + Storage.Note("A/B?") + Storage.Note("") + "</Folder>");
            // The naming joins sender and subject with '-' and puts the date in parentheses. '/'
            // and '?' each become '-', so "A/B?" gives "A-B-", and the second copy gets " (1)".
            string dest = Storage.Run(file, "all", "eml", "From+Subject+Date(YYYY-MM-DD)");

            Assert.Equal(new[]
            {
                "mail/Inbox/ada@example.com-(no subject) (2026-03-02).eml",
                "mail/Inbox/ada@example.com-A-B- (2026-03-02) (1).eml",
                "mail/Inbox/ada@example.com-A-B- (2026-03-02).eml",
            }, Storage.Files(dest));
        }

        [Fact]
        public void AbortStopsTheExportAndClosesTheDialog()
        {
            string folder = "<Folder DisplayName='Inbox'>" + string.Concat(Enumerable.Repeat(Storage.Note("Hello"), 20)) + "</Folder>";
            string file = Storage.Write(string.Concat(Enumerable.Range(0, 50).Select(i => folder.Replace("Inbox", "Inbox " + i))));
            Storage.WhenShown<ExportProgress>(f => true, f => Storage.Click(f, "btnAbort"));

            string dest = Storage.Run(file, "all", "msg");
            // The count is taken right after Run returns. The count after the 500 ms wait must
            // match it, which shows no writing goes on after the dialog closes.
            int written = Storage.Files(dest).Length;
            Thread.Sleep(500);

            Assert.InRange(written, 0, 999);
            Assert.Equal(written, Storage.Files(dest).Length);
        }

        [Fact]
        public void ExportSelectedAsksForALicence()
        {
            string file = Storage.Write(Storage.Mail);
            string dest = Path.Combine(Path.GetDirectoryName(file), "chosen");
            bool asked = false;
            Storage.WhenShown<ExportSelected>(f => true, f =>
            {
                // The nested watcher is registered before Export is clicked, so it is already
                // polling when the activation form appears.
                f.Controls.Find("DestinationPath", true)[0].Text = dest;
                Storage.WhenShown<ActivateNow>(a => true, a => { asked = true; a.Close(); });
                Storage.Click(f, "btnExport");
                Storage.Click(f, "btnCancel");
            });

            Storage.Run(file, "messages", "-", "Subject", "-", "Inbox");

            Assert.True(asked);
            // The refused licence must leave the chosen destination uncreated.
            Assert.False(Directory.Exists(dest));
        }

        [Theory]
        [InlineData("pst", "Selected Messages.pst", "Subject=\"Kick-off\"")]
        [InlineData("eml", "Hello (2026-03-02) (1).eml|Hello (2026-03-02).eml|Kick-off (2026-03-10).eml|Ada Lovelace (0001-01-01).eml", "Subject: Hello")]
        [InlineData("emlx", "Hello (2026-03-02) (1).emlx|Hello (2026-03-02).emlx|Kick-off (2026-03-10).emlx|Ada Lovelace (0001-01-01).emlx", "<plist")]
        [InlineData("html", "Hello (2026-03-02) (1).html|Hello (2026-03-02).html|Kick-off (2026-03-10).html|Ada Lovelace (0001-01-01).html", "<b>Subject:</b> Hello")]
        [InlineData("mhtml", "Hello (2026-03-02) (1).mhtml|Hello (2026-03-02).mhtml|Kick-off (2026-03-10).mhtml|Ada Lovelace (0001-01-01).mhtml", "text/html")]
        [InlineData("rtf", "Hello (2026-03-02) (1).rtf|Hello (2026-03-02).rtf|Kick-off (2026-03-10).rtf|Ada Lovelace (0001-01-01).rtf", "Body")]
        [InlineData("vcf", "Ada Lovelace.vcf", "EMAIL;TYPE=INTERNET:ada@example.com")]
        [InlineData("ics", "Kick-off.ics", "SUMMARY:Kick-off")]
        public void ChosenMessagesExportToEachFormat(string format, string files, string content)
        {
            // Behind the licence check, where ExportSelected hands the messages on.
            string file = Storage.Write("<Folder DisplayName='Chosen'>" + Storage.Note("Hello") + Storage.Note("Hello") + Storage.Contact + Storage.Appointment + "</Folder>");
            List<MapiMessage> messages = PersonalStorage.FromFile(file).RootFolder.GetSubFolder("Chosen").GetContents();
            string dest = Path.GetDirectoryName(file) + "/RenvoVan/";
            Directory.CreateDirectory(dest);

            // The contact has no delivery time, so its file carries the minimum date. The vcf and
            // ics formats keep only the one contact or appointment.
            new ExportSelectedMails(messages, "Subject+Date(YYYY-MM-DD)", dest, format).ShowDialog();

            string[] expected = files.Split('|');
            Assert.Equal(expected.OrderBy(f => f), Storage.Files(dest.TrimEnd('/')));
            Assert.Contains(content, File.ReadAllText(dest + expected[0]));
        }

        [Fact]
        public void DemoModeLimitsEachFolderAndRefusesSplitting()
        {
            string file = Storage.Write("<Folder DisplayName='Inbox'>" + string.Concat(Enumerable.Range(0, 25).Select(i => Storage.Note("Item " + i))) + "</Folder>");
            // 25 notes in one folder yield 20 files, the cap per folder when the licence is
            // refused.
            Assert.Equal(20, Storage.Files(Storage.Run(file, "all", "eml")).Length);

            bool refused = false;
            Storage.WhenShown<Form>(f => f.Text == "Message", f => { refused = true; f.BeginInvoke((MethodInvoker)f.Close); });
            // The "1MB" split argument must be refused with a message box, and nothing may be
            // written.
            string dest = Storage.Run(file, "all", "pst", "Subject", "1MB");

            Assert.True(refused);
            Assert.Empty(Storage.Files(dest));
        }
    }
}
