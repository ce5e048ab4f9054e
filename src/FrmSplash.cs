/*
 * Loads the recent, favorite and channel files in the background behind a minimized dialog that
 * closes itself once every job is done. InitWorkers builds one worker and one argument entry per
 * file, checks that the essential file exists and wires an optional registration-check worker;
 * StartWorkers then runs them. Each worker decrypts and parses its file in ReadXMLFile, and each
 * successful completion copies the channels into a public list and counts down a shared counter.
 * At zero the dialog ends with OK, while a failure on the essential file ends it with Abort.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ChannelLibrary;
using System.ComponentModel;
using System.Collections;
using System.IO;

namespace DraleRen
{
    public partial class FrmSplash : Form
    {
        /// <summary>
        /// Number of file jobs; InitWorkers and StartWorkers both index workers and args from 0 up
        /// to this count, so args must hold this many entries in matching order.
        /// </summary>
        const int ElementsToLoad = 3;

        private string fileListLoadError = "Cannot load channels file. Please reinstall the program.";
        private string fileListExistError = "Cannot find channels file. Please reinstall the program.";
        private string messageCaption = "DraleRen";

        /// <summary>
        /// Jobs still outstanding: 3 file loads, or 4 when CheckRegCode is set before the form
        /// loads. Each successful completion decrements it, and the handler that brings it to zero
        /// closes the dialog with OK.
        /// </summary>
        private int ElementsToLoadCounter = ElementsToLoad;
        private bool checkRegCode = false;

        private List<XMLChannel> channelList = new List<XMLChannel>();
        private List<XMLChannel> recentList = new List<XMLChannel>();
        private List<XMLChannel> favoritesList = new List<XMLChannel>();

        private BackgroundWorker regCodeWorker = new BackgroundWorker();
        private List<BackgroundWorker> workers;
        /// <summary>
        /// One entry per file: [0] path, [1] whether the file is essential, [2] the list that
        /// receives its channels. Entry i is passed to workers[i].
        /// </summary>
        private List<ArrayList> args = new List<ArrayList>();

        /// <summary>
        /// Written by regCodeWorker on its own thread and meant to be read after the dialog closes;
        /// it keeps its default value when no check runs.
        /// </summary>
        private RegCodeResponse regCode;

        public List<XMLChannel> ChannelList
        {
            get { return channelList; }
        }

        public List<XMLChannel> RecentList
        {
            get { return recentList; }
        }

        public List<XMLChannel> FavoritesList
        {
            get { return favoritesList; }
        }

        public RegCodeResponse RegCode
        {
            get { return regCode; }
            set { regCode = value; }
        }

        public bool CheckRegCode
        {
            get { return checkRegCode; }
            set { checkRegCode = value; }
        }

        public FrmSplash()
        {
            InitializeComponent();
        }

        private void FrmSplash_Load(object sender, EventArgs e)
        {
            // The registration check counts as one more job, so CheckRegCode has to be set before
            // the dialog is shown.
            if (checkRegCode)
                ElementsToLoadCounter++;
            InitWorkers();
            // A missing essential file has already been reported and the form is closing.
            if (this.DialogResult != DialogResult.Abort)
                StartWorkers();
        }

        // don't allow the form to close itself
        private void FrmSplash_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Refuses a close while DialogResult is Cancel; the code's own closes set OK or Abort
            // first, so those go through.
            if (this.DialogResult == DialogResult.Cancel)
                e.Cancel = true;
        }
        
        /// <summary>
        /// Creates the workers and fills args in the order recent, favorites, channels, which
        /// StartWorkers relies on. A missing essential file is reported here, and the Abort result
        /// makes Load skip StartWorkers.
        /// </summary>
        private void InitWorkers()
        {
            workers = new List<BackgroundWorker>();
            BackgroundWorker worker;
            for (int i = 0; i < ElementsToLoad; i++)
            {
                worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker.WorkerReportsProgress = true;
                workers.Add(worker);
            }

            ArrayList arg1 = new ArrayList();
            arg1.Add(Program.ApplicationPath + @"\recent");
            arg1.Add(false); //optional
            arg1.Add(recentList);
            args.Add(arg1);

            ArrayList arg2 = new ArrayList();
            arg2.Add(Program.ApplicationPath + @"\fav");
            arg2.Add(false); //optional
            arg2.Add(favoritesList);
            args.Add(arg2);

            ArrayList arg3 = new ArrayList();
            arg3.Add(Program.ApplicationPath + @"\data");
            arg3.Add(true); // essential
            arg3.Add(channelList);
            args.Add(arg3);

            // Only the essential channels file is checked up front; a missing optional file later
            // loads as an empty list in ReadXMLFile.
            foreach (ArrayList list in args)
            {
                if ((bool)list[1] == true && File.Exists((string)list[0]) == false)
                {
                    MessageBox.Show(fileListExistError, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.DialogResult = DialogResult.Abort;
                    this.Close();
                }
            }

            regCodeWorker.DoWork += new DoWorkEventHandler(regCodeWorker_DoWork);
            regCodeWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(regCodeWorker_RunWorkerCompleted);

        }

        private void StartWorkers()
        {
            for (int i = 0; i < ElementsToLoad; i++)
            {
                workers[i].RunWorkerAsync(args[i]);
            }
            if (checkRegCode)
                regCodeWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Counts the registration job as finished whatever it returned; the answer is read through
        /// RegCode.
        /// </summary>
        private void regCodeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ElementsToLoadCounter--;
            if (ElementsToLoadCounter == 0)
            {
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void regCodeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            regCode = RegistryUtil.IsRegistrationCodeValid();
        }

        /// <summary>
        /// Completion handlers run on the UI thread that started the workers, so the counter and
        /// the lists are changed from that one thread.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return; // ignore this result
            }
            object[] result = (object[])e.Result;
            ArrayList args = (ArrayList)result[0];
            
            // A null list means the essential file failed; setting DialogResult to Abort ends the
            // modal dialog, and Main then returns.
            if (result[1] == null) //file not parsed correctly
            {
                MessageBox.Show(fileListLoadError, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.Abort;
                return;
            }
            ((List<XMLChannel>)args[2]).AddRange((List<XMLChannel>)result[1]);

            ElementsToLoadCounter--;
            if (ElementsToLoadCounter == 0)
            {
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ArrayList args = e.Argument as ArrayList;
            BackgroundWorker worker = sender as BackgroundWorker;
            // Passes the argument entry back with the channels so the completion handler knows
            // which list to fill.
            e.Result = new object[]{args, ReadXMLFile(args, worker)};
        }

        /// <summary>
        /// Returns null only for the essential file when it is missing, unreadable, not decryptable
        /// or not parseable; an optional file in those cases, and any empty file, gives an empty
        /// list.
        /// </summary>
        private List<XMLChannel> ReadXMLFile(ArrayList args, BackgroundWorker worker)
        {
            byte[] encryptedBytes;
            string strDecryptedXML;
            XMLParse myXMLParser;
            string filename = (string)args[0];
            bool isEssential = (bool)args[1];
            if (File.Exists(filename) == false)
            {
                if (isEssential)
                    return null;
                return new List<XMLChannel>();
            }

            FileStream fsXML;
            try
            {
                fsXML = new FileStream(filename, FileMode.Open);
                encryptedBytes = new byte[fsXML.Length];
                fsXML.Read(encryptedBytes, 0, encryptedBytes.Length);
                fsXML.Close();
                if (encryptedBytes.Length == 0) 
                    return new List<XMLChannel>();
            }
            catch
            {
                return (isEssential == true) ? null : new List<XMLChannel>();
            }

            try
            {
                strDecryptedXML = XMLUtils.DecryptString(encryptedBytes);
            }
            catch
            {
                return (isEssential == true) ? null : new List<XMLChannel>();
            }

            //parse XML
            try
            {
                myXMLParser = new XMLParse(new StringReader(strDecryptedXML));
            }
            catch
            {
                return (isEssential == true) ? null : new List<XMLChannel>();
            }

            return myXMLParser.ChannelList;
        }
    }
}
