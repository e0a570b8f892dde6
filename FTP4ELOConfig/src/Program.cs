using Belveza.Ftp4Elo.Configuration;
using DevExpress.XtraEditors;
using System;
using System.Configuration;
using System.Windows.Forms;

namespace FTP4ELOConfig
{
    public static class Program
    {
        public static ServerConfig ServerConfig;

        // The update channels, comma-separated (app setting "UpdateChannel"); empty means the main channel.
        public static string UpdateChannel = null;

        /// <summary>
        /// Starts the configuration tool on the Server.xml given as first argument, else on the one in the home.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // An error in a handler is shown, and the program goes on (Ctrl+E in the tree throws one to try it).
            Application.ThreadException += (sender, e) => XtraMessageBox.Show(e.Exception.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            UpdateChannel = ConfigurationManager.AppSettings["UpdateChannel"];
            ServerConfig = ServerConfig.FromFile(args.Length > 0 ? args[0] : Ftp4EloGlobals.ServerConfigFile);
            Application.Run(new FormMain());
        }
    }
}
