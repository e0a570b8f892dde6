/*
 * Wraps an Exchange Web Services connection for one configured account, optionally acting on a
 * shared mailbox. Construction fills in the configuration and builds the ExchangeService in Init.
 * Init uses an app token, explicit or default credentials, a fixed URL or an AutoDiscover lookup,
 * and every other method then issues its calls through that same service. The shared mailbox
 * address stored in the configuration steers which mailbox folder lookups, mail sending and
 * address resolution use. Resolved folder paths can be cached per mailbox in a dictionary that is
 * guarded by one lock object.
 */
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Identity.Client;
using System.DirectoryServices.AccountManagement;

namespace Belveza.Runtime.Wrappers.ExchangeWS
{
    public partial class ExchangeWebClient2
    {
        /// <summary>
        /// Static, so it is shared by every instance and read on each certificate check made by
        /// CertificateValidationCallBack.
        /// </summary>
        public static bool IgnoreAutoDiscoverSSLError { get; set; } = false;
        public const String OFFICE365_URL = "https://outlook.office365.com/EWS/Exchange.asmx";

        /// <summary>
        /// Runs once per process before first use of the type; ServicePointManager is process-wide,
        /// so the callback then judges every HTTPS connection made through it in the process, not
        /// only Exchange traffic.
        /// </summary>
        static ExchangeWebClient2()
        {
            ServicePointManager.ServerCertificateValidationCallback = CertificateValidationCallBack;
        }

        private ExchangeService m_service = null;
        private bool m_specialFoldersFilled = false;
        private Dictionary<String, WellKnownFolderName> m_specialFolders = new Dictionary<string, WellKnownFolderName>();
        IExchangeWebConfig m_config = null;
        /// <summary>
        /// Maps a mailbox address, or "nomb" when no mailbox is known, to the path-to-FolderId
        /// cache for that mailbox; guarded by m_syncObject.
        /// </summary>
        Dictionary<String, ExchangeFolderCache> m_folderCacheDic = new Dictionary<string, ExchangeFolderCache>();
        /// <summary>
        /// Default for ResolveFolder when its caller passes no explicit cache choice; false until
        /// UseFolderCache is set.
        /// </summary>
        bool m_useFolderCache = false;
        /// <summary>
        /// Lock for m_folderCacheDic and for writes into the per-mailbox caches it holds.
        /// </summary>
        object m_syncObject = new object();

        #region -- Constructors -- 
        public ExchangeWebClient2(IExchangeWebConfig wc)
        {
            // Init reads and rewrites this configuration object, so the caller's instance is
            // changed in place.
            m_config = wc;
            Init();
        }
        /// <summary>
        /// Leaves user name and URL null, so Init copies the mail address into the user name and
        /// finds the endpoint by AutoDiscover.
        /// </summary>
        public ExchangeWebClient2(String mailAddress, String password) : this(mailAddress, null, password, null) 
        {
        }
        public ExchangeWebClient2(String mailAddress, string userName, string password, string url)
        {
            m_config = new ExchangeWebConfig(mailAddress, userName, password, url);
            Init();
        }
        #endregion

        #region -- Methods --
        public void ClearFolderCache()
        {
            lock (m_syncObject)
            {
                m_folderCacheDic.Clear();
            }
        }
        /// <summary>
        /// Normalizes the configuration, then sets up m_service; this must finish before any other
        /// member is used, since they all call m_service.
        /// </summary>
        protected virtual void Init()
        {
            //Client data
            if (String.IsNullOrEmpty(m_config.UserName)) m_config.UserName = m_config.MailAddress;
            // The address is taken from the user name only when it looks like an SMTP address; a
            // user name without '@' leaves MailAddress empty, which later forces the Active
            // Directory lookup or an exception.
            if (String.IsNullOrEmpty(m_config.MailAddress) && m_config.UserName != null && m_config.UserName.Contains("@")) m_config.MailAddress = m_config.UserName;

            //Domain\\user
            if (m_config.UserName != null && m_config.UserName.Contains("\\"))
            {
                m_config.UserDomain = m_config.UserName.Split('\\')[0];
                m_config.UserName = m_config.UserName.Split('\\')[1];
            }

            m_service = new ExchangeService(ExchangeVersion.Exchange2015);

            // App-only OAuth path: a client-credentials token is fetched once, synchronously, and
            // used for the whole lifetime of this instance; the early return skips password,
            // impersonation flag and AutoDiscover handling.
            if (m_config.IsAdvancedAuth)
            {
                IConfidentialClientApplication cca =
                  ConfidentialClientApplicationBuilder
                  .Create(m_config.AppId)
                  .WithClientSecret(m_config.ClientSecret)
                  .WithTenantId(m_config.TenantId)
                  .Build();

                string[] ewsScopes = new string[] { "https://outlook.office365.com/.default" };

                var task = cca.AcquireTokenForClient(ewsScopes).ExecuteAsync();
                // Blocks until the token request finishes; a failure surfaces here as an
                // AggregateException thrown from the constructor.
                task.Wait();

                m_service.Url = new Uri(OFFICE365_URL);
                m_service.Credentials = new OAuthCredentials(task.Result.AccessToken);
                // App-only tokens act on no mailbox by themselves, so UserName is used as the SMTP
                // address to impersonate and also as the routing anchor header.
                m_service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, m_config.UserName);
                m_service.HttpHeaders.Add("X-AnchorMailbox", m_config.UserName);
                return;
            }

