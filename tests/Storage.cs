using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace BelveNia.Tests
{
    /// <summary>Writes storage files for the tests and runs the program on them.</summary>
    static class Storage
    {
        public static readonly string Mail =
            "<Folder DisplayName='Inbox'>" + Note("Hello", "ada@example.com") + Note("", "grace@example.com")
            + "<Folder DisplayName='Projects'>" + Note("Plan: A/B", "alan@example.com") + "</Folder></Folder>"
            + "<Folder DisplayName='Sent Items'>" + Note("Re: Hello", "me@example.com") + "</Folder>"
            + "<Folder DisplayName='Contacts'>" + Contact + "</Folder><Folder DisplayName='Calendar'>" + Appointment + "</Folder>";

        public const string Contact = "<Message MessageClass='IPM.Contact' Subject='Ada Lovelace' SenderEmailAddress='ada@example.com'/>";

        public const string Appointment = "<Message MessageClass='IPM.Appointment' Subject='Kick-off' DeliveryTime='2026-03-10T10:00:00'/>";

        public static string Note(string subject, string sender = "ada@example.com", string body = "Body") =>
            "<Message MessageClass='IPM.Note' Subject='" + subject + "' SenderEmailAddress='" + sender + "' DeliveryTime='2026-03-02T09:15:00'>" + body + "</Message>";

        /// <summary>A new folder holding the storage name (mail.ost) with the given folders under its root.</summary>
        public static string Write(string folders, string name = "mail.ost")
        {
            string dir = Path.Combine(Path.GetTempPath(), "belvenia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), "<Folder DisplayName='Root'>" + folders + "</Folder>");
            return Path.Combine(dir, name);
        }

        /// <summary>Program.Main on file, with the output in a new folder beside it, which it returns.</summary>
        public static string Run(string file, string option, string format, string naming = "Subject", string split = "-", params string[] folders)
        {
            string dest = Path.Combine(Path.GetDirectoryName(file), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dest);
            Program.Main(new[] { file, dest, option, format, naming, split }.Concat(folders).ToArray());
            return dest;
        }

        /// <summary>Paths of the files under dir, relative to it, with '/' between parts.</summary>
        public static string[] Files(string dir) =>
            Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1).Replace('\\', '/')).OrderBy(f => f).ToArray();

        /// <summary>One file under dir matches the pattern, and its bytes hold content.</summary>
        public static void AssertWritten(string dir, string pattern, string content)
        {
            string written = Files(dir).Single(f => Regex.IsMatch(f, "^" + pattern + "$"));
            Assert.Contains(content, File.ReadAllText(Path.Combine(dir, written), Encoding.GetEncoding("iso-8859-1")));
        }

        /// <summary>Acts on the first shown form of type T once this thread's message loop runs.</summary>
        public static void WhenShown<T>(Func<T, bool> match, Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && match(f));
                if (form != null)
                {
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        public static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true)[0]).PerformClick();
    }
}
