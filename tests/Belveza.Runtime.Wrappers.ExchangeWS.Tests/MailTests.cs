/*
 * Sends, uploads and saves mail through the client, then checks the JSON records the local store
 * keeps, read back by mailbox and folder.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Text;

public class MailTests : StoreTest
{
    [Fact]
    public void SendsToCcAndBccWithFilesAndKeepsACopy()
    {
        // Mary is To, bob Cc and eve Bcc; each gets one Inbox copy with an empty Bcc list, and the
        // sender keeps one copy in Sent Items.
        Client().SendEmail("Hi", "Body", [Mary], ["bob@x.org"], ["eve@x.org"], [Temp("a.txt", "x")]);
        foreach (string box in new[] { Mary, "bob@x.org", "eve@x.org" })
        {
            JObject m = Assert.Single(Items(box, "Inbox"));
            Assert.Empty(m["Bcc"]);
            // Json.NET writes byte arrays as base64, so the one-byte file holding x shows as eA==.
            Assert.Equal("eA==", (string)m["Files"]["a.txt"]);
        }
        Assert.Single(Items(Me, "Sent Items"));
    }

    [Fact]
    public void AttachesPathsStreamsAndBytesAndSendsWithoutCopy()
    {
        var c = Client();
        // The Hashtable maps attachment names to a file path, a stream and raw bytes, and each
        // kind becomes a file in the record.
        c.SendEmail("Att", "", [Mary], null, null, new Hashtable { ["p.txt"] = Temp("p.txt", "x"), ["s.bin"] = new MemoryStream([1]), ["b.bin"] = new byte[] { 2 } });
        var files = (JObject)Assert.Single(Items(Mary, "Inbox"))["Files"];
        // Sorted, because the order of a Hashtable's keys is not fixed.
        Assert.Equal(["b.bin", "p.txt", "s.bin"], files.Properties().Select(p => p.Name).Order());
        var msg = new EmailMessage(c.Service);
        msg.ToRecipients.Add(Mary);
        // Passing false sends without a copy, so Sent Items still holds only the copy from the
        // first send.
        c.SendEmail(msg, false);
        Assert.Equal(2, Items(Mary, "Inbox").Length);
        Assert.Single(Items(Me, "Sent Items"));
    }

    [Fact]
    public void SharedMailboxSendsAsItselfAndKeepsItsCopy()
    {
        var c = Client();
        c.SharedMailboxAddress = "sales@x.org";
        c.SendEmail("Offer", "", [Mary]);
        // With a shared mailbox set, the message goes out from its address and the copy lands in
        // its Sent Items.
        Assert.Equal("sales@x.org", (string)Assert.Single(Items(Mary, "Inbox"))["From"]["Address"]);
        Assert.Single(Items("sales@x.org", "Sent Items"));
    }

    [Fact]
    public void UploadEmailFromFileStreamAndBytes()
    {
        var c = Client();
        FolderId folder = c.ResolveFolder("Inbox/Import", create: true);
        string mime = "Subject: Imported\r\n\r\nHello\r\n";
        c.UploadEmail(folder, Temp("m.eml", mime));
        c.UploadEmail(folder, new MemoryStream(Encoding.UTF8.GetBytes(mime)));
        c.UploadEmail(folder, Encoding.UTF8.GetBytes(mime));
        // A file path, a stream and a byte array of the same MIME text are each stored byte for
        // byte; the byte[] cast reads the base64 back.
        Assert.Equal([mime, mime, mime], Items(Me, "Inbox/Import").Select(i => Encoding.UTF8.GetString((byte[])i["Mime"])));
    }

    [Fact]
    public void SavesMimeByItemKind()
    {
        var c = Client();
        var msg = new EmailMessage(c.Service) { Subject = "Report" };
        msg.Attachments.AddFileAttachment("r.txt", [65]);
        msg.Save(c.ResolveFolder("Drafts"));
        // Nothing was uploaded for the draft, so its MIME is built from the item and carries the
        // attachment part.
        string eml = Encoding.UTF8.GetString(c.GetMIMEData(msg));
        Assert.Contains("Subject: Report", eml);
        Assert.Contains("filename=\"r.txt\"", eml);
        var stream = new MemoryStream();
        c.SaveAsEml(msg, stream);
        Assert.Equal(eml, Encoding.UTF8.GetString(stream.ToArray()));

        var appt = new Appointment(c.Service) { Subject = "Plan", Start = DateTime.Today, End = DateTime.Today.AddHours(1) };
        appt.Save(SendInvitationsMode.SendToAllAndSaveCopy);
        string b = Path.Combine(Root, "out");
        // The same base path serves all three saves, because Save appends .eml, .ics or .vcf by
        // item kind.
        c.Save(msg, b);
        c.Save(appt, b);
        c.Save(c.Service.ResolveName("mary", ResolveNameSearchLocation.DirectoryThenContacts, true)[0].Contact, b);
        Assert.Equal(eml, File.ReadAllText(b + ".eml"));
        Assert.Contains("SUMMARY:Plan", File.ReadAllText(b + ".ics"));
        Assert.Contains("FN:Mary Major", File.ReadAllText(b + ".vcf"));
    }
}
