// Stand-in for the EWS managed API, written from the calls of Belveza.Runtime.Wrappers.ExchangeWS.
// It does the server's work itself on a mail store in the local folder that ExchangeService.Url names
// as a file: URI: <store>/directory.json, and <store>/<smtp address>/<folder>/<item>.json.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion { Exchange2010_SP2, Exchange2015 }
    public enum ConnectingIdType { SmtpAddress }
    public enum WellKnownFolderName { Calendar, Contacts, DeletedItems, Drafts, Inbox, SentItems }
    public enum SendInvitationsMode { SendToAllAndSaveCopy }
    public enum MeetingAttendeeType { Room }
    public enum FreeBusyViewType { Detailed }
    public enum AvailabilityData { FreeBusy }
    public enum LegacyFreeBusyStatus { Free, Busy }
    public enum IdFormat { EwsId }
    public enum BasePropertySet { IdOnly, FirstClassProperties }
    public enum MapiPropertyType { Integer, String, SystemTime }
    public enum LogicalOperator { And, Or }
    public enum ItemFlagStatus { NotFlagged, Complete, Flagged }
    public enum ResolveNameSearchLocation { DirectoryThenContacts }

    public class ExchangeCredentials { }

    public class WebCredentials : ExchangeCredentials
    {
        internal string User;
        /// <summary>
        /// The password and domain are dropped. Only the user name is kept, to pick the mailbox,
        /// and nothing is authenticated, unlike EWS, which sends these credentials to the server.
        /// </summary>
        public WebCredentials(string userName, string password, string domain = null) { User = userName; }
    }

    public class OAuthCredentials : ExchangeCredentials
    {
        /// <summary>
        /// The token is ignored here.
        /// </summary>
        public OAuthCredentials(string token) { }
    }

    public class ImpersonatedUserId
    {
        internal string Id;
        public ImpersonatedUserId(ConnectingIdType idType, string id) { Id = id; }
    }

    internal class Entry
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    // The store's directory file.
    internal class Book
    {
        public Dictionary<string, string[]> RoomLists = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, EmailAddress[]> Groups = new Dictionary<string, EmailAddress[]>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, Entry> Names = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
    }

    public class ExchangeService
    {
        /// <summary>
        /// The requested server version is ignored, since no server is contacted.
        /// </summary>
        public ExchangeService(ExchangeVersion requestedServerVersion) { }
        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public ImpersonatedUserId ImpersonatedUserId { get; set; }
        /// <summary>
        /// Headers put here are never sent, because the stub makes no HTTP requests.
        /// </summary>
        public Dictionary<string, string> HttpHeaders { get; } = new Dictionary<string, string>();

        internal string Root
        {
            get
            {
                if (Url == null || !Url.IsFile || !Directory.Exists(Url.LocalPath))
                    throw new WebException("The request failed. Unable to connect to the remote server " + Url, WebExceptionStatus.ConnectFailure);
                return Path.GetFullPath(Url.LocalPath).TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        internal Book Book
        {
            get
            {
                Book b = new Book();
                string f = Path.Combine(Root, "directory.json");
                if (File.Exists(f)) JsonConvert.PopulateObject(File.ReadAllText(f), b);
                return b;
            }
        }

        // The address of the mailbox the service acts for: the impersonated or the signed-in user.
        internal string Me
        {
            get
            {
                string u = ImpersonatedUserId?.Id ?? (Credentials as WebCredentials)?.User ?? Environment.UserName;
                return !u.Contains("@") && Book.Names.TryGetValue(u, out Entry e) ? e.Address : u;
            }
        }

        internal string PathOf(FolderId id)
        {
            if (id.UniqueId != null)
            {
                string p = Path.Combine(Root, id.UniqueId);
                if (!Directory.Exists(p)) throw new InvalidOperationException("The specified folder could not be found in the store.");
                return p;
            }
            string box = Path.Combine(Root, (id.Box?.Address ?? Me).ToLowerInvariant());
            foreach (WellKnownFolderName n in Enum.GetValues(typeof(WellKnownFolderName)))
                Directory.CreateDirectory(Path.Combine(box, FolderId.DirName(n)));
            return Path.Combine(box, FolderId.DirName(id.Name.Value));
        }

        internal FolderId IdOf(string path) => new FolderId(path.Substring(Root.Length + 1).Replace('\\', '/'));

        internal string Write(Rec r, FolderId folder)
        {
            string p = Path.Combine(PathOf(folder), Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(p, JsonConvert.SerializeObject(r, Formatting.Indented));
            return p;
        }

        internal static Rec Read(string path) => JsonConvert.DeserializeObject<Rec>(File.ReadAllText(path));

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            FindFoldersResults r = new FindFoldersResults();
            r.AddRange(Directory.GetDirectories(PathOf(parentFolderId)).Take(view.Size)
                .Select(d => new Folder(this) { Id = IdOf(d), DisplayName = Path.GetFileName(d) }));
            return r;
        }

        public ExpandGroupResults ExpandGroup(string address)
        {
            if (!Book.Groups.TryGetValue(address, out EmailAddress[] members)) throw new InvalidOperationException("No results were found.");
            return new ExpandGroupResults { Members = members };
        }

        public EmailAddressCollection GetRoomLists()
        {
            EmailAddressCollection c = new EmailAddressCollection();
            foreach (string a in Book.RoomLists.Keys) c.Add(a);
            return c;
        }

        public NameResolutionCollection ResolveName(string nameToResolve) => ResolveName(nameToResolve, ResolveNameSearchLocation.DirectoryThenContacts, false);

        // A name resolves to each directory entry whose alias, address or display name starts with it.
        public NameResolutionCollection ResolveName(string nameToResolve, ResolveNameSearchLocation searchScope, bool returnContactDetails)
        {
            // searchScope is ignored: only the store's directory file is searched, never a
            // mailbox's contacts folder as EWS does for DirectoryThenContacts.
            NameResolutionCollection c = new NameResolutionCollection();
            foreach (var e in Book.Names)
            {
                if (new[] { e.Key, e.Value.Address, e.Value.Name }.Any(s => s != null && s.StartsWith(nameToResolve, StringComparison.OrdinalIgnoreCase)))
                    c.Add(new NameResolution { Mailbox = new EmailAddress(e.Value.Address), Contact = returnContactDetails ? new Contact(e.Value) : null });
            }
            return c;
        }

        /// <summary>
        /// requestedData and options are never read. Each attendee gets the raw events from their
        /// calendar folder that overlap the window.
        /// </summary>
        public GetUserAvailabilityResults GetUserAvailability(IEnumerable<AttendeeInfo> attendees, TimeWindow timeWindow, AvailabilityData requestedData, AvailabilityOptions options)
        {
            GetUserAvailabilityResults res = new GetUserAvailabilityResults();
            foreach (AttendeeInfo a in attendees)
            {
                AttendeeAvailability av = new AttendeeAvailability();
                foreach (string f in Directory.GetFiles(PathOf(new FolderId(WellKnownFolderName.Calendar, a.SmtpAddress)), "*.json"))
                {
                    Rec r = Read(f);
                    if (r.Start < timeWindow.End && timeWindow.Start < r.End)
                        av.CalendarEvents.Add(new CalendarEvent { StartTime = r.Start, EndTime = r.End, FreeBusyStatus = r.Status });
                }
                res.AttendeesAvailability.Add(av);
            }
            return res;
        }

        /// <summary>
        /// No server conversion takes place here. The mailbox of the new id is the first path
        /// segment of the old one, which in this store is the owner's address folder.
        /// </summary>
        public AlternateId ConvertId(AlternateId id, IdFormat destinationFormat) => new AlternateId(destinationFormat, id.UniqueId, id.UniqueId.Split('/')[0]);
    }
}
