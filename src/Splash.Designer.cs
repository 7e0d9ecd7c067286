using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FileClient.Properties;

namespace FileClient
{
    partial class Splash
    {
        private System.ComponentModel.IContainer components = null;


        private bool mouseIsDown;

        private System.Drawing.Point firstPoint;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.Loading = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::FileClient.Properties.Resources.WHLogo2;
            this.pictureBox1.Location = new System.Drawing.Point(12, 83);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(363, 119);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this._MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this._MouseMove);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this._MouseUp);
            // 
            // Loading
            // 
            this.Loading.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Loading.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Loading.Enabled = false;
            this.Loading.Font = new System.Drawing.Font("Bauhaus 93", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Loading.Location = new System.Drawing.Point(12, 12);
            this.Loading.Name = "Loading";
            this.Loading.ReadOnly = true;
            this.Loading.ShortcutsEnabled = false;
            this.Loading.Size = new System.Drawing.Size(363, 24);
            this.Loading.TabIndex = 2;
            this.Loading.Text = "Connecting...";
            this.Loading.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Loading.WordWrap = false;
            // 
            // Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(387, 214);
            this.Controls.Add(this.Loading);
            this.Controls.Add(this.pictureBox1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Splash";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Daisuki da kimi ga aisuki da(AKB48!!!)";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Splash_FormClosing);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this._MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this._MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this._MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PictureBox pictureBox1;
        private TextBox Loading;
        
        
        
    }
}
