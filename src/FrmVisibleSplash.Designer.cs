using System.Drawing;
using System.Windows.Forms;
namespace DraleRen {
    partial class FrmVisibleSplash {
        private Label lblTitle;
        private Label lblLoading;

        private void InitializeComponent() {
            this.lblTitle = new Label();
            this.lblLoading = new Label();
            this.SuspendLayout();

            this.lblTitle.Font = new Font(FontFamily.GenericSansSerif, 20F, FontStyle.Bold);
            this.lblTitle.Location = new Point(10, 20);
            this.lblTitle.Size = new Size(280, 40);
            this.lblTitle.Text = "DraleRen";
            this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;

            this.lblLoading.Location = new Point(10, 70);
            this.lblLoading.Size = new Size(280, 20);
            this.lblLoading.Text = "Loading channels...";
            this.lblLoading.TextAlign = ContentAlignment.MiddleCenter;

            this.ClientSize = new Size(300, 110);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblLoading);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "FrmVisibleSplash";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DraleRen";
            this.ResumeLayout(false);
        }
    }
}
