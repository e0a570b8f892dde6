using System;
using System.Collections.Generic;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Points an Eclipse workspace's user libraries at the jars of a folder. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
    /// </summary>
    public class EclipseLibraryAdjuster
    {
        private const string Todo = "issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)";

        public Dictionary<string, UserLibrary> AllLibraries
        {
            get { throw new NotImplementedException(Todo); }
        }

        public static bool IsEclipseWorkspace(string folder)
        {
            throw new NotImplementedException(Todo);
        }

        public static string GetEclipseIDEPath()
        {
            throw new NotImplementedException(Todo);
        }

        public void AdjustLibraries(string workspace, string libPath, bool removeMissing)
        {
            throw new NotImplementedException(Todo);
        }

        /// <summary>
        /// A user library of the workspace.
        /// </summary>
        public class UserLibrary
        {
            public string LibName { get; set; }

            public bool Removed { get; set; }

            public bool HasMissingFiles { get; set; }

            public bool HasReferences { get; set; }
        }
    }
}
