/*
 * Serves a device control page whose buttons reboot or power off the host through the Windows
 * shutdown command, or restart the muxer service named in the code. Page_Load shows that service's
 * state in LabelStatus with a colour. ASP.NET runs Page_Load before postback click handlers, so on
 * the same request a handler's message overwrites that status. FirmwareRestart kills any processes
 * with the service's name, then starts or restarts the service through a ServiceController, with
 * one delayed retry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Runtime;
using System.Runtime.Remoting;
using Teltemex;

namespace OctopusMuxer
{
    public partial class device_control : System.Web.UI.Page
    {
        protected void OnRestart(object sender, EventArgs e) {
            try {
                // -r restarts, -t 0 sets no delay and -f forces running applications closed;
                // Process.Start returns without waiting for the command to finish.
                System.Diagnostics.Process.Start("ShutDown", "-r -t 0 -f");
            }
            catch (System.Exception ex) {
                // Only a failure to launch the command is reported here.
                LabelStatus.Text = ex.Message;
            }
        }

        protected void OnShutdown(object sender, EventArgs e) {
            try {
                // -s powers off instead of restarting; the other flags act as in OnRestart.
                System.Diagnostics.Process.Start("ShutDown", "-s -t 0 -f");
            }
            catch (System.Exception ex) {
                LabelStatus.Text = ex.Message;
            }
        }
        /// <summary>
        /// Returns 1 only when the retried Start fails, and 0 otherwise. That includes an error
        /// caught by the outer handler, whose message goes to the page's LabelStatus even when
        /// lblStatus is null.
        /// </summary>
        public int FirmwareRestart(Label lblStatus) {
            try {
                //kill running instances of muxer
                Process[] processes = Process.GetProcessesByName("TeltemexMediaMuxService");
                // Each Process is disposed after Kill so its handle is released.
                foreach (Process process in processes)
                    using (process) process.Kill();

                if (lblStatus != null) {
                    // Green is set first; only the final failure below turns it red.
                    lblStatus.ForeColor = System.Drawing.Color.Green;
                }

                ServiceController sc = new ServiceController();
                try {
                    sc.ServiceName = "TeltemexMediaMuxService";
                    // Stop returns without waiting for the Stopped state, so Start waits for it (30 s
                    // at most). If Start throws, the catch below retries it.
                    if (sc.Status.Equals(ServiceControllerStatus.Running)) {
                        sc.Stop();
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                        sc.Start();
                        if (lblStatus != null) {
                            lblStatus.Text = "Re-enabled successfully";
                        }
                    }
                    else if (sc.Status.Equals(ServiceControllerStatus.Stopped) || sc.Status.Equals(ServiceControllerStatus.Paused)) {
                        sc.Start();
                        if (lblStatus != null) {
                            lblStatus.Text = "Enabled successfully";
                        }
                    }
                }
                catch (System.Exception) {
                    // Waits half a second and tries Start once more; this is the only retry.
                    System.Threading.Thread.Sleep(500);
                    try {
                        sc.Start();
                        if (lblStatus != null) {
                            lblStatus.Text = "Enabled successfully";
                        }
                    }
                    catch (Exception) {
                        if (lblStatus != null) {
                            lblStatus.ForeColor = System.Drawing.Color.Red;
                        }
                        if (lblStatus != null) {
                            lblStatus.Text = "Error: failed to enable firmware!";
                        }
                        return 1;
                    }
                }
                finally {
                    // Runs on every path, including the return 1 above.
                    sc.Close();
                }
            }
            catch (System.Exception ex) {
                LabelStatus.Text = ex.Message;
            }
            return 0;
        }
        protected void OnFirmwareRestart(object sender, EventArgs e) {
            // The result code is discarded; the outcome shows only in LabelStatus.
            FirmwareRestart(LabelStatus);
        }


        protected void Page_Load(object sender, EventArgs e)
        {         
            try {
                ProductInfo pr_info = new ProductInfo();
                LabelProductName.Text = pr_info.GetProductName();
                ImageLogo.ImageUrl = pr_info.GetLogoURL();

                // ServiceController.Status throws if the service is not installed. The catch below
                // then leaves the labels as the markup set them and skips Close.
                ServiceController sc = new ServiceController();
                sc.ServiceName = "TeltemexMediaMuxService";

                switch (sc.Status) {
                    case ServiceControllerStatus.Running: {
                        LabelStatus.Text = "Firmware status: enabled";
                        LabelStatus.ForeColor = System.Drawing.Color.Green;
                    }
                        break;
                    case ServiceControllerStatus.Stopped: {
                        LabelStatus.ForeColor = System.Drawing.Color.Red;
                        LabelStatus.Text = "Firmware status: disabled";
                    }
                        break;
                    case ServiceControllerStatus.StartPending: {
                        LabelStatus.ForeColor = System.Drawing.Color.Green;
                        LabelStatus.Text = "Firmware status: attempting to enable";
                    }
                        break;
                    case ServiceControllerStatus.StopPending: {
                        LabelStatus.ForeColor = System.Drawing.Color.Red;
                        LabelStatus.Text = "Firmware status: attempting to disable";
                    }
                        break;
                    // Paused and the pause or continue pending states land here, and the colour is
                    // left unchanged.
                    default: {
                        LabelStatus.Text = "Firmware status: undefined";
                    }
                        break;
                }
                sc.Close();
            }
            catch (System.Exception) {
            }
        }
    }
}
