using Belveza.Ftp4Elo.Configuration;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FTP4ELOConfig.Tests
{
    // What the tests on the real FormMain share (they need DISPLAY): a folder of their own with a Server.xml, as the
    // current folder and the config home; message boxes are answered with m_answer and their texts kept in m_said.
    public abstract class FormMainTest : IDisposable
    {
        protected readonly string m_dir = Path.Combine(Path.GetTempPath(), "ftp4elo-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> m_said = new List<string>();
        protected DialogResult m_answer = DialogResult.Yes;

        protected FormMainTest(string serverXml)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ServerXml));
            File.WriteAllText(ServerXml, serverXml);
            Environment.CurrentDirectory = m_dir;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_dir);
            XtraMessageBox.Answer = (text, caption, buttons) => { m_said.Add(text); return m_answer; };
        }

        protected virtual string ServerXml => Path.Combine(m_dir, "Server.xml");

        public virtual void Dispose()
        {
            XtraMessageBox.Answer = null;
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            Directory.Delete(m_dir, true);
        }

        protected static T Field<T>(FormMain form, string name) => (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        protected FormMain Open()
        {
            Program.ServerConfig = ServerConfig.FromFile(ServerXml);
            FormMain form = new FormMain();
            form.Show();
            Application.DoEvents();
            return form;
        }

        // Runs click; answer gets the first dialog that it shows.
        protected static void Answer(Action click, Action<Form> answer)
        {
            using (Timer timer = new Timer { Interval = 100, Enabled = answer != null })
            {
                timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).Take(1).ToList().ForEach(f => { timer.Stop(); answer(f); });
                click();
            }
        }
    }
}
