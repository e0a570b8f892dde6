/*
 * Derives every folder and file path of the installation from one home folder, the parent of the
 * folder the running program was loaded from. Each property recomputes its path on every read, so
 * nothing is cached and nothing checks that the folders exist.
 */
using System;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The folders of the program's home, the parent of the folder that holds the program.
    /// </summary>
    public static class Ftp4EloGlobals
    {
        public static string HomePath
        {
            // GetFullPath resolves the "..", so a program loaded from C:\App\bin\ gives C:\App as
            // home.
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..")); }
        }

        public static string BinPath { get { return Path.Combine(HomePath, "bin"); } }

        public static string LibPath { get { return Path.Combine(HomePath, "lib"); } }

        public static string ConfigPath { get { return Path.Combine(HomePath, "conf"); } }

        public static string ExportPath { get { return Path.Combine(HomePath, "export"); } }

        public static string SourcePath { get { return Path.Combine(HomePath, "src"); } }

        public static string PropertyBagsPath { get { return Path.Combine(HomePath, "propertybags"); } }

        public static string RepositoryPath { get { return Path.Combine(HomePath, "repository"); } }

        public static string JavaPath { get { return Path.Combine(HomePath, "java"); } }

        /// <summary>
        /// The two file paths build on ConfigPath, so they move with the configuration folder.
        /// </summary>
        public static string LoggerConfigFile { get { return Path.Combine(ConfigPath, "log4j.xml"); } }

        public static string ServerConfigFile { get { return Path.Combine(ConfigPath, "server", "Server.xml"); } }
    }
}
