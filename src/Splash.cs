/*
 * Shows a borderless, topmost splash while a worker thread keeps trying to open a TCP connection
 * to the first configured address on port 5331. It writes each outcome into the Loading box and
 * hides the window once a connection succeeds. Closing the window ends the whole process.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;


namespace FileClient
{
    public partial class Splash : Form
    {
        /// <summary>
        /// Post-increment makes the first failure show Retry 1, the next Retry 2, and so on.
        /// </summary>
        int NumberOfTrys = 1;

        public Splash(System.Windows.Forms.Form parentObj)
        {
            InitializeComponent();
            // The check runs on its own thread so the splash keeps painting during the 5 s connect
            // waits. It reaches the window through Invoke, which needs the handle.
            CreateHandle();
            Thread Up = new Thread(ServerUp);
            Up.Start();
        }

        /// <summary>
        /// Each failed attempt is retried in a loop until the server answers.
        /// </summary>
        private void ServerUp()
        {
            while (!ItsUp())
            {
            }
            Invoke((MethodInvoker)Hide);
        }

        private bool ItsUp()
        {
            using (TcpClient tcpClient = new TcpClient())
            {
                var result = tcpClient.BeginConnect(Config.ipaddress[0], 5331, null, null);
                var waitHandle = result.AsyncWaitHandle;

                try
                {
                    // Each attempt waits at most five seconds; a timeout returns false and
                    // ServerUp starts a fresh attempt with a new client.
                    if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5), false))
                    {
                        ShowStatus("Unable To Connect Retry " + NumberOfTrys++);
                        return false;
                    }

                    // EndConnect throws on a refused or failed connection, so that case also
                    // counts as a retry.
                    tcpClient.EndConnect(result);
                }
                catch
                {
                    ShowStatus("Unable To Connect Retry " + NumberOfTrys++);
                    return false;
                }

                waitHandle.Close();
                ShowStatus("Connected To: " + tcpClient.Client.RemoteEndPoint);
                tcpClient.Close();

                System.Threading.Thread.Sleep(1000);

                return true;
            }
        }

        private void ShowStatus(string text)
        {
            Invoke((MethodInvoker)delegate { Loading.Text = text; });
        }

        private void _MouseDown(object sender, MouseEventArgs e)
        {
            firstPoint = e.Location;
            mouseIsDown = true;
        }

        private void _MouseUp(object sender, MouseEventArgs e)
        {
            mouseIsDown = false;
        }

        private void _MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseIsDown)
            {
                // The pointer's offset from where the button went down is subtracted from
                // Location: grabbed at (10,10) and now at (15,12), the offset is (-5,-2), so the
                // form moves 5 right and 2 down.
                int x = firstPoint.X - e.Location.X;
                int y = firstPoint.Y - e.Location.Y;

                Point p = Location;
                Location = new Point(p.X - x, p.Y - y);
            }
        }

        private void Splash_FormClosing(object sender, FormClosingEventArgs e)
        {
            Environment.Exit(-1);
        }
    }
}