            bool useDefaultCredentials = false;
            // A non-empty decrypted password selects explicit credentials; otherwise the
            // credentials of the running process account are used.
            if (!String.IsNullOrEmpty(m_config.GetPasswordDecrypted()))
            {
                if (!String.IsNullOrEmpty(m_config.UserDomain))
                    m_service.Credentials = new WebCredentials(m_config.UserName, m_config.GetPasswordDecrypted(), m_config.UserDomain);
                else
                    m_service.Credentials = new WebCredentials(m_config.UserName, m_config.GetPasswordDecrypted());
            }
            else
            {
                //Use AD credential
                m_service.UseDefaultCredentials = true;
                useDefaultCredentials = true;
            }

            // Impersonation here is optional and keyed on UserName, which must then be an SMTP
            // address.
            if (m_config.ImpersonateUser)
                m_service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, m_config.UserName);

            // Specify a URL. If URL is NULL or empty, use the AutodiscoverService to locate the EWS endpoint. 
            if (String.IsNullOrEmpty(m_config.Url))
            {
                // AutoDiscover needs an address; with default credentials and USERDNSDOMAIN set,
                // the current Active Directory user's e-mail attribute is tried before giving up.
                if(String.IsNullOrEmpty(m_config.MailAddress))
                {
                    if(useDefaultCredentials)
                    {
                        var userDnsDomain = Environment.GetEnvironmentVariable("USERDNSDOMAIN"); // e.g. org.tld

                        if(!String.IsNullOrEmpty(userDnsDomain))
                        {
                            using (var adUser = UserPrincipal.Current)
                            {
                                m_config.MailAddress = adUser.EmailAddress;
                            }
                        }
                    }
                    if(String.IsNullOrEmpty(m_config.MailAddress)) throw new ArgumentException("No mail address or EWS endpoint has been specified. Cannot perform AutoDiscover...");
                }
                // Takes the part after the first '@'; an address without '@' throws
                // IndexOutOfRangeException here.
                var domain = m_config.MailAddress.Split('@')[1];
                AutodiscoverService autodiscoverService = new AutodiscoverService(ExchangeVersion.Exchange2010_SP2);
                autodiscoverService.Url = new Uri("https://autodiscover." + domain + "/autodiscover/autodiscover.svc");
                // Reuses the credentials chosen above, so AutoDiscover and EWS authenticate as the
                // same account.
                autodiscoverService.Credentials = m_service.Credentials;
                // SCP lookup is off, so only the HTTP endpoint built from the domain is queried,
                // and redirects pass only through RedirectionUrlValidationCallback.
                autodiscoverService.EnableScpLookup = false;
                autodiscoverService.RedirectionUrlValidationCallback = RedirectionUrlValidationCallback;
                autodiscoverService.PreAuthenticate = true;
                autodiscoverService.TraceEnabled = m_config.TraceAutoDiscover;

                var autoDiscoverRequestResult = autodiscoverService.GetUserSettings(m_config.MailAddress, UserSettingName.ExternalEwsUrl);
                // When AutoDiscover returns no settings, m_service.Url stays unset and the failure
                // shows up on the first EWS call.
                if (autoDiscoverRequestResult.Settings.Count >= 1)
                {
                    var ewsUrl = (string)autoDiscoverRequestResult.Settings[UserSettingName.ExternalEwsUrl];
                    m_service.Url = new Uri(ewsUrl);
                }
            }
            else
            {
                m_service.Url = new Uri(m_config.Url);
            }
        }
        /// <summary>
        /// Decides whether a server certificate is accepted; any error other than a name mismatch
        /// or a self-signed untrusted root always rejects, and those two pass only while
        /// IgnoreAutoDiscoverSSLError is true.
        /// </summary>
        protected static bool CertificateValidationCallBack(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // If the certificate is a valid, signed certificate, return true.
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                return true;
            }

            // A connection without a server certificate is never valid.
            if (certificate == null || (sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            {
                return false;
            }

            //Due to a bug in Exchange 2007 AutoDiscover, accept a name mismatch only if such errors should be ignored
            if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) != 0 && !IgnoreAutoDiscoverSSLError)
            {
                return false;
            }

            // If there are errors in the certificate chain, look at each error to determine the cause.
            if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                // A chain-error flag with no chain status to inspect falls through to acceptance
                // below.
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        // Only the UntrustedRoot status of a certificate whose subject equals its
                        // issuer is skipped; every other non-NoError status rejects at once.
                        if (IgnoreAutoDiscoverSSLError && (certificate.Subject == certificate.Issuer) &&
                           (status.Status == X509ChainStatusFlags.UntrustedRoot))
                        {
                            // Self-signed certificates with an untrusted root are valid only if SSL errors should be ignored.
                            continue;
                        }
                        else
                        {
                            if (status.Status != X509ChainStatusFlags.NoError)
                            {
                                // If there are any other errors in the certificate chain, the certificate is invalid,
                                // so the method returns false.
                                return false;
                            }
                        }
                    }
                }

                // When processing reaches this line, the only errors in the certificate chain are 
                // untrusted root errors for self-signed certificates, and SSL errors should be ignored.
                // These certificates are valid for default Exchange server installations, so return true.
                return true;
            }
            else
            {
                return true; //Only an ignored name mismatch remains at this point
            }
        }


        #region -- Sub-centric methods --
        /// <summary>
        /// An explicit endDate wins; otherwise the end is start plus durationInMinutes, or 60
        /// minutes, e.g. 09:00 with no duration ends at 10:00.
        /// </summary>
        public void CreateAppointment(String subject, DateTime startDate, DateTime? endDate = null, int? durationInMinutes = null, String location = null, List<String> resourceAddressList = null, List<String> requiredPersonsAddressList = null)
        {
            if (!endDate.HasValue)
            {
                if (!durationInMinutes.HasValue) durationInMinutes = 60;
                endDate = startDate.AddMinutes(durationInMinutes.Value);
            }

            Appointment appointment = new Appointment(m_service);
            // Set properties on the appointment.
            appointment.Subject = subject;
            // An empty body is set explicitly instead of leaving Body unset.
            appointment.Body = new MessageBody(String.Empty);
            appointment.Start = startDate;
            appointment.End = endDate.Value;
            appointment.Location = location;

            if (resourceAddressList != null)
            {
                foreach (var address in resourceAddressList)
                {
                    appointment.Resources.Add(address);
                }
            }
            if (requiredPersonsAddressList != null)
            {
                foreach (var address in requiredPersonsAddressList)
                {
                    appointment.RequiredAttendees.Add(address);
                }
            }


            // Save the appointment and send meeting requests to invite the attendees.
            appointment.Save(SendInvitationsMode.SendToAllAndSaveCopy);
        }

        /// <summary>
        /// Passes the folder as both arguments of the two-argument overload.
        /// </summary>
        public void CreateFolder(WellKnownFolderName baseFolder)
        {
            CreateFolder(baseFolder, baseFolder);
        }


        /// <summary>
        /// Expands members of a distribution group (of course, only group or folder members with pre-resolved email-address can be resolved)
        /// </summary>
        /// <param name="groupEmailAddress"></param>
        /// <param name="routingType"></param>
        /// <returns></returns>
        public string[] ExpandDistributionList(String groupEmailAddress, string routingType = "SMTP")
        {
            List<string> list = new List<string>();
            ExpandGroupResults expandResult = m_service.ExpandGroup(groupEmailAddress);
            foreach (EmailAddress addr in expandResult.Members)
            {
                // Empty or "*" keeps every member; otherwise routing types are compared
                // case-insensitively, so the default "SMTP" keeps "smtp" members and drops all
                // others.
                if(String.IsNullOrEmpty(routingType) || routingType == "*" || String.Compare(addr.RoutingType, routingType, true)==0)
                {
                    list.Add(addr.Address);
                }
            }
            return list.ToArray();
        }

        public bool GetFreeBusyInformation(String roomAddress, DateTime startDate, DateTime? endDate = null, int? durationInMinutes=null)
        {
            return GetFreeBusyInformation(new string[] { roomAddress }, startDate, endDate , durationInMinutes);
        }

        /// <summary>
        /// Returns true only when no room has a Busy event overlapping [startDate, end); end
        /// defaults to start plus the duration or 60 minutes, as in CreateAppointment.
        /// </summary>
        public bool GetFreeBusyInformation(String[] roomAddresses, DateTime startDate, DateTime? endDate = null, int? durationInMinutes=null)
        {
            bool ret = true;
            DateTime localEndDate;
            if (!endDate.HasValue)
            {
                if (!durationInMinutes.HasValue) durationInMinutes = 60;
                endDate = startDate.AddMinutes(durationInMinutes.Value);
            }

            // Widens the query window to the following midnight, e.g. an end at 11:30 queries
            // until 00:00 of the next day; the overlap test below still uses the unwidened end.
            if(endDate.Value.Hour>0)
            {
                var td = endDate.Value.AddDays(1);
                localEndDate = new DateTime(td.Year, td.Month, td.Day, 0, 0, 0);
            }
            else
            {
                localEndDate = endDate.Value;
            }

            var availabilities = new List<AttendeeInfo>();
            foreach (String roomAddress in roomAddresses)
            {
                availabilities.Add(new AttendeeInfo()
                {
                    SmtpAddress = roomAddress,
                    AttendeeType = MeetingAttendeeType.Room
                });
            }


            var totalAvailabilityWindow = new TimeWindow(startDate, localEndDate);
            var availabilityOptions = new AvailabilityOptions()
            {
                RequestedFreeBusyView = FreeBusyViewType.Detailed,
                MergedFreeBusyInterval = 30 // minutes
            };

            GetUserAvailabilityResults results = m_service.GetUserAvailability(availabilities, totalAvailabilityWindow, AvailabilityData.FreeBusy, availabilityOptions);

            foreach (var attendeeAvailability in results.AttendeesAvailability)
            {
                if (attendeeAvailability.CalendarEvents != null && attendeeAvailability.CalendarEvents.Count > 0)
                {
                    foreach (CalendarEvent calendarItem in attendeeAvailability.CalendarEvents)
                    {
                        // Only Busy counts; events with any other free/busy status never make a
                        // room unavailable.
                        if (calendarItem.FreeBusyStatus == LegacyFreeBusyStatus.Busy)
                        {
                            if (Overlaps(calendarItem.StartTime, calendarItem.EndTime, startDate, endDate.Value))
                            {
                                ret = false;
                                // Leaves only the current room's event loop; the remaining rooms
                                // are still scanned, but ret can no longer become true.
                                break;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        public List<String> GetRoomList()
        {
            EmailAddressCollection roomList = m_service.GetRoomLists();
            List<String> lstRooms = new List<string>();
            foreach (EmailAddress address in roomList)
            {
                lstRooms.Add(address.Address);
            }

            return lstRooms;
        }

        /// <summary>
        /// Resolution order is shared mailbox, then configured address, then a server lookup, which
        /// forceQuery makes happen even when an address is already known.
        /// </summary>
        public string GetMailAddress(bool forceQuery = false)
        {
            string mailAddress = SharedMailboxAddress;
            if (String.IsNullOrEmpty(mailAddress) && !String.IsNullOrEmpty(m_config.MailAddress)) mailAddress = m_config.MailAddress;

            if (String.IsNullOrEmpty(mailAddress) || forceQuery)
            {
                //Try to resolve the email address from the mailbox folder
                var mb = GetMailbox();
                // GetMailbox returns a mailbox only when a shared address is set, so the server is
                // asked only when there is none.
                if (mb != null)
                {
                    mailAddress = mb.Address;
                }
                else
                {
                    // Converting the Inbox folder id to EwsId with UserName as the mailbox makes
                    // the server return the owning mailbox, whose address is taken.
                    var folder = Folder.Bind(m_service, WellKnownFolderName.Inbox);
                    var alternateId = new AlternateId(IdFormat.EwsId, folder.Id.UniqueId, m_config.UserName);
                    var convertedId = m_service.ConvertId(alternateId, IdFormat.EwsId);
                    var mailbox = ((AlternateId)convertedId).Mailbox;
                    mailAddress = mailbox.Address;

                    // Stores the result in the configuration, so later calls return it from the
                    // first branch without a server round trip.
                    m_config.MailAddress = mailAddress; //Cache for further use
                }
            }
            return mailAddress;
        }

        /// <summary>
        /// Returns a mailbox for the given address, else for the shared mailbox address, else null,
        /// which callers read as the account's own mailbox.
        /// </summary>
        public Mailbox GetMailbox(String mailboxAddress=null)
        {
            if (String.IsNullOrEmpty(mailboxAddress)) mailboxAddress = m_config.SharedMailboxAddress;
            if (!String.IsNullOrEmpty(mailboxAddress))
            {
                return new Mailbox(mailboxAddress);
            }
            else return null;
        }


        /// <summary>
        /// Gets the item as MIME data from EWS
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public byte[] GetMIMEData(Item msg)
        {
            PropertySet mimeOnlyPropertySet = new PropertySet(ItemSchema.MimeContent);
            // Loads only the MIME content, which costs one server request for each call on the
            // same item.
            msg.Load(mimeOnlyPropertySet);
            return msg.MimeContent.Content;
        }

        /// <summary>
        /// Intervals are half-open: 10:00–11:00 and 11:00–12:00 do not overlap, while 10:00–11:00
        /// and 10:59–12:00 do.
        /// </summary>
        public bool Overlaps(DateTime start1, DateTime end1, DateTime start2, DateTime end2)
        {
            return start1 < end2 && start2 < end1;
        }

        
        protected static bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            // The default for the validation callback is to reject the URL.
            bool result = false;

            // The Uri constructor throws on a malformed URL instead of returning false.
            Uri redirectionUri = new Uri(redirectionUrl);

            // Validate the contents of the redirection URL. In this simple validation
            // callback, the redirection URL is considered valid if it is using HTTPS
            // to encrypt the authentication credentials. 
            if (redirectionUri.Scheme == "https")
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Gets the folder path from its id
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public string GetFolderPath(FolderId folderId)
        {
            // Binds only the id plus this extended property, so the server returns nothing else
            // for the folder.
            var PidTagFolderPath = new ExtendedPropertyDefinition(0x66B5, MapiPropertyType.String);

            var folderPathProperties = new PropertySet(BasePropertySet.IdOnly);
            folderPathProperties.Add(PidTagFolderPath);

            var folder = Folder.Bind(m_service, folderId, folderPathProperties);

            String path = null;

            object val;
            // Returns null when the server does not supply the property for this folder.
            if (folder.TryGetProperty(PidTagFolderPath, out val))
            {
                path = Convert.ToString(val);
            }
            return path;
        }

        /// <summary>
        /// Builds a search filter which can be used to populate a folder view
        /// </summary>
        /// <param name="hasAttachments"></param>
        /// <param name="modifiedDateStart"></param>
        /// <param name="modifiedDateEnd"></param>
        /// <param name="subjectStrings"></param>
        /// <param name="senderAddresses"></param>
        /// <param name="useFromField"></param>
        /// <param name="isRead"></param>
        /// <param name="flagStatus"></param>
        /// <returns></returns>
        public SearchFilter BuildSearchFilter(bool? hasAttachments = null, DateTime? modifiedDateStart = null, DateTime? modifiedDateEnd = null, string[] subjectStrings = null, string[] senderAddresses = null
            , bool useFromField = false, bool? isRead = null, ItemFlagStatus? flagStatus = null
            ,string[] existsFilter=null, string[] notExistsFilter=null)
        {
            // Tag 0x3008 below is compared as SystemTime and the date bounds include both ends.
            var searchFilter = new SearchFilter.SearchFilterCollection(LogicalOperator.And);
            var PropertyDefOfLastModificationTime = new ExtendedPropertyDefinition(0x3008, MapiPropertyType.SystemTime);
            if (modifiedDateStart.HasValue)
            {
                searchFilter.Add(new SearchFilter.IsGreaterThanOrEqualTo(PropertyDefOfLastModificationTime, modifiedDateStart.Value));
            }
            if (modifiedDateEnd.HasValue)
            {
                searchFilter.Add(new SearchFilter.IsLessThanOrEqualTo(PropertyDefOfLastModificationTime, modifiedDateEnd.Value));
            }
            if (hasAttachments.HasValue)
            {
                searchFilter.Add(new SearchFilter.IsEqualTo(ItemSchema.HasAttachments, hasAttachments.Value));
            }
            if(isRead.HasValue)
            {
                searchFilter.Add(new SearchFilter.IsEqualTo(EmailMessageSchema.IsRead, isRead.Value));
            }
            if(flagStatus.HasValue)
            {
                var followupStatus = new ExtendedPropertyDefinition(0x1090, MapiPropertyType.Integer);
                
                // NotFlagged is matched by the property being absent, since the equality test on
                // its integer value would not match such items; any other status must equal the
                // enum's integer value.
                if (flagStatus.Value == ItemFlagStatus.NotFlagged)
                    searchFilter.Add(new SearchFilter.Not(
                        new SearchFilter.Exists(followupStatus))
                        ); 
                else searchFilter.Add(new SearchFilter.IsEqualTo(followupStatus, (int)flagStatus.Value));
            }
            if (subjectStrings != null && subjectStrings.Length > 0)
            {
                List<SearchFilter> subjectFilters = new List<SearchFilter>();
                foreach (var subjectString in subjectStrings)
                {
                    subjectFilters.Add(
                        new SearchFilter.ContainsSubstring(ItemSchema.Subject, subjectString)
                    );
                }

                // Several subject strings are ORed inside the outer And, e.g. {"Invoice","Order"}
                // matches a subject containing either.
                if (subjectFilters.Count > 1)
                    searchFilter.Add(new SearchFilter.SearchFilterCollection(LogicalOperator.Or, subjectFilters.ToArray()));
                else
                    searchFilter.Add(subjectFilters[0]);
            }


            if (senderAddresses != null && senderAddresses.Length > 0)
            {
                List<SearchFilter> senderFilters = new List<SearchFilter>();
                foreach (var senderAddress in senderAddresses)
                {
                    // Each sender is matched by exact equality on the From field; several senders
                    // are ORed as with subjects.
                    var emailAdr = new EmailAddress(senderAddress);
                    senderFilters.Add(
                        new SearchFilter.IsEqualTo(EmailMessageSchema.From, emailAdr)
                    );
                }
                if (senderFilters.Count > 1)
                    searchFilter.Add(new SearchFilter.SearchFilterCollection(LogicalOperator.Or, senderFilters.ToArray()));
                else
                    searchFilter.Add(senderFilters[0]);
            }

            // Pass 0 adds Exists for each name in existsFilter; pass 1 adds Not(Exists) for each
            // name in notExistsFilter.
            for (int nFilterType = 0; nFilterType < 2; nFilterType++)
            {
                String[] filterArray = nFilterType == 0 ? existsFilter : notExistsFilter;
                if (filterArray != null && filterArray.Length > 0)
                {
                    foreach (var filter in filterArray)
                    {
                        var filterPropDef = ExchangePropertySet.ExtendedProperties[filter];
                        // Names that ExchangePropertySet.ExtendedProperties returns no definition
                        // for are skipped without an error.
                        if (filterPropDef != null)
                        {
                            SearchFilter searchFltr = new SearchFilter.Exists(filterPropDef);
                            if (nFilterType == 1) searchFltr = new SearchFilter.Not(searchFltr);
                            searchFilter.Add(searchFltr);
                        }
                    }
                }
            }

            if (searchFilter.Count > 0)
            {
                if (searchFilter.Count == 1)
                    return searchFilter[0];
                return searchFilter;
            }
            return null;
        }

        public enum MailBrackets { Round, Square }
        /// <summary>
        /// Resolves the email address based on a mailbox name
        /// </summary>
        /// <param name="mailboxName"></param>
        /// <param name="includeContactName"></param>
        /// <returns></returns>
        public String ResolveEmailAddress(string mailboxName, bool includeContactName = false, MailBrackets brackets = MailBrackets.Round)
        {
            String ret = null;
            try
            {
                NameResolutionCollection collection = null;
                if (includeContactName)
                    collection = m_service.ResolveName(mailboxName, ResolveNameSearchLocation.DirectoryThenContacts, true);
                else
                    collection = m_service.ResolveName(mailboxName);

                if (collection.Count > 0)
                {
                    ret = collection[0].Mailbox.Address;
                    if (ret.StartsWith("SMTP:"))
                    {
                        ret = ret.Replace("SMTP:", "");

                    }
                    if (includeContactName)
                    {
                        if (brackets == MailBrackets.Round) 
                            ret = collection[0].Contact.DisplayName + " (" + ret + ")";
                        else
                            ret = collection[0].Contact.DisplayName + " <" + ret + ">";

                    }
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Resolves a folder based on its display path; it also uses cached results to speed up resolving if it is enabled per configuration
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public FolderId ResolveFolder(string folderPath, Mailbox mb = null, bool create = false, bool? useFolderCache = null)
        {
            if (mb == null)
            {
                mb = GetMailbox();
            }

            if (!useFolderCache.HasValue)
            {
                // An explicit useFolderCache argument overrides the instance setting for this call
                // only.
                useFolderCache = this.m_useFolderCache;
            }

            ExchangeFolderCache folderCache = null;
            if (useFolderCache.Value)
            {
                // Caches are kept per mailbox, so the same path in two mailboxes resolves
                // separately.
                String key = mb == null ? "nomb" : mb.Address;
                lock (m_syncObject)
                {
                    if (m_folderCacheDic.ContainsKey(key))
                    {
                        folderCache = m_folderCacheDic[key];
                    }
                    else
                    {
                        m_folderCacheDic.Add(key, folderCache = new ExchangeFolderCache());
                    }
                }
                if (folderCache.ContainsKey(folderPath))
                {
                    return folderCache[folderPath];
                }
            }

            string[] folderElements = folderPath.Split('/');
            FolderId fi = null;

            // One FindFolders call per path level lists all child folders, and a child is matched
            // by case-insensitive display name.
            var viewFolders = new FolderView(int.MaxValue);


            for (int n=0; n<folderElements.Length; n++)
            {
                if (n == 0)
                {
                    WellKnownFolderName wkn = (WellKnownFolderName)Enum.Parse(typeof(WellKnownFolderName), folderElements[n], true); //Standard: inbox
                    if (mb != null)
                        fi = new FolderId(wkn, mb);
                    else
                        fi = new FolderId(wkn);
                }
                else
                {
                    FindFoldersResults fsResult = m_service.FindFolders(fi, viewFolders);
                    bool bFound = false;
                    foreach (Folder fld in fsResult)
                    {
                        if (String.Compare(fld.DisplayName, folderElements[n], true) == 0)
                        {
                            fi = fld.Id;
                            bFound = true;
                            break;
                        }
                    }
                    if(!bFound)
                    {
                        // With create set, a missing level and every level below it are created
                        // under the last one found.
                        if (create)
                        {
                            var newFolder = new Folder(m_service);
                            newFolder.DisplayName = folderElements[n];
                            newFolder.Save(fi);
                            fi = newFolder.Id;
                        }
                        else
                        {
                            throw new System.Exception("Cannot find folder " + folderElements[n]);
                        }
                    }
                }
            }
            // Caches the final id only; intermediate levels are not stored, and a cached id stays
            // until ClearFolderCache even if the folder is moved or deleted.
            if (folderCache != null)
            {
                lock (m_syncObject)
                {
                    folderCache[folderPath] = fi;
                }
            }
            return fi;
        }

        #region -- Email handling --

        /// <summary>
        /// Saves an item to disk (subject.ext w/. appropriate extension)
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="fileName"></param>
        public void Save(Item msg, String fileName)
        {
            // Item types other than these three get no extension appended; the content written is
            // the MIME data in every case.
            string extension = null;
            if (msg is EmailMessage) extension = ".eml";
            else if (msg is Appointment) extension = ".ics";
            else if (msg is Contact) extension = ".vcf";

            fileName += extension;
            SaveAsEml(msg, fileName);
        }

        /// <summary>
        /// Save an item (manged as MIME data) to file
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="fileName"></param>
        public void SaveAsEml(Item msg, String fileName)
        {
            // FileMode.Create overwrites an existing file of the same name.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                SaveAsEml(msg, fs);
            }
        }
        /// <summary>
        /// Save an item (managed as MIME data) to a stream
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="stm"></param>
        public void SaveAsEml(Item msg, Stream stm)
        {
            Byte[] data = GetMIMEData(msg);
            stm.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Basic method for sending an email
        /// </summary>
        /// <param name="subject">Subject</param>
        /// <param name="body">Body</param>
        /// <param name="to">These emails go to the "to" field</param>
        /// <param name="cc">These emails go to the "cc" field</param>
        /// <param name="bcc">These emails go to the "bcc" field</param>
        /// <param name="fileNames">Files that need to be attacheds</param>
        public void SendEmail(string subject, string body, String[] to, String[] cc = null, String[] bcc = null, String[] fileNames = null)
        {
            Hashtable htAtt = new Hashtable();
            if (fileNames != null)
            {
                foreach (string fname in fileNames)
                {
                    // A file name that is already taken gets a number, so that no attachment replaces another
                    string attName = Path.GetFileName(fname);
                    // For example, two paths ending in "report.pdf" give the names "report.pdf"
                    // and "report (2).pdf".
                    for (int n = 2; htAtt.ContainsKey(attName); n++) attName = Path.GetFileNameWithoutExtension(fname) + " (" + n + ")" + Path.GetExtension(fname);
                    htAtt[attName] = fname;
                }
            }
            SendEmail(subject, body, to, cc, bcc, htAtt);
        }
        /// <summary>
        /// The to array must not be null; cc, bcc and htAttachments may be. Hashtable order is not
        /// defined, so attachment order is not either.
        /// </summary>
        public void SendEmail(string subject, string body, String[] to, String[] cc, String[] bcc, Hashtable htAttachments)
        {
            EmailMessage msg = new EmailMessage(m_service);
            msg.Subject = subject;
            msg.Body = body;

            foreach (String recipient in to)
                msg.ToRecipients.Add(recipient);

            if (cc != null)
            {
                foreach (String recipient in cc)
                    msg.CcRecipients.Add(recipient);
            }

            if (bcc != null)
            {
                foreach (String recipient in bcc)
                    msg.BccRecipients.Add(recipient);
            }

            if (htAttachments != null)
            {
                foreach (DictionaryEntry de in htAttachments)
                {
                    String attachmentName = Convert.ToString(de.Key);
                    // A value of any other type than string path, Stream or byte array is skipped
                    // without an error.
                    if (de.Value is String) msg.Attachments.AddFileAttachment(attachmentName, Convert.ToString(de.Value));
                    else if (de.Value is Stream) msg.Attachments.AddFileAttachment(attachmentName, (Stream)de.Value);
                    else if (de.Value is Byte[]) msg.Attachments.AddFileAttachment(attachmentName, (Byte[])de.Value);
                }
            }
            SendEmail(msg);
        }

        /// <summary>
        /// Sends an email and saves a copy depending on server set-up and user options. If a shared mailbox address is set on this instance, the email will be saved to the "sent messages" folder of the shared mailbox (if allowed).
        /// </summary>
        /// <param name="msg">Email message to send</param>
        /// <param name="saveCopy">Set to false to skip saving the copy of the email that has just been sent</param>
        public void SendEmail(EmailMessage msg, bool saveCopy = true)
        {
            // With a shared mailbox address set, the message is sent as that mailbox and its copy
            // goes to that mailbox's folders instead of the account's own.
            if (!String.IsNullOrEmpty(m_config.SharedMailboxAddress))
            {
                msg.From = new EmailAddress(m_config.SharedMailboxAddress);

                Mailbox srvMailbox = new Mailbox(m_config.SharedMailboxAddress);
                FolderId srvSentFolderID = new FolderId(WellKnownFolderName.SentItems, srvMailbox);
                FolderId srvDraftFolderID = new FolderId(WellKnownFolderName.Drafts, srvMailbox);
                if (saveCopy)
                {
                    //First save the email in drafts folder, then send it to the sent items folder
                    msg.Save(srvDraftFolderID);
                    msg.SendAndSaveCopy(srvSentFolderID);
                }
                else msg.Send();
            }
            else
            {
                if (saveCopy)
                    msg.SendAndSaveCopy();
                else msg.Send();
            }
        }
        #endregion


        #endregion
        #endregion

        #region -- Properties --
        public ExchangeService Service { get { return m_service; } }

        /// <summary>
        /// Gets a special folder from the regular mailbox, or from a shared mailbox if a shared mailbox address is present for this instance
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public Folder GetSpecialFolder(WellKnownFolderName folder)
        {
            // Uses the shared mailbox when one is set, otherwise the account's own mailbox.
            return GetSpecialFolder(folder, SharedMailboxAddress);
        }

        public Folder GetInboxFolder() { return GetSpecialFolder(WellKnownFolderName.Inbox, SharedMailboxAddress); }

        /// <summary>
        /// Gets a special folder from a mailbox
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="mailboxName"></param>
        /// <returns></returns>
        public Folder GetSpecialFolder(WellKnownFolderName folder, String mailboxName)
        {
            // Each call binds the folder on the server again; the result is not cached.
            FolderId fdid;
            if (!string.IsNullOrEmpty(mailboxName))
                fdid = new FolderId(folder, mailboxName);
            else
                fdid = new FolderId(folder);
            return Folder.Bind(m_service, fdid, ExchangePropertySet.DefaultFolder);
        }

        /// <summary>
        /// Gets or sets the assigned shared mailbox address
        /// </summary>
        public String SharedMailboxAddress
        {
            get { return m_config.SharedMailboxAddress; }
            // Changing this affects later calls to GetMailbox, GetMailAddress, SendEmail,
            // ResolveFolder and the special folder getters.
            set { m_config.SharedMailboxAddress = value; }
        }

        public void UploadEmail(FolderId targetFolderId, String fileName)
        {
            // FileShare.None keeps other processes from opening the file while it is read.
            using (FileStream stm = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                UploadEmail(targetFolderId, stm);
            }
        }

        public void UploadEmail(FolderId targetFolderId, Stream stm)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Copies from the stream's current position to its end into memory, so a stream
                // already read to the end uploads empty content.
                stm.CopyTo(ms);
                UploadEmail(targetFolderId, ms.ToArray());
            }
        }

        /// <summary>
        /// Uploads an email (raw data is MIME) to a specific folder. The email can be then retrieved by FindItems or similar methods.
        /// </summary>
        /// <param name="targetFolderId"></param>
        /// <param name="emailData"></param>
        public void UploadEmail(FolderId targetFolderId, Byte[] emailData)
        {
            var emailMessage = new EmailMessage(m_service);

            // The bytes are sent as the item's MIME content; the server builds the message from
            // them on save.
            emailMessage.MimeContent = new MimeContent("UTF-8", emailData);

            var PR_MESSAGE_FLAGS = new ExtendedPropertyDefinition(3591, MapiPropertyType.Integer);
            emailMessage.SetExtendedProperty(PR_MESSAGE_FLAGS, 1); // Read, and not unsent: the uploaded mail is no draft
            emailMessage.Save(targetFolderId);
        }

        /// <summary>
        /// Gets the Exchange user who's been configured in the constructor of this instance
        /// </summary>
        public String UserName
        {
            get
            {
                return m_config.UserName;
            }
        }

        /// <summary>
        /// Only sets the default for ResolveFolder; switching it off leaves existing caches in
        /// place until ClearFolderCache.
        /// </summary>
        public bool UseFolderCache 
        { 
            get => m_useFolderCache; 
            set => m_useFolderCache = value; 
        }

        /// <summary>
        /// The same configuration object that Init rewrote, so it shows the normalized user name,
        /// domain and mail address.
        /// </summary>
        public IExchangeWebConfig Config 
        {
            get => m_config; 
        }
        #endregion
    }
}
