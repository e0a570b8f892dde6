using System.Collections.Generic;


namespace Belveza.Runtime.Wrappers.ExchangeWS
{
    /// <summary>
    /// Settings contract for connecting to the mail web service. It covers either user credentials
    /// or the advanced authentication through TenantId, ClientSecret and AppId.
    /// </summary>
    public interface IExchangeWebConfig
    {
        /// <summary>
        /// Appid für die erweiterte Authentifizierung
        /// </summary>
        string AppId { get; set; }
        /// <summary>
        /// Bezeichnung der Exchange Konfig
        /// </summary>
        string Caption { get; set; }
        /// <summary>
        /// Secret für interaktive Authentifizierung
        /// </summary>
        string ClientSecret { get; set; }
        /// <summary>
        /// Ist diese Einstellung gültig ?
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gibt true zurück, wenn alle Einstellungen für die erweiterte Auth (TenantID/ClientSecret/AppID) gesetzt sind
        /// </summary>
        bool IsAdvancedAuth { get; }
        /// <summary>
        /// Impersoniert den angemeldeten User
        /// </summary>
        bool ImpersonateUser { get; set; }
        /// <summary>
        /// Mailadresse des Absenders
        /// </summary>
        string MailAddress { get; set; }
        /// <summary>
        /// Weitere Parameter ohne eigene Eigenschaft
        /// </summary>
        Dictionary<string, string> OtherParameters { get; }
        /// <summary>
        /// Kennwort zur Anmeldung
        /// </summary>
        string Password { get; set; }
        /// <summary>
        /// Entschlüsseltes Kennwort
        /// </summary>
        /// <returns></returns>
        string GetPasswordDecrypted();
        /// <summary>
        /// Eingabe des Kontonamens einer Shared Mailbox
        /// </summary>
        string SharedMailboxAddress { get; set; }
        /// <summary>
        /// Tenant-ID für die erweiterte Authentifizierung
        /// </summary>
        string TenantId { get; set; }
        /// <summary>
        /// AutoDiscover protokollieren
        /// </summary>
        bool TraceAutoDiscover { get; set; }
        /// <summary>
        /// URL des Servers
        /// </summary>
        string Url { get; set; }
        /// <summary>
        /// Nutzername
        /// </summary>
        string UserName { get; set; }
        /// <summary>
        /// Domäne des Nutzers
        /// </summary>
        string UserDomain { get; set; }
    }
}
