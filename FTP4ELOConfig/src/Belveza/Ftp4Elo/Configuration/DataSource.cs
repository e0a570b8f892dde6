namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// A database connection of the server.
    /// </summary>
    public class DataSource
    {
        public string JdbcUrl { get; set; }

        public string Database { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
