/*
 * Shows the status of one Windows service by name, with buttons that refresh, start or stop it.
 * Every button, and the constructor once, goes through run. run opens a new ServiceController,
 * applies the button's action if there is one, refreshes and shows the status. Any exception, such
 * as a missing service or denied access, appears in the status label instead of being thrown.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Belveza.Ftp4Elo.Configuration.UI.Controls
{
    /// <summary>
    /// The server's service with its status, Refresh, Start and Stop; an error of the service manager is shown as the status.
    /// </summary>
    public class ServiceControllerControl : UserControl
    {
        private readonly Label m_status = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };

        public ServiceControllerControl(string serviceName)
        {
            ServiceName = serviceName;
            Text = "Service " + serviceName;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            // Refresh passes no action, so it only rereads the status.
            buttons.Controls.AddRange(new Control[] { button("Refresh", null), button("Start", c => c.Start()), button("Stop", c => c.Stop()) });
            Controls.Add(m_status);
            // The Fill label is added before the Top panel so the panel docks first, and the label
            // then fills only the space below it.
            Controls.Add(buttons);
            run(null);
        }

        public string ServiceName { get; }

        private Button button(string text, Action<ServiceController> action)
        {
            Button button = new Button { Text = text };
            button.Click += (sender, e) => run(action);
            return button;
        }

        private void run(Action<ServiceController> action)
        {
            try
            {
                using (ServiceController controller = new ServiceController(ServiceName))
                {
                    action?.Invoke(controller);
                    // Start and Stop return without waiting, so the status shown right after them
                    // can be a pending state such as StartPending.
                    controller.Refresh();
                    m_status.Text = string.Format("Service {0}: {1}", ServiceName, controller.Status);
                }
            }
            catch (Exception ex)
            {
                m_status.Text = string.Format("Service {0}: error: {1}", ServiceName, ex.Message);
            }
        }
    }
}
