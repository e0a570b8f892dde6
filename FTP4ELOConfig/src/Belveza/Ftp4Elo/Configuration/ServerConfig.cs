/*
 * Holds the server's Server.xml, loaded through XMLSerializableBase, with its import directories
 * and data sources. FromFile also records the full file name and makes the loaded object the one
 * GetInstance returns, so GetInstance gives null until a file has been loaded. Edits are announced
 * with SetDirty. Save writes back to the same file, copying the old one to .bak first when
 * AutoBackup is set, records the change through ConfigFileSyncHelper and clears the dirty flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The server's configuration file, Server.xml.
    /// </summary>
    [XmlRoot("Server")]
    public class ServerConfig : XMLSerializableBase<ServerConfig>
    {
        private static ServerConfig s_instance = null;
        private bool m_isDirty = false;

        public event EventHandler IsDirtyChanged;

        public ImportDirCollection ImportDirectories { get; set; } = new ImportDirCollection();

        public List<DataSource> DataSources { get; set; } = new List<DataSource>();

        [XmlIgnore]
        public string FileName { get; private set; }

        [XmlIgnore]
        public bool AutoBackup { get; set; }

        [XmlIgnore]
        public bool IsDirty
        {
            get { return m_isDirty; }
        }

        public static ServerConfig GetInstance()
        {
            return s_instance;
        }

        /// <summary>
        /// new hides the base FromFile, so a load through ServerConfig.FromFile also sets FileName
        /// and the shared instance.
        /// </summary>
        public static new ServerConfig FromFile(string fileName)
        {
            ServerConfig config = XMLSerializableBase<ServerConfig>.FromFile(fileName);
            // Kept as a full path, so Save writes to the same place even if the current directory
            // changes later.
            config.FileName = Path.GetFullPath(fileName);
            s_instance = config;
            return config;
        }

        public void SetDirty()
        {
            setDirty(true);
        }

        public void Save()
        {
            if (AutoBackup && File.Exists(FileName))
                File.Copy(FileName, FileName + ".bak", true);

            Save(FileName);
            ConfigFileSyncHelper.WriteChangeInfo(FileName);
            // Cleared only after both writes, so a save that throws leaves the config dirty.
            setDirty(false);
        }

        private void setDirty(bool isDirty)
        {
            // The event fires only when the flag really changes, so repeated SetDirty calls raise
            // it once.
            if (m_isDirty == isDirty)
                return;

            m_isDirty = isDirty;
            IsDirtyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
