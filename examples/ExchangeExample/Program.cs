// Example of Belveza.Runtime.Wrappers.ExchangeWS against the local mail store beside it:
// dotnet run --project examples/ExchangeExample -- --mailaddress jdoe@contoso.com --password secret --url file://$PWD/examples/ExchangeExample/store
using Belveza.Runtime.Wrappers.ExchangeWS;
using Microsoft.Exchange.WebServices.Data;
using System.Text;

// Every later call goes through this one client, built from the command-line arguments.
var config = ExchangeWebConfig.FromArgs(args);
var client = new ExchangeWebClient2(config);
Console.WriteLine($"Connected as {client.UserName} to {client.Service.Url}");

// The attachment is first written as a file in the temp folder, since SendEmail is given file
// paths to attach.
string agenda = Path.Combine(Path.GetTempPath(), "agenda.txt");
File.WriteAllText(agenda, "1. Figures\n2. Plans\n");
client.SendEmail("Quarterly review", "The agenda is attached.", ["mary@contoso.com"], ["bob@contoso.com"], null, [agenda]);
// This message is fixed text; nothing is read back from the store.
Console.WriteLine("Sent \"Quarterly review\" to mary@contoso.com, cc bob@contoso.com, with agenda.txt");

// Tomorrow at 10:00 local time: today's midnight plus one day plus ten hours.
DateTime start = DateTime.Today.AddDays(1).AddHours(10);
client.CreateAppointment("Quarterly review", start, durationInMinutes: 90, location: "Rhine",
    resourceAddressList: ["rhine@contoso.com"], requiredPersonsAddressList: ["mary@contoso.com"]);
Console.WriteLine($"Booked rhine@contoso.com {start:yyyy-MM-dd HH:mm} for 90 minutes");
// This first check falls inside the 90-minute booking just made (10:00 to 11:30). The next one,
// three hours later at 13:00, falls after it.
Console.WriteLine($"rhine@contoso.com free at {start:HH:mm}: {client.GetFreeBusyInformation("rhine@contoso.com", start)}");
Console.WriteLine($"rhine@contoso.com free at {start.AddHours(3):HH:mm}: {client.GetFreeBusyInformation("rhine@contoso.com", start.AddHours(3))}");

Console.WriteLine("Room lists: " + string.Join(", ", client.GetRoomList()));
Console.WriteLine("team@contoso.com (SMTP): " + string.Join(", ", client.ExpandDistributionList("team@contoso.com")));
Console.WriteLine("\"mary\" resolves to " + client.ResolveEmailAddress("mary", true));

// The path parts are separated by /, and create: true lets the call make missing folders instead
// of failing.
FolderId folder = client.ResolveFolder("Inbox/Projects/Review", create: true);
Console.WriteLine("Folder path: " + client.GetFolderPath(folder));
// Raw mail text with CRLF line ends and an empty line between the headers and the body.
client.UploadEmail(folder, Encoding.UTF8.GetBytes("From: bob@contoso.com\r\nSubject: Figures\r\n\r\nFigures for the review.\r\n"));
Console.WriteLine("Uploaded a mail into it");

// The note is built and saved with the EWS library directly rather than the wrapper, so it exists
// in the folder before SaveAsEml writes it out.
var note = new EmailMessage(client.Service) { Subject = "Review notes", Body = "Room booked, agenda sent." };
note.ToRecipients.Add("jdoe@contoso.com");
note.Save(folder);
string eml = Path.Combine(Path.GetTempPath(), "review-notes.eml");
client.SaveAsEml(note, eml);
Console.WriteLine($"Saved a note as {eml}:");
// Prints only the first six lines of the written file.
foreach (string line in File.ReadLines(eml).Take(6)) Console.WriteLine("  " + line);
