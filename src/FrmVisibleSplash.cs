/*
 * A window showing the title and a loading message, with no logic of its own.
 */
using System.Windows.Forms;

namespace DraleRen
{
    public partial class FrmVisibleSplash : Form
    {
        public FrmVisibleSplash()
        {
            InitializeComponent();
        }
    }
}
