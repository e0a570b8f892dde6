/*
 * Parses a JDBC URL with one regular expression and turns it into a DataSource. The constructor
 * matches the URL, throws ArgumentException when it does not match, and splits the query part into
 * name/value properties. ToDataSource then reads the match groups and the user and password
 * properties. It falls back to localhost and a per-provider default port where the URL leaves them
 * out.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CYMEVEL.Data.Common {
  /// <summary>
  /// A JDBC URL, jdbc:&lt;subprotocol&gt;://host[:port][/database][?name=value&amp;...], and the data source it names.
  /// </summary>
  public class JdbcConnectionString {
    private static readonly Regex s_url = new Regex(@"^jdbc:(\w+)://([^/:?]*)(?::(\d+))?(?:/([^?]*))?(?:\?(.*))?$", RegexOptions.IgnoreCase);
    private static readonly Dictionary<string, int> s_defaultPorts = new Dictionary<string, int> { { "postgresql", 5432 }, { "mysql", 3306 }, { "mariadb", 3306 } };
    private readonly Match m_match;
    private readonly Dictionary<string, string> m_properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public JdbcConnectionString(string jdbcUrl) {
      m_match = s_url.Match(jdbcUrl);
      if (!m_match.Success)
        throw new ArgumentException("Not a JDBC URL: " + jdbcUrl);

      // Group 5 is empty when there is no query, which gives no pairs, and the empty pieces that
      // && produces are dropped. A name without '=' maps to an empty value. Names are compared
      // without case, and a repeated name keeps its last value.
      foreach (string pair in m_match.Groups[5].Value.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
        string[] parts = pair.Split(new[] { '=' }, 2);
        m_properties[parts[0]] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
      }
    }

    public DataSource ToDataSource() {
      string provider = m_match.Groups[1].Value.ToLowerInvariant();
      int port;
      // TryGetValue leaves port at 0 for a provider that is not in the table, so such a URL
      // without an explicit port gets Port 0.
      s_defaultPorts.TryGetValue(provider, out port);
      string user, password;
      m_properties.TryGetValue("user", out user);
      m_properties.TryGetValue("password", out password);
      return new DataSource {
        Provider = provider,
        Host = m_match.Groups[2].Value.Length != 0 ? m_match.Groups[2].Value : "localhost",
        Port = m_match.Groups[3].Success ? int.Parse(m_match.Groups[3].Value) : port,
        DatabaseName = Uri.UnescapeDataString(m_match.Groups[4].Value),
        UserName = user,
        Password = password
      };
    }
  }
}
