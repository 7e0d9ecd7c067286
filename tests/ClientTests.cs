using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FileClient.Tests
{
    /// <summary>
    /// IClassFixture gives every test in this class the same ProgramFixture, so the program starts
    /// only once.
    /// </summary>
    public class ClientTests : IClassFixture<ProgramFixture>
    {
        readonly ProgramFixture program;
        /// <summary>
        /// The program's copy of stubs/Config.ini; tests read it to check what the program stored
        /// and write it to steer what the program reads.
        /// </summary>
        readonly string ini;

        public ClientTests(ProgramFixture program)
        {
            this.program = program;
            ini = Path.Combine(program.Folder, "Config.ini");
        }

        /// <summary>
        /// Looked up by control name on each use; its members may only be read inside program.Ui.
        /// </summary>
        ListBox List { get { return program.Find<ListBox>("RemoteList"); } }

        string Poster()
        {
            // ImageLocation is the address the program gave, not proof that the image loaded.
            return program.Ui(() => program.Find<PictureBox>("pictureBox1").ImageLocation);
        }

        string Synopsis()
        {
            return program.Ui(() => program.Find<RichTextBox>("synopsisTextbox").Text);
        }

        [Fact]
        public void ParseName_DropsTagsAndKeepsTheTitleSegment()
        {
            Assert.Equal("Title", Config.ParseName("Show - Title - 01.mkv"));
            // Underscores become spaces, and tags in round, square and curly brackets are dropped
            // from the second " - " segment.
            Assert.Equal("Some Title", Config.ParseName("My_Show - Some_Title (720p) [x264] {v2} - 02.mkv"));
            // A dot inside the first segment must not shift which segment is taken.
            Assert.Equal("Title", Config.ParseName("Mr. Show - Title - 01.mkv"));
            Assert.Throws<IndexOutOfRangeException>(() => Config.ParseName("NoDash.mkv"));
        }

        [Fact]
        public void Startup_ChecksTheServer_HidesTheSplash_ListsTheTitles()
        {
            // The fixture started the program against [Server] of stubs/Config.ini and waited for the list.
            Assert.True(Config.Good2Go);
            Assert.False(program.Ui(() => Config.splash.Visible));
            // The order follows the stub's ordinal sort of data/files; the .bin entry is the large
            // file the fixture makes.
            Assert.Equal(new[] { "Harbor Lights - Arrival - 01.txt", "Harbor Lights - Arrival - 03.bin", "Harbor Lights - Last Ferry - 02.txt" },
                program.Ui(() => List.Items.Cast<string>().ToArray()));
            // The marquee shows the text of the "*Info|" segment at the end of the stub's list
            // reply.
            Assert.Equal("Now serving 3 titles", program.Ui(() => program.Find<Label>("Marqee").Text));
        }

        [Fact]
        public void PingServer_SetsGood2GoOnPong_AndAnOlderFailureLeavesIt()
        {
            // Cleared first, so only this ping can set it again.
            Config.Good2Go = false;
            program.Window.PingServer();
            Assert.True(Config.Good2Go);

            // The program is up and its ping timer has stopped, as after a ping that answered.
            string host = Config.ipaddress[0];
            Config.ipaddress[0] = "127.0.0.2";
            try { program.Window.PingServer(); }
            finally { Config.ipaddress[0] = host; }
            Assert.True(Config.Good2Go);
        }

        [Fact]
        public void Selection_ShowsPosterAndSynopsis_CachesThem_AndReadsTheCachesNextTime()
        {
            string synopsis = "The ferry reaches the harbor." + Environment.NewLine + "Nobody is waiting on the pier.";
            string cache = Path.Combine(program.Folder, "Cache", "Arrival.wh");
            program.Select(() => List.SelectedIndex = 0);
            Assert.Equal(Config.API_URL + "arrival.png", Poster());
            Assert.Equal(synopsis, Synopsis());
            Assert.Equal(synopsis, File.ReadAllText(cache));
            // The poster address is stored under [Images], keyed by the parsed title.
            Assert.Equal(Config.API_URL + "arrival.png", new IniFile(ini).IniReadValue("Images", "Arrival"));

            // Another title goes to the server again, which answers only if the earlier responses were closed.
            program.Select(() => List.SelectedIndex = 2);
            Assert.Equal(Config.API_URL + "last-ferry.png", Poster());

            // The cache file and the ini entry are both changed by hand, so if the changed values
            // appear, the program read its caches rather than the server.
            File.WriteAllText(cache, "From the cache");
            new IniFile(ini).IniWriteValue("Images", "Arrival", Config.API_URL + "last-ferry.png");
            program.Select(() => List.SelectedIndex = 0);
            Assert.Equal("From the cache", Synopsis());
            Assert.Equal(Config.API_URL + "last-ferry.png", Poster());

            // A title the metadata server doesn't know shows neither, and the list stays usable.
            program.Do(() => List.Items.Add("Harbor Lights - Unknown - 04.txt"));
            program.Do(() => List.SelectedIndex = 3);
            Assert.Null(program.Ui(() => program.Find<PictureBox>("pictureBox1").Image));
            Assert.Equal("", Synopsis());
            Assert.True(program.Ui(() => List.Enabled));
            // Reselecting the first title before removing the extra one leaves three items and a
            // valid selection for the other tests.
            program.Select(() => List.SelectedIndex = 0);
            program.Do(() => List.Items.RemoveAt(3));
        }

        [Fact]
        public void IniFile_ThroughConfig_StoresPosters_KeepsOtherKeys_FallsBackWithoutPath()
        {
            string poster = Config.PosterImage("Harbor Lights - Last Ferry - 02.txt");
            Assert.Equal(Config.API_URL + "last-ferry.png", poster);
            Assert.Equal(poster, new IniFile(ini).IniReadValue("Images", "Last Ferry"));
            Assert.Equal("127.0.0.1", new IniFile(ini).IniReadValue("Server", "Host"));

            // An empty [Path] value gives the current directory, which the fixture set to its
            // folder.
            Assert.Equal(program.Folder, Config.RunningDirectory());
            new IniFile(ini).IniWriteValue("Path", "Path", "/downloads");
            Assert.Equal("/downloads", Config.RunningDirectory());
            // Cleared again so that later downloads land in the fixture folder; with no Config.ini
            // in Cache, the current directory is the answer.
            new IniFile(ini).IniWriteValue("Path", "Path", "");
            string noIni = Path.Combine(program.Folder, "Cache");
            Directory.SetCurrentDirectory(noIni);
            try { Assert.Equal(noIni, Config.RunningDirectory()); }
            finally { Directory.SetCurrentDirectory(program.Folder); }
        }

        [Fact]
        public void Download_WritesTheServedBytes_ThenReportsErrorWhenTheFileIsGone()
        {
            // Downloads are written under the title's name in the directory RunningDirectory
            // gives.
            string written = Path.Combine(program.Folder, Path.GetFileName(program.Large));
            program.Select(() => List.SelectedIndex = 1);
            // The second download must replace the first copy rather than add to it.
            for (int time = 0; time < 2; time++)
            {
                program.Do(() => program.Find<Button>("Download").PerformClick());
                // The list becomes usable again when the transfer has ended.
                program.WaitFor(() => program.Ui(() => List.Enabled));
                Assert.Equal(File.ReadAllBytes(program.Large), File.ReadAllBytes(written));
            }
            Assert.Equal(100, Config.progress);
            Assert.StartsWith("100%", program.Ui(() => program.Find<Label>("ProgressLabel").Text));

            // Without the file, the stub answers "ERROR" instead of sending a header.
            File.Delete(program.Large);
            program.Do(() => program.Find<Button>("Download").PerformClick());
            program.WaitFor(() => program.Ui(() => List.Enabled));
            Assert.Equal("File yet not sent by Sender", Config.status);

            // With the server down, the click shows its message and leaves the list usable.
            string host = Config.ipaddress[0];
            Config.ipaddress[0] = "127.0.0.2";
            try
            {
                // BeginInvoke without waiting, because the click does not return while its message
                // is open; Ui calls still run meanwhile.
                IAsyncResult click = program.Window.BeginInvoke((Action)program.Find<Button>("Download").PerformClick);
                // A third open form is the message the click shows; closing it lets the click
                // return, and EndInvoke then waits for that.
                program.WaitFor(() => program.Ui(() => Application.OpenForms.Count) > 2);
                program.Do(() => Application.OpenForms[Application.OpenForms.Count - 1].Close());
                program.Window.EndInvoke(click);
            }
            finally { Config.ipaddress[0] = host; }
            Assert.True(program.Ui(() => List.Enabled));
        }

        /// <summary>
        /// Hands Receive_File one end of a connection, as Download_Click does, and plays the
        /// server's part on the other; the transfer must end and free the list.
        /// </summary>
        void Transfer(Action<Socket> server)
        {
            // Port 0 lets the system pick a free port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpClient client = new TcpClient();
            client.Connect((IPEndPoint)listener.LocalEndpoint);
            using (Socket served = listener.AcceptSocket())
            {
                // Only this one connection is needed.
                listener.Stop();
                // Disabled as a download would leave it, so the check at the end shows that
                // Receive_File enabled the list again.
                program.Do(() => List.Enabled = false);
                Thread receive = new Thread(program.Window.Receive_File) { IsBackground = true };
                receive.Start(client.Client);
                // Takes the client's request so the server part starts from the reply.
                served.Receive(new byte[4096]);
                server(served);
                // A join that times out means Receive_File hung.
                Assert.True(receive.Join(10000), "The transfer did not end");
            }
            Assert.True(program.Ui(() => List.Enabled));
        }

        /// <summary>Whether the client closes its end within 10 s.</summary>
        static bool Closed(Socket served)
        {
            // The poll time is given in microseconds: 10,000,000 µs is 10 s. Readable data with a
            // zero-byte receive means the client closed its end.
            return served.Poll(10000000, SelectMode.SelectRead) && served.Receive(new byte[16]) == 0;
        }

        /// <summary>Waits up to 10 s for the client's "SUCCESS", then answers with text.</summary>
        static void Answer(Socket served, string text)
        {
            Assert.True(served.Poll(10000000, SelectMode.SelectRead), "No SUCCESS from the client");
            served.Receive(new byte[16]);
            served.Send(Encoding.ASCII.GetBytes(text));
        }

        static byte[] Header(int length)
        {
            // The stub's layout: the length counts the 8 header bytes, then four zero bytes
            // follow. For 12 bytes of content the length field is 20.
            return BitConverter.GetBytes(length + 8).Concat(new byte[4]).ToArray();
        }

        [Fact]
        public void ReceiveFile_EndsOnASplitHeader_AnEarlyClose_AnError_AndAnyLastReply()
        {
            string written = Path.Combine(program.Folder, "Harbor Lights - Last Ferry - 02.txt");
            byte[] content = Encoding.ASCII.GetBytes("Twelve bytes");
            program.Select(() => List.SelectedIndex = 2);

            Transfer(served =>
            {
                // Sending only 3 bytes cuts the length field itself in two; the pause makes the
                // two parts likely to arrive in separate reads.
                served.Send(Header(content.Length).Take(3).ToArray());
                Thread.Sleep(300);
                served.Send(Header(content.Length).Skip(3).Concat(content).ToArray());
                Answer(served, "SUCCESS");
            });
            Assert.Equal(content, File.ReadAllBytes(written));

            Transfer(served =>
            {
                // The header promises 1000 bytes but only 12 follow before the send side shuts
                // down, so the client reaches end of stream early.
                served.Send(Header(1000).Concat(content).ToArray());
                served.Shutdown(SocketShutdown.Send);
            });
            Assert.Equal("Connection aborted by server.", Config.status);

            Transfer(served =>
            {
                // "ERROR" comes where a header would, as from the stub when the file is missing.
                served.Send(Encoding.ASCII.GetBytes("ERROR"));
                Assert.True(Closed(served));
            });

            Transfer(served =>
            {
                served.Send(Header(content.Length).Concat(content).ToArray());
                // A last reply other than "SUCCESS" must still end the transfer and close the
                // connection.
                Answer(served, "DONE");
                Assert.True(Closed(served));
            });
            Assert.Equal(content, File.ReadAllBytes(written));
        }

        [Fact]
        public void Search_SelectsTheFirstTitleStartingWithTheText_AndKeepsTheSelectionOnNoMatch()
        {
            program.Select(() => List.SelectedIndex = 0);
            program.Select(() =>
            {
                program.Find<TextBox>("textBox1").Text = "harbor lights - l";
                program.Find<Button>("Searchbtn").PerformClick();
            });
            Assert.Equal(2, program.Ui(() => List.SelectedIndex));
            Assert.Equal(Config.API_URL + "last-ferry.png", Poster());

            program.Select(() =>
            {
                program.Find<TextBox>("textBox1").Text = "Nothing like it";
                program.Find<Button>("Searchbtn").PerformClick();
            });
            Assert.Equal(2, program.Ui(() => List.SelectedIndex));
        }
    }
}
