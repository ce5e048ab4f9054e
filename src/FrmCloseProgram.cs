/*
 * Shows one fixed message picked by the CloseFormReason it is built with, and closes itself when
 * OK is clicked or Enter is pressed, since OK is the AcceptButton.
 */
using System;
using System.Windows.Forms;

namespace DraleRen
{
    /// <summary>
    /// Tells the user why the program ends.
    /// </summary>
    public partial class FrmCloseProgram : Form
    {
        public FrmCloseProgram(CloseFormReason reason)
        {
            InitializeComponent();
            // A reason not listed here leaves the label empty.
            switch (reason)
            {
                case CloseFormReason.InvalidCode:
                    lblMessage.Text = "Your registration code is not valid. The program will now close.";
                    break;
                case CloseFormReason.DemoFinish:
                    lblMessage.Text = "The demo time is over. Please register DraleRen to keep watching.";
                    break;
                case CloseFormReason.Demo1Channel:
                    lblMessage.Text = "The demo version plays one channel only. Please register DraleRen to get all channels.";
                    break;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
