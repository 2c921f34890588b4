// Stand-in for the Aspose.Email library (paid licence, not served here): the items of a storage,
// and vCard and iCalendar files written from them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Aspose.Email.Mail;

namespace Aspose.Email.Outlook
{
    public enum ContactSaveFormat { VCard }

    public enum AppointmentSaveFormat { Ics }

    public class MapiMessage
    {
        public string MessageClass { get; private set; }

        public string Subject { get; private set; }

        public string SenderEmailAddress { get; private set; }

        public DateTime DeliveryTime { get; private set; }

        internal string Body { get; private set; }

        /// <summary>A contact for IPM.Contact, an appointment for IPM.Appointment, else the message itself.</summary>
        public object ToMapiMessageItem()
        {
            if (MessageClass == "IPM.Contact")
                return new MapiContact(this);
            if (MessageClass == "IPM.Appointment")
                return new MapiCalendar(this);
            return this;
        }

        internal static MapiMessage FromXml(XElement message) => new MapiMessage
        {
            MessageClass = (string)message.Attribute("MessageClass") ?? "IPM.Note",
            Subject = (string)message.Attribute("Subject"),
            SenderEmailAddress = (string)message.Attribute("SenderEmailAddress"),
            DeliveryTime = (DateTime?)message.Attribute("DeliveryTime") ?? DateTime.MinValue,
            Body = message.Value,
        };

        internal XElement ToXml() => new XElement("Message",
            new XAttribute("MessageClass", MessageClass),
            Subject == null ? null : new XAttribute("Subject", Subject),
            SenderEmailAddress == null ? null : new XAttribute("SenderEmailAddress", SenderEmailAddress),
            new XAttribute("DeliveryTime", DeliveryTime),
            Body);

        /// <summary>A text value of vCard and iCalendar, escaped.</summary>
        internal static string Escape(string value) =>
            (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");

        /// <summary>A content line of vCard and iCalendar, folded at 75 characters.</summary>
        internal static string Line(string name, string value)
        {
            string line = name + ":" + value;
            StringBuilder folded = new StringBuilder(line.Substring(0, Math.Min(75, line.Length)));
            for (int i = 75; i < line.Length; i += 74)
                folded.Append("\r\n ").Append(line.Substring(i, Math.Min(74, line.Length - i)));
            return folded.Append("\r\n").ToString();
        }
    }

    public class ContactName
    {
        internal ContactName(string displayName) { DisplayName = displayName; }

        public string DisplayName { get; }
    }

    public class MapiContact
    {
        readonly MapiMessage message;

        internal MapiContact(MapiMessage message)
        {
            this.message = message;
            NameInfo = new ContactName(message.Subject);
        }

        public ContactName NameInfo { get; }

        public void Save(string path, ContactSaveFormat format)
        {
            string name = NameInfo.DisplayName ?? "";
            int last = name.LastIndexOf(' ');
            File.WriteAllText(path, "BEGIN:VCARD\r\nVERSION:3.0\r\n" + MapiMessage.Line("FN", MapiMessage.Escape(name))
                + MapiMessage.Line("N", MapiMessage.Escape(name.Substring(last + 1)) + ";" + MapiMessage.Escape(last < 0 ? "" : name.Substring(0, last)) + ";;;")
                + (string.IsNullOrEmpty(message.SenderEmailAddress) ? "" : MapiMessage.Line("EMAIL;TYPE=INTERNET", MapiMessage.Escape(message.SenderEmailAddress)))
                + (string.IsNullOrEmpty(message.Body) ? "" : MapiMessage.Line("NOTE", MapiMessage.Escape(message.Body)))
                + "END:VCARD\r\n");
        }
    }

    public class MapiCalendar
    {
        readonly MapiMessage message;

        internal MapiCalendar(MapiMessage message) { this.message = message; }

        public string Subject => message.Subject;

        public void Save(string path, AppointmentSaveFormat format)
        {
            File.WriteAllText(path, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//BelveNia//Aspose.Email stand-in//EN\r\nBEGIN:VEVENT\r\n"
                + "UID:" + Guid.NewGuid().ToString("N") + "\r\n"
                + "DTSTAMP:" + DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) + "\r\n"
                + "DTSTART:" + message.DeliveryTime.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + "\r\n"
                + MapiMessage.Line("SUMMARY", MapiMessage.Escape(Subject))
                + (string.IsNullOrEmpty(message.Body) ? "" : MapiMessage.Line("DESCRIPTION", MapiMessage.Escape(message.Body)))
                + "END:VEVENT\r\nEND:VCALENDAR\r\n");
        }
    }

    public class MailMessageInterpretorFactory
    {
        public static MailMessageInterpretorFactory Instance { get; } = new MailMessageInterpretorFactory();

        /// <summary>The stand-in reads every message class the same way.</summary>
        public MailMessageInterpretor GetIntepretor(string messageClass) => new MailMessageInterpretor();
    }

    public class MailMessageInterpretor
    {
        public MailMessage Interpret(MapiMessage message) =>
            new MailMessage(message.SenderEmailAddress, message.Subject, message.DeliveryTime, message.Body);
    }
}
