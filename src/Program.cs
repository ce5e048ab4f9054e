/*
 * Starts the application: it records the install folder and start time, reads the saved
 * registration values, shows a visible splash, then runs the hidden loader dialog and takes its
 * channel lists into static fields shared with the rest of the program. An Abort from the loader,
 * a rejected registration code or more than one loaded channel ends the program with no main
 * window. Otherwise the main form runs, and any exception escaping it is sent as an error log and
 * reported in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ChannelLibrary;
using System.IO;
using System.Drawing;

namespace DraleRen
{
    static class Program
    {
        // real urls
        public const string REGISTRATION_URL = "http://draleren.example/updates/reg.php";
        public const string POSTINGS_URL = "http://draleren.example/updates/postings.php";

        public const bool DEMO_VERSION = true;       // true for demo version, false for non demo

        public const bool TIME_DEMO_VERSION = false; // demo version restricted for some time
        public static DateTime StartTime;          // start time
        public static int TIME_DEMO_INTERVAL_MINS = 8; // time of demo 8 minutes

        public static string USER_FULLNAME;
        public static string USER_EMAIL;
        public static string USER_CODE;
        public static string CHANNEL_VER;

        public static RegCodeResponse VALIDATION_STATUS;

        public static float ASPECT_RATIO = 4f / 3f;
        public static int PLAYER_WIDTH = 900;
        public static int PLAYER_HEIGHT = 550;
        public static int PLAYER_BORDER_SIZE = 5;

        /// <summary>
        /// Set once in Main from the executable's folder; FrmSplash builds its file paths from it
        /// when it loads, so it must be set before the loader dialog is shown.
        /// </summary>
        private static string appPath;

        private static List<XMLChannel> channelList;
        private static List<XMLChannel> recentList;

        private static List<XMLChannel> favoritesList;

        public static XMLChannelComparer chanComp = new XMLChannelComparer();
        public static XMLChannelComparer2 listComp = new XMLChannelComparer2();

        public static FrmVisibleSplash showSplash;

        private static int recentListDays = 7;
        public static int RecentListDays
        {
            get { return recentListDays; }
            set { recentListDays = value; }
        }

        public static string ApplicationPath
        {
            get { return appPath; }
        }

        public static List<XMLChannel> ChannelList
        {
            get { return channelList; }
            set { channelList = value; }
        }

        public static List<XMLChannel> RecentList
        {
            get { return recentList; }
            set { recentList = value; }
        }

        public static List<XMLChannel> FavoritesList
        {
            get { return favoritesList; }
        }

        /// <summary>
        /// Keeps only channels accessed within RecentListDays whole days. TimeSpan.Days truncates,
        /// so with the default 7 a channel last used 7 days 23 hours ago stays and one used 8 days
        /// ago is dropped. A channel whose check throws is left out and the rest are still checked.
        /// </summary>
        private static List<XMLChannel> CleanRecentList(List<XMLChannel> recentList)
        {
            List<XMLChannel> channels = new List<XMLChannel>();
            foreach (XMLChannel chan in recentList)
            {
                try
                {
                    TimeSpan tspan = DateTime.Now.Subtract(chan.LastAccess);
                    if (tspan.Days <= RecentListDays)
                        channels.Add(chan);
                }
                catch
                {
                    //Continue with the rest of the channels
                }
            }
            return channels;
        }

        public static bool ChannelUpdated = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            appPath = Path.GetDirectoryName(Application.ExecutablePath);
            StartTime = DateTime.Now;

            FrmSplash splash = new FrmSplash();
            Application.DoEvents();

            RegistryUtil.GetMainRegistryItems();

            // With false here the loader waits for the three file jobs only, and the
            // VALIDATION_STATUS block below is skipped.
            splash.CheckRegCode = false;

            showSplash = new FrmVisibleSplash();
            showSplash.Show();

            // Abort means a channel file problem that was already shown to the user.
            if (splash.ShowDialog() == DialogResult.Abort)
                return;

            channelList = splash.ChannelList;
            favoritesList = splash.FavoritesList;
            recentList = CleanRecentList(splash.RecentList);

            // Only a NOTOK answer stops the program; OK and ERROR both continue.
            if (splash.CheckRegCode)
            {
                VALIDATION_STATUS = splash.RegCode;
                if (VALIDATION_STATUS == RegCodeResponse.NOTOK)
                {
                    FrmCloseProgram frmErr = new FrmCloseProgram(CloseFormReason.InvalidCode);
                    frmErr.ShowDialog();
                    return;
                }
            }

            // A channel list of two or more channels ends the program with the Demo1Channel form;
            // zero or one channel continues.
            if (channelList.Count > 1)
            {
                FrmCloseProgram frmErr = new FrmCloseProgram(CloseFormReason.Demo1Channel);
                frmErr.ShowDialog();
                return;
            }

            try
            {
                FrmMain frmMain = new FrmMain();

                frmMain.Visible = false;
                Application.Run(frmMain);
            }
            catch (Exception ex)
            {
                // The error log is sent before the warning is shown, so it goes out even if the
                // user never dismisses the box.
                HttpUtil.SendErrorLog(ex);
                MessageBox.Show("The program has crashed. By the time you read this huge error message the problem would have been solved.\n" +
                    "Please restart the program!", "DraleRen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    public class Structures
    {
        public struct Category
        {
            public string catName;
            public Color catColor;
            public int imageIndex;
        }

        public enum FilterType
        {
            Category,
            Country,
            ALL
        }
    }
}
