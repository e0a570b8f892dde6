// Stand-in for the EWS managed API, written from the calls of Belveza.Runtime.Wrappers.ExchangeWS:
// items, kept as JSON files in the folders of the local mail store, and their MIME content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    public class Mailbox
    {
        public Mailbox(string smtpAddress) { Address = smtpAddress; }
        public string Address { get; }
        public static implicit operator Mailbox(string smtpAddress) => new Mailbox(smtpAddress);
    }

    public class EmailAddress
    {
        public EmailAddress(string address) { Address = address; }
        public string Address { get; set; }
        public string RoutingType { get; set; } = "SMTP";
    }

    public class EmailAddressCollection : List<EmailAddress>
    {
        public void Add(string smtpAddress) => Add(new EmailAddress(smtpAddress));
    }

    public class MessageBody
    {
        internal string Text;
        public MessageBody(string text) { Text = text; }
        public static implicit operator MessageBody(string text) => new MessageBody(text);
    }

    public class MimeContent
    {
        /// <summary>
        /// The character set is dropped in this stub; the EWS MimeContent keeps it as its
        /// CharacterSet property.
        /// </summary>
        public MimeContent(string characterSet, byte[] content) { Content = content; }
        public byte[] Content { get; }
    }

    public class AttachmentCollection
    {
        readonly Dictionary<string, byte[]> files;
        internal AttachmentCollection(Dictionary<string, byte[]> files) { this.files = files; }
        public void AddFileAttachment(string name, string fileName) => files[name] = File.ReadAllBytes(fileName);
        public void AddFileAttachment(string name, byte[] content) => files[name] = content;
        public void AddFileAttachment(string name, Stream contentStream)
        {
            MemoryStream m = new MemoryStream();
            contentStream.CopyTo(m);
            files[name] = m.ToArray();
        }
    }

    // An item as the store keeps it.
    internal class Rec
    {
        public string Subject, Body, Location;
        public EmailAddress From;
        public EmailAddressCollection To = new EmailAddressCollection(), Cc = new EmailAddressCollection(), Bcc = new EmailAddressCollection(),
            Attendees = new EmailAddressCollection(), Resources = new EmailAddressCollection();
        public DateTime Start, End, Sent;
        public LegacyFreeBusyStatus Status = LegacyFreeBusyStatus.Busy;
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public Dictionary<int, object> Props = new Dictionary<int, object>();
        public byte[] Mime;
    }

    public abstract class Item
    {
        internal readonly ExchangeService S;
        internal Rec R = new Rec();
        internal string P; // the item's file once it is in the store

        internal Item(ExchangeService service) { S = service; }
        public string Subject { get => R.Subject; set => R.Subject = value; }
        public MessageBody Body { get => new MessageBody(R.Body); set => R.Body = value?.Text; }
        public MimeContent MimeContent { get; set; }

        public void Save(FolderId parentFolderId)
        {
            if (P != null) throw new InvalidOperationException("This item already has an id; it can't be saved again.");
            if (MimeContent != null) R.Mime = MimeContent.Content;
            if (R.Sent == default(DateTime)) R.Sent = DateTime.Now;
            R.From = R.From ?? new EmailAddress(S.Me);
            P = S.Write(R, parentFolderId);
        }

        // Reads the item back from the store; MIME content is the one uploaded, else built from the item.
        public void Load(PropertySet propertySet)
        {
            // The property set is ignored in this stub and the whole stored record is read back,
            // whereas EWS loads only the properties the set names.
            if (P != null) R = ExchangeService.Read(P);
            MimeContent = new MimeContent("UTF-8", R.Mime ?? Encoding.UTF8.GetBytes(ToMime()));
        }

        internal abstract string ToMime();
        internal static string List(IEnumerable<EmailAddress> a) => string.Join(", ", a.Select(x => x.Address));
    }

    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service) : base(service) { }
        public EmailAddressCollection ToRecipients => R.To;
        public EmailAddressCollection CcRecipients => R.Cc;
        public EmailAddressCollection BccRecipients => R.Bcc;
        public AttachmentCollection Attachments => new AttachmentCollection(R.Files);
        public EmailAddress From { get => R.From; set => R.From = value; }
        public void SetExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition, object value) => R.Props[extendedPropertyDefinition.Tag] = value;
        public void Send() => Deliver(null);
        public void SendAndSaveCopy() => Deliver(new FolderId(WellKnownFolderName.SentItems));
        public void SendAndSaveCopy(FolderId destinationFolderId) => Deliver(destinationFolderId);

        // A copy goes to each recipient's Inbox (without the Bcc line); a saved draft is moved to the copy folder.
        void Deliver(FolderId copyFolder)
        {
            if (P != null) File.Delete(P);
            if (MimeContent != null) R.Mime = MimeContent.Content;
            R.From = R.From ?? new EmailAddress(S.Me);
            R.Sent = DateTime.Now;
            EmailAddressCollection bcc = R.Bcc;
            R.Bcc = new EmailAddressCollection();
            foreach (EmailAddress a in R.To.Concat(R.Cc).Concat(bcc))
                S.Write(R, new FolderId(WellKnownFolderName.Inbox, a.Address));
            R.Bcc = bcc;
            P = copyFolder == null ? null : S.Write(R, copyFolder);
        }

        internal override string ToMime()
        {
            const string B = "----=_Part_0";
            StringBuilder b = new StringBuilder();
            b.Append("From: " + R.From?.Address + "\r\nTo: " + List(R.To) + "\r\n");
            if (R.Cc.Count > 0) b.Append("Cc: " + List(R.Cc) + "\r\n");
            if (R.Sent != default(DateTime)) b.Append("Date: " + R.Sent.ToUniversalTime().ToString("r") + "\r\n");
            b.Append("Subject: " + R.Subject + "\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"" + B + "\"\r\n\r\n");
            b.Append("--" + B + "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + R.Body + "\r\n");
            foreach (var f in R.Files)
            {
                b.Append("--" + B + "\r\nContent-Type: application/octet-stream; name=\"" + f.Key + "\"\r\nContent-Disposition: attachment; filename=\""
                    + f.Key + "\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(f.Value, Base64FormattingOptions.InsertLineBreaks) + "\r\n");
            }
            return b.Append("--" + B + "--\r\n").ToString();
        }
    }

    public class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service) { }
        public DateTime Start { get => R.Start; set => R.Start = value; }
        public DateTime End { get => R.End; set => R.End = value; }
        public string Location { get => R.Location; set => R.Location = value; }
        public EmailAddressCollection Resources => R.Resources;
        public EmailAddressCollection RequiredAttendees => R.Attendees;

        // The meeting goes into the organiser's calendar and into each attendee's and resource's.
        public void Save(SendInvitationsMode sendInvitationsMode)
        {
            // The invitation mode is ignored in this stub: every attendee and resource calendar
            // gets a copy under any mode, while EWS sends invitations only for the modes that ask
            // for them.
            R.From = new EmailAddress(S.Me);
            P = S.Write(R, new FolderId(WellKnownFolderName.Calendar));
            foreach (EmailAddress a in R.Attendees.Concat(R.Resources))
                S.Write(R, new FolderId(WellKnownFolderName.Calendar, a.Address));
        }

        internal override string ToMime()
        {
            Func<DateTime, string> d = t => t.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'");
            return "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nMETHOD:REQUEST\r\nBEGIN:VEVENT\r\nSUMMARY:" + R.Subject + "\r\nDTSTART:" + d(R.Start)
                + "\r\nDTEND:" + d(R.End) + "\r\nLOCATION:" + R.Location + "\r\nORGANIZER:mailto:" + R.From?.Address
                + string.Concat(R.Attendees.Select(a => "\r\nATTENDEE;ROLE=REQ-PARTICIPANT:mailto:" + a.Address))
                + string.Concat(R.Resources.Select(a => "\r\nATTENDEE;CUTYPE=RESOURCE:mailto:" + a.Address))
                + "\r\nDESCRIPTION:" + R.Body + "\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
        }
    }

    public class Contact : Item
    {
        /// <summary>
        /// Built without a service and only from a directory entry; the EWS Contact has a public
        /// constructor that takes the service.
        /// </summary>
        internal Contact(Entry e) : base(null)
        {
            R.Subject = e.Name;
            R.From = new EmailAddress(e.Address);
        }

        public string DisplayName => R.Subject;
        internal override string ToMime() => "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:" + R.Subject + "\r\nEMAIL;TYPE=INTERNET:" + R.From.Address + "\r\nEND:VCARD\r\n";
    }
}
