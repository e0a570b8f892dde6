using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The saved queries of the query designer: a folder of .sql files, "queries" in the home where none is given.
    /// </summary>
    public class DataQueryManager
    {
        public DataQueryManager(string queriesPath)
        {
            QueriesPath = queriesPath ?? Path.Combine(Ftp4EloGlobals.HomePath, "queries");
        }

        public string QueriesPath { get; private set; }
    }
}
