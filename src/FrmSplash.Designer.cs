using System.Drawing;
namespace DraleRen {
    partial class FrmSplash {
        private void InitializeComponent() {
            this.SuspendLayout();
            
            this.ClientSize = new System.Drawing.Size(108, 0);
            this.Name = "FrmSplash";
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.FrmSplash_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmSplash_FormClosing);
            this.ResumeLayout(false);
        }

    }
}
