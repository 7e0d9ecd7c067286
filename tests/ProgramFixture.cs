using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FileClient.Stubs;

namespace FileClient.Tests
{
    /// <summary>
    /// Starts the stand-in servers, then the program itself in a folder of its own that holds
    /// stubs/Config.ini, and waits until its window lists the titles. The window runs its own
    /// message loop; the tests reach it through Ui and Do.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "FileClientTests-" + Guid.NewGuid().ToString("N"));
        public readonly string Served = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "files");
        /// <summary>A title longer than one read, made here and served beside the samples.</summary>
        public readonly string Large;
        public MainWindow Window;
        readonly Thread ui;
        readonly ManualResetEvent PosterLoaded = new ManualResetEvent(false);

        public ProgramFixture()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Cache"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini"), Path.Combine(Folder, "Config.ini"));
            Directory.SetCurrentDirectory(Folder);
            Large = Path.Combine(Served, "Harbor Lights - Arrival - 03.bin");
            byte[] bytes = new byte[3000000];
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(Large, bytes);
            StubServer.Start(Path.GetDirectoryName(Served));

            ui = new Thread(() =>
            {
                Window = new MainWindow();
                Find<PictureBox>("pictureBox1").LoadCompleted += delegate { PosterLoaded.Set(); };
                Application.Run(Window);
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            WaitFor(() => Window != null && Window.IsHandleCreated && Ui(() => Find<ListBox>("RemoteList").Items.Count) == 3);
            WaitFor(() => PosterLoaded.WaitOne(0));
        }

        public T Find<T>(string name) where T : Control
        {
            return (T)Window.Controls[name];
        }

        /// <summary>Runs on the window's UI thread; fails instead of hanging.</summary>
        public T Ui<T>(Func<T> action)
        {
            IAsyncResult call = Window.BeginInvoke(action);
            if (!call.AsyncWaitHandle.WaitOne(20000))
                throw new TimeoutException("The window's UI thread did not answer");
            return (T)Window.EndInvoke(call);
        }

        public void Do(Action action)
        {
            Ui(() => { action(); return true; });
        }

        /// <summary>
        /// Runs a user's action on the window and, when it changes the selected title, waits for
        /// the poster as a user would (Mono's PictureBox refuses a new address while loading).
        /// </summary>
        public void Select(Action action)
        {
            PosterLoaded.Reset();
            ListBox list = Find<ListBox>("RemoteList");
            bool changed = Ui(() =>
            {
                int before = list.SelectedIndex;
                action();
                return list.SelectedIndex != before;
            });
            if (changed)
                WaitFor(() => PosterLoaded.WaitOne(0));
        }

        public void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The program did not get there in 30 s");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            // Ends the window's message loop, so that no thread of it is left painting at exit.
            Do(Application.ExitThread);
            ui.Join(10000);
            File.Delete(Large);
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.Delete(Folder, true);
        }
    }
}
