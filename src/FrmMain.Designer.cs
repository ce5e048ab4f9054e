using System.Drawing;
using System.Windows.Forms;
namespace DraleRen {
    partial class FrmMain {
        private Label lblChannels;
        private Label lblFavorites;
        private Label lblRecent;
        private ListBox lstChannels;
        private ListBox lstFavorites;
        private ListBox lstRecent;

        private void InitializeComponent() {
            this.lblChannels = new Label();
            this.lblFavorites = new Label();
            this.lblRecent = new Label();
            this.lstChannels = new ListBox();
            this.lstFavorites = new ListBox();
            this.lstRecent = new ListBox();
            this.SuspendLayout();

            this.lblChannels.Location = new Point(10, 10);
            this.lblChannels.Size = new Size(200, 20);
            this.lblChannels.Text = "Channels";
            this.lstChannels.Location = new Point(10, 32);
            this.lstChannels.Size = new Size(200, 300);
            this.lstChannels.Name = "lstChannels";

            this.lblFavorites.Location = new Point(220, 10);
            this.lblFavorites.Size = new Size(200, 20);
            this.lblFavorites.Text = "Favorites";
            this.lstFavorites.Location = new Point(220, 32);
            this.lstFavorites.Size = new Size(200, 300);
            this.lstFavorites.Name = "lstFavorites";

            this.lblRecent.Location = new Point(430, 10);
            this.lblRecent.Size = new Size(200, 20);
            this.lblRecent.Text = "Recent";
            this.lstRecent.Location = new Point(430, 32);
            this.lstRecent.Size = new Size(200, 300);
            this.lstRecent.Name = "lstRecent";

            this.ClientSize = new Size(640, 345);
            this.Controls.Add(this.lblChannels);
            this.Controls.Add(this.lstChannels);
            this.Controls.Add(this.lblFavorites);
            this.Controls.Add(this.lstFavorites);
            this.Controls.Add(this.lblRecent);
            this.Controls.Add(this.lstRecent);
            this.Name = "FrmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DraleRen";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.ResumeLayout(false);
        }
    }
}
