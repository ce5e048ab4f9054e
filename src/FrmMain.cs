using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ChannelLibrary;

namespace DraleRen
{
    /// <summary>
    /// The main window: lists the names of the loaded channels, favourites and recent channels.
    /// </summary>
    public partial class FrmMain : Form
    {
        public FrmMain()
        {
            InitializeComponent();
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            FillList(lstChannels, Program.ChannelList);
            FillList(lstFavorites, Program.FavoritesList);
            FillList(lstRecent, Program.RecentList);
        }

        private void FillList(ListBox box, List<XMLChannel> channels)
        {
            foreach (XMLChannel chan in channels)
                box.Items.Add(chan.Name);
        }

        // The loading splash stays up until the main window is shown.
        private void FrmMain_Shown(object sender, EventArgs e)
        {
            Program.showSplash.Close();
        }
    }
}
