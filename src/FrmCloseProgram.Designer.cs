using System.Drawing;
using System.Windows.Forms;
namespace DraleRen {
    partial class FrmCloseProgram {
        private Label lblMessage;
        private Button btnOK;

        private void InitializeComponent() {
            this.lblMessage = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();

            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Size = new Size(316, 60);
            this.lblMessage.Name = "lblMessage";

            this.btnOK.Location = new Point(130, 80);
            this.btnOK.Size = new Size(80, 26);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(340, 118);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FrmCloseProgram";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DraleRen";
            this.ResumeLayout(false);
        }
    }
}
