/*
 * Holds mail connection settings (account, password, server URL, tenant and app credentials) and
 * writes them out as indented JSON. They can be built from command-line switches via reflection,
 * from JSON text or from a JSON file. A password that enters through the Password setter, whether
 * from the four-argument constructor, a switch or deserialization, is stored encrypted unless
 * IsEncrypted already accepts it. Within this class, only GetPasswordDecrypted yields the plain
 * text. Switches that match no property land in a case-insensitive side dictionary. IsValid
 * accepts either a user name with a password or the full tenant, secret and app id triple.
 */
using Belveza.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;


namespace Belveza.Runtime.Wrappers.ExchangeWS
{
    public class ExchangeWebConfig : IExchangeWebConfig
    {
        /// <summary>
        /// Erzeugt ein ExchangeWebConfig Objekt direkt aus Kommandozeilenargumenten
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static ExchangeWebConfig FromArgs(string[] args)
        {
            // Each switch is taken to be followed by its value, so the loop consumes two arguments
            // per switch. A last switch with no value after it is a bare flag: a bool property
            // becomes true, anything else null.
            ExchangeWebConfig mailConfig = new ExchangeWebConfig();
            for (int i = 0; i < args.Length; i++)//Führende - / aus den Switches rausnehmen
            {
                string param = args[i];
                // Up to two leading "-" and then one "/" are trimmed, so "--user", "-user",
                // "/user" and "-/user" all reduce to "user".
                if (param.StartsWith("-")) param = param.Substring(1);
                if (param.StartsWith("-")) param = param.Substring(1);
                if (param.StartsWith("/")) param = param.Substring(1);
                // Only public instance properties are searched, so a switch naming a field such as
                // m_url finds nothing and ends up in OtherParameters.
                System.Reflection.PropertyInfo pi = typeof(ExchangeWebConfig).GetProperty(
                param,
                System.Reflection.BindingFlags.IgnoreCase |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.GetProperty);
                // The property lookup ignores case, so "USERNAME" sets UserName. Values are
                // converted with the invariant culture, so a bool switch must read "true" or
                // "false", unless it stands bare at the end.
                string value = i + 1 < args.Length ? args[++i] : null;
                if (pi != null)
                {
                    // Setting Password here runs its setter, so a plain password given on the
                    // command line is encrypted at once.
                    pi.SetValue(mailConfig, value == null && pi.PropertyType == typeof(bool) ? true : Convert.ChangeType(value, pi.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                }
                else
                {
                    // Add throws ArgumentException when the same unknown name occurs twice,
                    // compared case-insensitively. A trailing bare unknown switch is stored with a
                    // null value.
                    mailConfig.m_otherParameters.Add(param, value);
                }
            }
            return mailConfig;
        }
        #region private fields
        private string m_name;
        private string m_appId = null;
        private string m_caption = null;
        private string m_clientSecret = null;
        private string m_mailAddress = null;
        private string m_userName = null;
        private string m_userDomain = null;
        private string m_password = null;
        private string m_sharedMailboxAddress = null;
        private string m_url = null;
        private string m_tenantId = null; //Bei interaktiver Authenfizierung mit dem User         
        /// <summary>
        /// The comparer makes OtherParameters["Foo"] find a value stored under "foo".
        /// </summary>
        private Dictionary<string, string> m_otherParameters = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        private bool m_impersonateUser = false;
        private bool m_traceAutoDiscover = false;
        #endregion
        public ExchangeWebConfig()
        {            
        }

        /// <summary>
        /// Assigning through the properties rather than the fields means the password is encrypted
        /// here as in any other assignment.
        /// </summary>
        public ExchangeWebConfig(string mailAddress, string userName, string password, string url)
        {
            MailAddress = mailAddress;
            UserName = userName;
            Password = password;
            Url = url;
        }

        #region Public appsettings fields

        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, string> OtherParameters { get { return m_otherParameters; } }

        [System.Xml.Serialization.XmlElement("appid")]
        public string AppId { get { return m_appId; } set { m_appId = value; } }
        [System.Xml.Serialization.XmlElement("caption")]
        public string Caption { get { return m_caption; } set { m_caption = value; } }
        [System.Xml.Serialization.XmlElement("clientsecret")]
        public string ClientSecret { get { return m_clientSecret; } set { m_clientSecret = value; } }
        [System.Xml.Serialization.XmlElement("impersonateuser")]
        public bool ImpersonateUser { get { return m_impersonateUser; } set { m_impersonateUser = value; } }
        [System.Xml.Serialization.XmlElement("mailaddress")]
        public string MailAddress { get { return m_mailAddress; } set { m_mailAddress = value; } }
        [System.Xml.Serialization.XmlElement("name")]
        public string Name { get { return m_name; } set { m_name = value; } }
        [System.Xml.Serialization.XmlElement("password")]
        public string Password
        {
            get { return m_password; }
            set
            {
                // The raw value is stored first, so null and empty are kept as they are. Only a
                // non-empty value that IsEncrypted rejects is replaced by its encrypted form; a
                // value IsEncrypted already accepts is stored unchanged.
                m_password = value;
                if (!string.IsNullOrEmpty(value))
                {
                    //Passwort verschlüsseln, wenn es das noch nicht ist
                    if (!Belveza.Security.Utils.IsEncrypted(value))
                    {
                        m_password = Belveza.Security.Utils.EncryptPassword(value);
                    }
                }
            }
        }

        public string GetPasswordDecrypted()
        {
            // Null, empty and any stored text that IsEncrypted rejects are returned as stored,
            // without decryption.
            if (!string.IsNullOrEmpty(m_password))
            {
                //Passwort ist verschlüsselt
                if (Belveza.Security.Utils.IsEncrypted(m_password))
                {
                    return Belveza.Security.Utils.DecryptPassword(m_password);
                }
            }
            return m_password;
        }
        [System.Xml.Serialization.XmlElement("sharedmailboxaddress")]
        public string SharedMailboxAddress { get { return m_sharedMailboxAddress; } set { m_sharedMailboxAddress = value; } }
        [System.Xml.Serialization.XmlElement("url")]
        public string Url { get { return m_url; } set { m_url = value; } }
        [System.Xml.Serialization.XmlElement("userdomain")]
        public string UserDomain { get { return m_userDomain; } set { m_userDomain = value; } }
        [System.Xml.Serialization.XmlElement("username")]
        public string UserName { get { return m_userName; } set { m_userName = value; } }
        [System.Xml.Serialization.XmlElement("tenantid")]
        public string TenantId { get { return m_tenantId; } set { m_tenantId = value; } }
        [System.Xml.Serialization.XmlElement("traceautodiscover")]
        public bool TraceAutoDiscover { get { return m_traceAutoDiscover; } set { m_traceAutoDiscover = value; } }

        /// <summary>
        /// Gibt zurück ob die Konfiguration nutzbar ist (username und kennwort sind vorhanden)
        /// </summary>
        /// <returns></returns>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsValid
        {
            get
            {
                // Password is checked in its stored, encrypted form, and only its emptiness
                // matters here. Example: UserName "a" with an empty Password fails this test, but
                // the result is still true when TenantId, ClientSecret and AppId are all
                // non-empty.
                bool valid = !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);
                if (!valid)
                    valid = IsAdvancedAuth;
                return valid;
            }
        }

        /// <summary>
        /// Bei interaktiver (AppId ClientSecret) Auth nutzt man die Cofig anders
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsAdvancedAuth
        {
            get
            {
                // All three must be non-empty; a missing TenantId alone makes this false even with
                // AppId and ClientSecret set.
                return !string.IsNullOrEmpty(TenantId) && !string.IsNullOrEmpty(ClientSecret) && !string.IsNullOrEmpty(AppId);
            }
        }

        #endregion
        #region Serialization

        /// <summary>
        /// Speichern als JSON-String
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Property names, not the XmlElement names, become the JSON keys, and Password is
            // written in its stored, encrypted form because the getter returns m_password.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Speichern als JSON-Datei
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            // Any existing file is overwritten. Encoding.UTF8 writes a byte order mark, which the
            // UTF-8 reader in FromStream skips.
            File.WriteAllText(fileName, this.ToJson(), Encoding.UTF8);
        }

        /// <summary>
        /// Erstellt ein WebConfig Objekt aus einem Stream mit JSON-Inhalt
        /// </summary>
        /// <param name="stm"></param>
        /// <returns></returns>
        public static ExchangeWebConfig FromStream(Stream stm)
        {
            // Disposing the reader also closes stm, so the caller's stream cannot be read again
            // after this call.
            using (StreamReader r = new StreamReader(stm, Encoding.UTF8))
            {
                // Deserialization assigns through the property setters, so a plain password in
                // hand-written JSON is encrypted on load.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ExchangeWebConfig>(r.ReadToEnd());
            }
        }
        public static ExchangeWebConfig FromFile(string fileName)
        {
            using (Stream stm = File.OpenRead(fileName))
            {
                ExchangeWebConfig cfg = FromStream(stm);
                // A config without a name takes the file name without its extension, for example
                // "sales.json" gives "sales".
                if (string.IsNullOrEmpty(cfg.Name)) cfg.Name = Path.GetFileNameWithoutExtension(fileName);
                return cfg;
            }
        }
        #endregion

    }
}
