/*
 * Keeps every *.json file of one folder in memory as an ExchangeWebConfig, keyed by file name
 * without case, and tracks which files need saving. Load replaces the whole set and clears the
 * marks. Callers mark an edited file with SetDirty, and Save writes only the marked files back to
 * the same folder. IsDirtyChanged fires only when the store turns from clean to dirty or back, not
 * on every mark.
 */
using Belveza.Runtime.Wrappers.ExchangeWS;
using System;
using System.Collections.Generic;
using System.IO;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The JSON configuration files (*.json, each an ExchangeWebConfig) kept in the folder of Server.xml, by file name.
    /// </summary>
    public class JsonConfigStore
    {
        /// <summary>
        /// One shared instance for the whole program, created by the static initializer.
        /// </summary>
        private static JsonConfigStore s_singleton = new JsonConfigStore();
        /// <summary>
        /// Names of files with unsaved changes. Each name must also be a key of Configs, because
        /// Save looks every marked name up there.
        /// </summary>
        private readonly HashSet<string> m_dirty = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler IsDirtyChanged;

        public bool IsDirty
        {
            get { return m_dirty.Count > 0; }
        }

        public string Folder { get; private set; }

        public SortedDictionary<string, ExchangeWebConfig> Configs { get; } = new SortedDictionary<string, ExchangeWebConfig>(StringComparer.OrdinalIgnoreCase);

        public static JsonConfigStore GetSingleton()
        {
            return s_singleton;
        }

        public void Load(string folder)
        {
            Folder = folder;
            Configs.Clear();
            // Only the top level of the folder is read.
            foreach (string file in Directory.GetFiles(folder, "*.json"))
                Configs[Path.GetFileName(file)] = ExchangeWebConfig.FromFile(file);
            // null clears all marks, because freshly loaded files match what is on disk.
            setDirty(null);
        }

        public void SetDirty(string fileName)
        {
            setDirty(fileName);
        }

        public void Save()
        {
            // Folder is the one given to the last Load, so files are written back where they were
            // read from.
            foreach (string fileName in m_dirty)
                Configs[fileName].Save(Path.Combine(Folder, fileName));
            setDirty(null);
        }

        private void setDirty(string fileName)
        {
            bool wasDirty = IsDirty;
            if (fileName == null)
                m_dirty.Clear();
            else
                m_dirty.Add(fileName);
            if (wasDirty != IsDirty)
                IsDirtyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
