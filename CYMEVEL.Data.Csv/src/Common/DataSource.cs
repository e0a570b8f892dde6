using MySqlConnector;
using Npgsql;
using System;
using System.Data.Common;

namespace CYMEVEL.Data.Common {
  /// <summary>
  /// A database to query: its server (the JDBC subprotocol names the kind), the database and the login.
  /// </summary>
  public class DataSource {
    public string Provider { get; set; }

    public string Host { get; set; }

    public int Port { get; set; }

    public string DatabaseName { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    /// <summary>
    /// A new, closed connection to the database: PostgreSQL through Npgsql, MariaDB and MySQL through MySqlConnector.
    /// </summary>
    public DbConnection CreateConnection() {
      switch (Provider) {
        case "postgresql":
          return new NpgsqlConnection(new NpgsqlConnectionStringBuilder { Host = Host, Port = Port, Database = DatabaseName, Username = UserName, Password = Password }.ConnectionString);
        case "mysql":
        case "mariadb":
          return new MySqlConnection(new MySqlConnectionStringBuilder { Server = Host, Port = (uint)Port, Database = DatabaseName, UserID = UserName, Password = Password }.ConnectionString);
        default:
          throw new NotSupportedException("No database provider for jdbc:" + Provider);
      }
    }

    public override string ToString() {
      return Provider + "://" + Host + ":" + Port + "/" + DatabaseName;
    }
  }
}
