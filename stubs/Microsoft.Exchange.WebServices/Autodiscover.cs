// Stand-in for the EWS managed API's autodiscover, written from the calls of Belveza.Runtime.Wrappers.ExchangeWS.
// The EWS URL of a domain is the mail store folder of that domain under the folder that EWS_STORE_ROOT names.
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    public enum UserSettingName { ExternalEwsUrl }

    public class GetUserSettingsResponse
    {
        public Dictionary<UserSettingName, object> Settings { get; } = new Dictionary<UserSettingName, object>();
    }

    public class AutodiscoverService
    {
        public AutodiscoverService(ExchangeVersion requestedServerVersion) { }
        public Uri Url { get; set; }
        public ExchangeCredentials Credentials { get; set; }
        public bool EnableScpLookup { get; set; }
        public bool PreAuthenticate { get; set; }
        public bool TraceEnabled { get; set; }
        public Func<string, bool> RedirectionUrlValidationCallback { get; set; }

        public GetUserSettingsResponse GetUserSettings(string userSmtpAddress, params UserSettingName[] userSettingNames)
        {
            string host = Url.Host, root = Environment.GetEnvironmentVariable("EWS_STORE_ROOT");
            string domain = host.StartsWith("autodiscover.") ? host.Substring(13) : host;
            string dir = root == null ? null : Path.Combine(root, domain);
            if (dir == null || !Directory.Exists(dir))
                throw new WebException("The Autodiscover service couldn't be located.", WebExceptionStatus.NameResolutionFailure);
            GetUserSettingsResponse r = new GetUserSettingsResponse();
            // a user that is no SMTP address of the domain is unknown there and gets no settings
            if (userSmtpAddress != null && userSmtpAddress.EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase))
                r.Settings[UserSettingName.ExternalEwsUrl] = new Uri(Path.GetFullPath(dir)).AbsoluteUri;
            return r;
        }
    }
}
