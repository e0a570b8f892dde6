using System;

namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// The JSON configuration files kept beside Server.xml. Placeholder until issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete: it holds nothing yet.
    /// </summary>
    public class JsonConfigStore
    {
        private static JsonConfigStore s_singleton = new JsonConfigStore();

        public event EventHandler IsDirtyChanged;

        public bool IsDirty { get; private set; }

        public static JsonConfigStore GetSingleton()
        {
            return s_singleton;
        }

        public void Save()
        {
            throw new NotImplementedException("issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete");
        }
    }
}
