// Stand-in for the Aspose.Email library (paid licence, not served here): mbox files.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mail;

namespace Aspose.Email.Formats.Mbox
{
    public abstract class MboxStorageWriter : IDisposable
    {
        internal abstract void WriteMessage(MailMessage message);

        /// <summary>Each message reaches the file as it is written, so nothing is left to release.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The mboxrd format: a From_ line before each message, and a '>' put before every line that
    /// is '>'s followed by "From ". Each message reaches the file as it is written.
    /// </summary>
    public class MboxrdStorageWriter : MboxStorageWriter
    {
        readonly string path;

        public MboxrdStorageWriter(string path, bool append)
        {
            this.path = path;
            if (!append)
                File.WriteAllText(path, "");
        }

        internal override void WriteMessage(MailMessage message)
        {
            MimeKit.MimeMessage mime = message.ToMime();
            string sender = mime.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? "MAILER-DAEMON";
            DateTime date = mime.Date.UtcDateTime;
            StringBuilder text = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}\n", sender, date, date.Day));
            foreach (string line in mime.ToString().Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
                text.Append(Regex.IsMatch(line, "^>*From ") ? ">" : "").Append(line).Append('\n');
            File.AppendAllText(path, text.Append('\n').ToString());
        }
    }
}
