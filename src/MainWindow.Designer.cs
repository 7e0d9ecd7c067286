using System;
using System.Windows.Forms;
using System.Drawing;

namespace FileClient
{
    partial class MainWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.RemoteList = new System.Windows.Forms.ListBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.ProgressLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.Download = new System.Windows.Forms.Button();
            this.synopsisTextbox = new System.Windows.Forms.RichTextBox();
            this.MarqeeTimer = new System.Windows.Forms.Timer(this.components);
            this.Marqee = new System.Windows.Forms.Label();
            this.PingTimer = new System.Windows.Forms.Timer(this.components);
            this.latency = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.Searchbtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // RemoteList
            // 
            this.RemoteList.BackColor = System.Drawing.Color.WhiteSmoke;
            this.RemoteList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.RemoteList, "RemoteList");
            this.RemoteList.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.RemoteList.FormattingEnabled = true;
            this.RemoteList.Name = "RemoteList";
            this.RemoteList.SelectedIndexChanged += new System.EventHandler(this.RemoteList_SelectedIndexChanged);
            // 
            // progressBar1
            // 
            this.progressBar1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.progressBar1.ForeColor = System.Drawing.Color.Lime;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // ProgressLabel
            // 
            resources.ApplyResources(this.ProgressLabel, "ProgressLabel");
            this.ProgressLabel.BackColor = System.Drawing.Color.Transparent;
            this.ProgressLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ProgressLabel.Name = "ProgressLabel";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pictureBox1.BackgroundImage = global::FileClient.Properties.Resources.bg2;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // Download
            // 
            this.Download.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.Download, "Download");
            this.Download.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Download.Name = "Download";
            this.Download.UseVisualStyleBackColor = false;
            this.Download.Click += new System.EventHandler(this.Download_Click);
            // 
            // synopsisTextbox
            // 
            this.synopsisTextbox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.synopsisTextbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.synopsisTextbox.DetectUrls = false;
            this.synopsisTextbox.ForeColor = System.Drawing.SystemColors.WindowFrame;
            resources.ApplyResources(this.synopsisTextbox, "synopsisTextbox");
            this.synopsisTextbox.Name = "synopsisTextbox";
            this.synopsisTextbox.ReadOnly = true;
            this.synopsisTextbox.ShortcutsEnabled = false;
            // 
            // MarqeeTimer
            // 
            this.MarqeeTimer.Enabled = true;
            this.MarqeeTimer.Interval = 1;
            this.MarqeeTimer.Tick += new System.EventHandler(this.MarqeeTimer_Tick);
            // 
            // Marqee
            // 
            resources.ApplyResources(this.Marqee, "Marqee");
            this.Marqee.BackColor = System.Drawing.Color.Transparent;
            this.Marqee.ForeColor = System.Drawing.SystemColors.Desktop;
            this.Marqee.Name = "Marqee";
            // 
            // PingTimer
            // 
            this.PingTimer.Enabled = true;
            this.PingTimer.Interval = 1000;
            this.PingTimer.Tick += new System.EventHandler(this.PingTimer_Tick);
            // 
            // latency
            // 
            resources.ApplyResources(this.latency, "latency");
            this.latency.BackColor = System.Drawing.Color.Transparent;
            this.latency.Name = "latency";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // Searchbtn
            // 
            this.Searchbtn.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.Searchbtn, "Searchbtn");
            this.Searchbtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Searchbtn.Name = "Searchbtn";
            this.Searchbtn.UseVisualStyleBackColor = false;
            this.Searchbtn.Click += new System.EventHandler(this.Searchbtn_Click);
            // 
            // MainWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.Controls.Add(this.Searchbtn);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.latency);
            this.Controls.Add(this.Marqee);
            this.Controls.Add(this.synopsisTextbox);
            this.Controls.Add(this.Download);
            this.Controls.Add(this.ProgressLabel);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.RemoteList);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MainWindow";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ListBox RemoteList;
        private ProgressBar progressBar1;
        private Label ProgressLabel;
        private PictureBox pictureBox1;
        private Button Download;
        private RichTextBox synopsisTextbox;
        private Timer MarqeeTimer;
        private Label Marqee;
        private Timer PingTimer;
        private Label latency;
        private TextBox textBox1;
        private Button Searchbtn;
    }
}
