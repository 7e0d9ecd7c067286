using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Diagnostics;
using FileClient.Properties;

namespace FileClient
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// turningPoint holds the next turning point of the marquee. XPos walks from 0 up to 600,
        /// then down to -7, then back up, and turningPoint flips between those two ends.
        /// </summary>
        int turningPoint = 600;
        int XPos, YPos;
        bool Switch;

        public MainWindow()
        {
            // Connection and Receive_File run on worker threads and reach the controls only
            // through Invoke, on the UI thread.
            InitializeComponent();
        }
       
        private void MainWindow_Load(object sender, EventArgs e)
        {
            ProgressLabel.Text = string.Empty;
            // The form still loads so its timers run. It stays invisible and out of the taskbar
            // until PingTimer_Tick sees Config.Good2Go.
            Config.splash = new Splash(this);
            Config.splash.Show();
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            
           
        }

        /// <summary>
        /// Poster and synopsis are looked up by the title text. Download is enabled only after a
        /// title has been selected here.
        /// </summary>
        public void RemoteList_SelectedIndexChanged(object sender, EventArgs e)
        {
            RemoteList.Enabled = false;
            try
            {
                pictureBox1.ImageLocation = Config.PosterImage((string)RemoteList.SelectedItem);
                synopsisTextbox.Text = Config.Synopsis((string)RemoteList.SelectedItem);
            }
            catch (System.Net.WebException)
            {
                // A title the metadata server has no answer for shows no poster or synopsis.
                pictureBox1.Image = null;
                synopsisTextbox.Text = string.Empty;
            }
            RemoteList.Enabled = true;
            Download.Enabled = true;
        }

        /// <summary>
        /// Selects the first title that starts with the typed text. A text that matches no title
        /// leaves the selection as it is.
        /// </summary>
        public void Searchbtn_Click(object sender, EventArgs e)
        {
            int found = RemoteList.FindString(textBox1.Text);
            if (found != ListBox.NoMatches)
                RemoteList.SelectedIndex = found;
        }

        public void Download_Click(object sender, EventArgs e)
        {
            // Receive_File and ReadData read RemoteList.SelectedIndex for the whole transfer, so
            // the list stays disabled until the transfer ends. Receive_File enables it again.
            RemoteList.Enabled = false;

            TcpClient receivingtcp = new TcpClient();

            try
            {
                // Port 5330 carries the title list and file transfers. Port 5331 is used only for
                // the ping.
                receivingtcp.Connect(Config.ipaddress[0], 5330);
                if (receivingtcp.Connected)
                {
                    byte[] StartOfService = Encoding.ASCII.GetBytes("*Request|");
                    receivingtcp.Client.Send(StartOfService);
                }
                else
                {
                    return;
                }
            }
            catch
            {
                MessageBox.Show("Server is currently down.\nUnable to download file");
                // After the message the socket is released and the list can be used again.
                receivingtcp.Close();
                RemoteList.Enabled = true;
                return;
            }

          
            // The transfer runs on its own thread so the message loop keeps painting the progress
            // bar.
            Thread ReceiveFileThread = new Thread(Receive_File);
            ReceiveFileThread.Start(receivingtcp.Client);
        }
    
        /// <summary>
        /// This runs on every MarqeeTimer tick (1 ms interval). At each turning point the label
        /// sits at x 0 for that tick, Switch changes direction, and turningPoint moves to the
        /// opposite end.
        /// </summary>
        public void MarqeeTimer_Tick(object sender, EventArgs e)
        {
            if (turningPoint == XPos)
            {
                if (turningPoint == 600)
                    Switch = true;
                if (turningPoint == -7)
                    Switch = false;
                Marqee.Location = new Point(0, YPos);

                if (Switch)
                    turningPoint = -7;
                if (!Switch)
                    turningPoint = 600;
            }
            else
            {
                Marqee.Location = new Point(XPos, YPos);
                if (Switch)
                    XPos--;
                if (!Switch)
                    XPos++;
            }
        }

        private void PingTimer_Tick(object sender, EventArgs e)
        {
            // While the server is unconfirmed, a new ping thread starts every second (PingTimer
            // Interval 1000).
            if (Config.Good2Go == false)
            {
                Thread Ping = new Thread(PingServer);
                Ping.Start();
            }
            else
            {
                Config.splash.Hide();
                // Form.Opacity is clamped to 1.0, so 100 means fully opaque.
                this.Opacity = 100;
                this.ShowInTaskbar = true;
                Thread Connect = new Thread(Connection);
                Connect.Start();
                // Turning the timer off ensures Connection is started only once.
                PingTimer.Enabled = false;
            }
        }


        public void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Worker threads are foreground threads and the splash is a separate form. Exiting the
            // process ends all of them.
            Environment.Exit(-1);
        }

        /// <summary>
        /// The reply must be exactly "PONG" within one Receive of at most 10 bytes. Any other reply
        /// leaves Good2Go as it was, and any exception sets it to false while PingTimer still pings;
        /// once it has stopped, a newer ping has answered and an older failure must not undo that.
        /// </summary>
        public void PingServer()
        {
            TcpClient pingClient = new TcpClient();
            byte[] data = new byte[10];
            string s;
                try
                {
                    pingClient.Connect(Config.ipaddress[0], 5331);
                    pingClient.Client.Send(Encoding.ASCII.GetBytes("PING"));
                    int rec = pingClient.Client.Receive(data);
                    s = Encoding.ASCII.GetString(data, 0, rec);
                    if (s == "PONG")
                    {
                        Config.Good2Go = true;
                    }
                    pingClient.Close();

                }
                 catch (Exception)
                 {
                     if (PingTimer.Enabled)
                         Config.Good2Go = false;
                     pingClient.Close();
                    
                 }
        }

        public  void Connection()
        {
            TcpClient client = new TcpClient();
            Thread.Sleep(500);

            // This makes at most 9 attempts.
            for (int i = 1; i < 10; i++)
            {
                if (Config.Good2Go == true)
                {
                    try
                    {
                        client.Client.Connect(Config.ipaddress[0], 5330);
                        
                        Send(client.Client, "*File|");
                        Receive_List(client.Client);
                    }
                    catch (Exception e)
                    {
                        Debug.Write(e.Message);
                        // A socket connects only once, so a retry takes a new one; once titles are
                        // listed the socket is kept, so that no retry lists them twice.
                        if (Config.Info.Count == 0)
                        {
                            client.Close();
                            client = new TcpClient();
                        }
                        continue;
                    }
                    break;
                }
                // This is reached only when Good2Go is false. A caught failure continues straight
                // to the next attempt without changing the marquee.
                Invoke((MethodInvoker)delegate
                {
                    Marqee.ForeColor = Color.Red;
                    Marqee.Text = "Connection Error: Retry " + i;
                });
            }
        }

        /// <summary>
        /// The whole list must arrive in a single Receive of up to 9,216,000 bytes (1024 * 9000).
        /// Entries are split on '=' and their fields on '|'.
        /// </summary>
        public void Receive_List(object Client)
        {
            List<byte> listOfBytes = new List<byte>();
            byte[] clientData = new byte[1024*9000];
            int clientBytes;
            Socket ClientSocket = (Socket)Client;

            clientBytes = ClientSocket.Receive(clientData);

            for (int f = 0; f < clientBytes; f++)
            {
                listOfBytes.Add(clientData[f]);
            }

            //Showing string representation of data after storing the bytes
            string clientDataString = Encoding.ASCII.GetString(listOfBytes.ToArray());

            string[] filenames = clientDataString.Split('=');

            //Add all the items to the listbox
            for (int t = 0; t < filenames.Length; t++)
            {
                if (filenames[t].Contains("*File|"))
                {
                    // Config.Info[t] matches filenames[t] only while Info was empty on entry and
                    // every earlier segment contained "*File|". Info and RemoteList must keep the
                    // same order, because later code indexes Info by SelectedIndex.
                    Config.Info.Add(filenames[t]);

                    string FileName = Config.Info[t].ToString().Split('|')[1];
                    // This throws if the third field is not a number or a fourth field is missing.
                    long FileSize = long.Parse(Config.Info[t].ToString().Split('|')[2]);
                    string Seperator = Config.Info[t].ToString().Split('|')[3];

                    Invoke((MethodInvoker)delegate { RemoteList.Items.Add(Config.Info[t].ToString().Split('|')[1]); });
                }
            }
            // The segment after the last '=' must contain a '|'. Its second field becomes the
            // marquee text.
            Invoke((MethodInvoker)delegate
            {
                Marqee.Text = filenames[(filenames.Length) - 1].Split('|')[1];
                // This raises SelectedIndexChanged, which loads the first poster and enables Download.
                // It throws ArgumentOutOfRangeException when the list is empty.
                RemoteList.SelectedIndex = 0;
            });
        }

        /// <summary>
        /// The server replies either with "ERROR" or with a header whose first 4 bytes are an Int32
        /// size. File data starts at offset 8 of that first read.
        /// </summary>
        public void Receive_File(object ClientSocket)
        {
            
                //Cast the object back to a socket            
                Socket ClientHandle = (Socket)ClientSocket;
                
                //Get filename from selected item in the listbox
                string FileCopied = null;
                int Selected = 0;
                Invoke((MethodInvoker)delegate
                {
                    FileCopied = RemoteList.SelectedItem.ToString();
                    Selected = RemoteList.SelectedIndex;
                });
                BinaryWriter Writer = null;
                int BufferSize = 1024 * 9000;

                //Send the selected item from the listbox back to the server
                byte[] selectedEntry = Encoding.ASCII.GetBytes(Config.Info[Selected].ToString());
                ClientHandle.Send(selectedEntry);

                try
                {
                    Config.status = "";
                    string DownloadDirectory = Config.RunningDirectory();

                    //Reset the client progress bar to 0
                    Config.progress = 0;
                    ShowProgress();

                    byte[] clientData = new byte[BufferSize];
                    int receivedBytesLen = ReadData(clientData, ClientHandle);
                    // Only a first read of exactly 5 bytes that reads "ERROR" stops here. Any
                    // other read is treated as a header.
                    if (receivedBytesLen == 5)
                    {
                        string checkerror = Encoding.ASCII.GetString(clientData, 0, receivedBytesLen);

                        if (checkerror == "ERROR")
                        {
                            Config.status = "File yet not sent by Sender";
                            Config.progress = 0;
                            ShowProgress();
                            ClientHandle.Close();
                            Invoke((MethodInvoker)delegate { RemoteList.Enabled = true; });
                            return;
                        }
                    }
                    // The 8-byte header may come in more than one read.
                    int HeaderLength = 8;
                    while (receivedBytesLen < HeaderLength)
                    {
                        int more = ClientHandle.Receive(clientData, receivedBytesLen, HeaderLength - receivedBytesLen, SocketFlags.None);
                        if (more == 0)
                            throw new SocketException((int)SocketError.ConnectionAborted);
                        receivedBytesLen += more;
                    }
                    int fileSize = BitConverter.ToInt32(clientData, 0);
                    // The running total includes the 8 header bytes. Example: fileSize 1000 with a
                    // first read of 508 writes 500 bytes and shows 50%.
                    int currentTotalBytes = receivedBytesLen;
                    char[] array = System.IO.Path.GetInvalidFileNameChars();

                    foreach (char a in array)
                    {
                        // Characters that are illegal in a file name become spaces, so the title
                        // can be used as the file name.
                        FileCopied = FileCopied.Replace(a.ToString(), " ");
                    }


                    // An existing file of the same name is replaced, as the whole title is sent again.
                    Writer = new BinaryWriter(File.Open(DownloadDirectory + "/" + FileCopied, FileMode.Create));
                    Writer.Write(clientData, HeaderLength, currentTotalBytes - HeaderLength);

                    Config.progress = (int)((float)currentTotalBytes / fileSize * 100.00f);
                    ShowProgress();

                    //While not finished downloading
                    while (currentTotalBytes < fileSize)
                    {
                        receivedBytesLen = ReadData(clientData, ClientHandle);
                        Writer.Write(clientData, 0, receivedBytesLen);
                        currentTotalBytes = currentTotalBytes + receivedBytesLen;

                        Config.progress = (int)((float)currentTotalBytes / fileSize * 100.00f);

                        //How much progress the client has downloaded from server
                        ShowProgress();
                    }
                    //End While

                    //Get transfer complete from server
                    byte[] response = new byte[256];
                    // The client sends "SUCCESS" first, then waits for the server's reply. Only an
                    // exact "SUCCESS" shows 100%; any other reply still ends the transfer.
                    ClientHandle.Send(Encoding.ASCII.GetBytes("SUCCESS"));

                    int datalen = ClientHandle.Receive(response);
                    string reply = Encoding.ASCII.GetString(response, 0, datalen);
                    //If the server send back transfer complete the client continues

                    if (reply == "SUCCESS")
                    {
                        Config.progress = 100;
                        ShowProgress();
                        // ReadData always writes "N%     | ...", so splitting on '%' keeps the
                        // speed and size part.
                        Invoke((MethodInvoker)delegate { ProgressLabel.Text = "100%" + ProgressLabel.Text.Split('%')[1]; });

                        // The socket is shut down before it is closed. Closing the writer flushes
                        // the file.
                        ClientHandle.Shutdown(SocketShutdown.Both);
                        Writer.Close();
                        ClientHandle.Close();
                        Invoke((MethodInvoker)delegate
                        {
                            RemoteList.Enabled = true;
                            progressBar1.Value = 0;
                        });
                    }
                    else
                    {
                        Writer.Close();
                        ClientHandle.Close();
                        Invoke((MethodInvoker)delegate { RemoteList.Enabled = true; });
                    }

                }
                catch (SocketException se)
                {
                    if (Writer != null)
                        Writer.Close();

                    //Print error message for debugging
                    Console.WriteLine(se.Message);

                    if (ClientHandle != null)
                        ClientHandle.Close();

                    // Each SocketError code is mapped to a status message.
                    switch (se.SocketErrorCode)
                    {
                        case SocketError.AccessDenied:
                            Config.status = "Access Denied by server end.";
                            break;
                        case SocketError.AddressAlreadyInUse:
                            Config.status = "Address Already In Use.";
                            break;
                        case SocketError.AddressNotAvailable:
                            Config.status = "Address Not Available.";
                            break;
                        case SocketError.ConnectionAborted:
                            Config.status = "Connection aborted by server.";
                            break;
                        case SocketError.ConnectionRefused:
                            Config.status = "Connection refused by server.";
                            break;
                        case SocketError.ConnectionReset:
                            Config.status = "Connection Reset.";
                            break;
                        case SocketError.DestinationAddressRequired:
                            Config.status = "Destination Address Required.";
                            break;
                        case SocketError.Disconnecting:
                            Config.status = "Disconnecting.";
                            break;
                        case SocketError.HostDown:
                            Config.status = "Target Host is Down.";
                            break;
                        case SocketError.HostNotFound:
                            Config.status = "Target Host Not Found.";
                            break;
                        case SocketError.HostUnreachable:
                            Config.status = "Target Host Unreachable.";
                            break;
                        case SocketError.Interrupted:
                            Config.status = "Interrupted.";
                            break;
                        case SocketError.InvalidArgument:
                            Config.status = "Invalid Argument.";
                            break;
                        case SocketError.InProgress:
                            Config.status = "In Progress.";
                            break;
                        case SocketError.NetworkDown:
                            Config.status = "Network Down.";
                            break;
                        case SocketError.NetworkReset:
                            Config.status = "Network Reset.";
                            break;
                        case SocketError.NetworkUnreachable:
                            Config.status = "Network Unreachable.";
                            break;
                        case SocketError.NoBufferSpaceAvailable:
                            Config.status = "No Buffer Space Available.";
                            break;
                        case SocketError.NoData:
                            Config.status = "No Data.";
                            break;
                        case SocketError.NotConnected:
                            Config.status = "Not Connected.";
                            break;
                        case SocketError.NotInitialized:
                            Config.status = "Not Initialized.";
                            break;
                        case SocketError.NotSocket:
                            Config.status = "Not Socket.";
                            break;
                        case SocketError.OperationAborted:
                            Config.status = "Operation Aborted.";
                            break;
                        case SocketError.Shutdown:
                            Config.status = "Socket already Shutdown.";
                            break;
                        case SocketError.TooManyOpenSockets:
                            Config.status = "Too Many Open Sockets.";
                            break;
                        case SocketError.WouldBlock:
                            Config.status = "Too Many Open Sockets.";
                            break;
                        default:
                            Config.status = "Have some unknown problem in Socket.";
                            break;
                    }

                    Invoke((MethodInvoker)delegate { RemoteList.Enabled = true; });
                }
                catch (IOException ioe)
                {

                    // File.Open and the writes raise IOException, for example when the file is
                    // locked.
                    Config.status = ioe.Message;

                    if (Writer != null)
                        Writer.Close();
                    Invoke((MethodInvoker)delegate { RemoteList.Enabled = true; });
                }
        }

        public void Send(Socket client, string data)
        {
            // Encoding.ASCII turns any non-ASCII character into '?'.
            byte[] byteData = Encoding.ASCII.GetBytes(data);
            client.Send(byteData, 0, byteData.Length, SocketFlags.None);
        }

        public int ReadData(byte[] data, Socket handler)
        {
            // This is the number of bytes received on the first network interface since
            // Config.totalBytesReceived, shown in MiB. Example: 5,242,880 bytes shows 5.
            float DownloadSpeed = ((NetworkInterface.GetAllNetworkInterfaces()[0].GetIPv4Statistics().BytesReceived  - Config.totalBytesReceived ) / (1024.0f * 1024.0f));

            int DataReceived = handler.Receive(data);
            // No data means the server closed the connection before the whole title arrived.
            if (DataReceived == 0)
                throw new SocketException((int)SocketError.ConnectionAborted);

            Invoke((MethodInvoker)delegate
            {
                float TotalFileSize = float.Parse(Config.Info[RemoteList.SelectedIndex].ToString().Split('|')[2]);

                float MbFileSize = TotalFileSize / (1024.0f * 1024.0f);

                // The percentage shown is the one from before this read, because Config.progress is
                // updated only after ReadData returns.
                ProgressLabel.Text = Config.progress + "%     | " + DownloadSpeed.ToString("###.##") + " MBs / " + MbFileSize.ToString("###.##") + " MBs";
            });
            return DataReceived;
        }

        private void ShowProgress()
        {
            Invoke((MethodInvoker)delegate { progressBar1.Value = Config.progress; });
        }
    }
}
