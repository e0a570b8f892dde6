using Belveza.Ftp4Elo.Configuration.UI.Controls;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// The dashboard of the server's configuration: its tree, its controls and its JSON config store.
    /// </summary>
    public class Ftp4EloConfigDashboard : ConfigDashboard, IContextControl
    {
        private const string Todo = "issue 5: FTP4ELOConfig: navigation tree, dock panels and New/Edit/Delete";
        private static Ftp4EloConfigDashboard s_instance = null;

        public Ftp4EloConfigDashboard()
        {
            s_instance = this;
        }

        public static JsonConfigStore ConfigStore
        {
            get { return JsonConfigStore.GetSingleton(); }
        }

        public static string HomePath
        {
            get { return Ftp4EloGlobals.HomePath; }
        }

        public static string LibPath
        {
            get { return Ftp4EloGlobals.LibPath; }
        }

        public static string ServiceName
        {
            get { return "FTP4ELO"; }
        }

        public static string SupportToolPath
        {
            get { return Path.Combine(Ftp4EloGlobals.BinPath, "SupportTool.exe"); }
        }

        public ImportDirListControl ControlImportDirs
        {
            get { throw new NotImplementedException(Todo); }
        }

        public static Ftp4EloConfigDashboard GetInstance()
        {
            return s_instance;
        }

        public static void Init()
        {
            // Issue 5 loads the JSON config store here; nothing else is needed at start.
        }

        public Control GetControlFromClassName(string className)
        {
            throw new NotImplementedException(Todo);
        }

        public Control GetJsonControl(JsonConfigReference reference, object owner)
        {
            throw new NotImplementedException(Todo);
        }

        public bool SupportsAction(ContextAction action)
        {
            IContextControl control = InnertCtxControl as IContextControl;
            return control != null && control.SupportsAction(action);
        }

        public void Execute(ContextAction action)
        {
            IContextControl control = InnertCtxControl as IContextControl;
            if (control != null)
                control.Execute(action);
        }

        /// <summary>
        /// Names one JSON configuration of the store.
        /// </summary>
        public class JsonConfigReference
        {
            public static JsonConfigReference FromJson(string json)
            {
                throw new NotImplementedException(Todo);
            }

            public string ToJson(Formatting formatting)
            {
                throw new NotImplementedException(Todo);
            }
        }
    }
}
