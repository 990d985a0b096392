/*
 * Shows a borderless 400 by 400 splash window, centered on screen and kept out of the taskbar,
 * whose background image is loaded from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CertBinding
{
    public class SplashForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        public SplashForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal, never from the finalizer
            // path.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// This is the setup method for form initialization
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(Resources.StringTable.GetString279())));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            ClientSize = new System.Drawing.Size(400, 400);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = Resources.StringTable.GetString280();
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = Resources.StringTable.GetString280();
            this.ResumeLayout(false);
        }
    }
}
