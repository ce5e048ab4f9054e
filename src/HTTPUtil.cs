using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using ChannelLibrary;
using System.ComponentModel;
using System.Threading;

namespace DraleRen
{
    class HttpUtil
    {
        /// <summary>
        /// builds the parameter strings and elicits a response from the server
        /// in the form of a string
        /// </summary>
        /// <param name="address">target address to hit</param>
        /// <param name="param">paired arguments for the post</param>
        /// <returns></returns>
        public static string GetSimpleValueFromServer(string address, Dictionary<string, string> param)
        {
            //constr the outbound query
            StringBuilder builder = new StringBuilder(address + "?");
            // A null value is sent as an empty string. Keys are not escaped.
            foreach (KeyValuePair<string, string> pair in param)
                builder.AppendFormat("{0}={1}&", pair.Key,
                    pair.Value == null ? "" : Uri.EscapeDataString(pair.Value));
            // Drops the last '&', or the '?' when param is empty, so "addr?x=1&" becomes
            // "addr?x=1" and "addr?" becomes "addr".
            builder.Remove(builder.Length - 1, "&".Length);

            //send the request and get the response
            WebRequest request;
            try { request = WebRequest.Create(builder.ToString()); }
            catch
            {
                // Errors come back as text rather than exceptions. Callers that parse a number get
                // a parse failure from it.
                return "Error Creating Request";
            }
            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();

                //get the response stream for reading
                Stream stream = response.GetResponseStream();
                byte[] buffer = new byte[256];
                // Only one Read call is made, so the result comes from at most the first 256 bytes
                // the stream returns.
                stream.Read(buffer, 0, buffer.Length);
                stream.Close();

                // Bytes that were not read stay zero, so the text is cut at the first NUL. The
                // check is > 0, so when nothing was read the result stays 256 NUL characters.
                string result = Encoding.ASCII.GetString(buffer);

                //trim the unused part of the buffer
                if (result.IndexOf("\0") > 0)
                    result = result.Remove(result.IndexOf("\0"));

                return result;
            }
            catch
            {
                if (response != null) response.Close();
                return "Error Receiving Response from server .Please try again";
            }
        }

        /// <summary>
        /// Returns 0 on success, -2 if the request can't be created, -3 if the download fails, -4
        /// if cancelled, and -5 if applying the list fails.
        /// </summary>
        public static int GetFileChannelUpdates(bool getDeleteList, BackgroundWorker worker)
        {
            WebRequest request;
            const int BUFFER_SIZE = 16384;
            int bytesToRecv;

            //set the reading location
            String tempList = Program.ApplicationPath 
                + "\\temp.list";

            //create teh request
            StringBuilder builder = new StringBuilder("http://media-host.example/updates/reg.php?download=");
            builder.Append(getDeleteList ? "deleted"
                                         : "updates");
            try
            {
                request = WebRequest.Create(builder.ToString());
            }
            catch { return -2; }

            //then get the response and start reading the data
            HttpWebResponse response = null;
            FileStream tempFileStream = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                // If Content-Length is missing or not a number, the parse throws and the method
                // returns -3.
                bytesToRecv = int.Parse(response.GetResponseHeader("Content-Length"));
                Stream stream = response.GetResponseStream();
                byte[] buffer = new byte[BUFFER_SIZE];
                
                //create the temp output file
                tempFileStream = new FileStream(tempList,
                    System.IO.FileMode.Create);

                //loop through the stream and write it out
                int totalRead = 0;
                // Starts at 1 so the loop reads at least once. It ends after the Read that returns
                // 0, whose zero-byte Write does nothing.
                int bytesRead = 1;

                while (bytesRead > 0)
                {
                    bytesRead = stream.Read(buffer, 0, BUFFER_SIZE);
                    tempFileStream.Write(buffer, 0, bytesRead);
                    totalRead += bytesRead;

                    //make sure we are not supposed to abort
                    if (worker != null)
                    {
                        // The zero check avoids dividing by zero. For example, 8192 of 16384 bytes
                        // reports 50.
                        worker.ReportProgress(bytesToRecv == 0 ? 100 : totalRead * 100 / bytesToRecv);
                        if (worker.CancellationPending)
                        {
                            tempFileStream.Close();
                            stream.Close();
                            // Removes the partial file so a cancelled download never leaves a list
                            // behind.
                            File.Delete(tempList);
                            return -4;
                        }
                    }

                    Thread.Sleep(10); //let it play catch up
                }

                tempFileStream.Close();
                stream.Close();
                response.Close();
            }
            catch
            {
                if (tempFileStream != null) tempFileStream.Close();
                if (response != null) response.Close();
                return -3;
            }

            //delete or add the channels as needed and then delete the list file
            int result;
            try
            {
                if (getDeleteList)
                    result = GetDeleteChannelList(tempList);
                else 
                    result = GetUpdateChannelList(tempList);
                // The temp file is deleted before the result is checked, so it is removed on
                // failure too.
                File.Delete(tempList);
                // A nonzero result goes through the catch, so every failure here returns -5.
                if (result != 0) throw new Exception();
            }
            catch
            {
                return -5;
            }

            response.Close(); //already closed teh stream for faster close
            return 0;
        }

     
        /// <summary>
        /// open a .list file of channel IDs and remove those channels
        /// from the channel list
        /// </summary>
        /// <param name="deleteList">the reference file to load</param>
        /// <returns></returns>
        public static int GetDeleteChannelList(string deleteList)
        {
            // Returns -1 if the file is missing, -2 on a read error, and 0 otherwise, including
            // for an empty list.
            if (!File.Exists(deleteList)) return -1;

            List<string> changeList = new List<string>();
            try
            {
                //load all the listed channel IDs (if any)
                StreamReader reader = new StreamReader(deleteList);

                while (!reader.EndOfStream)
                    changeList.Add(reader.ReadLine());

                //then scan for dated ones and remove
                int count = Program.ChannelList.Count;

                XMLChannel chan;
                if (changeList.Count > 0)
                {
                    // Walking backwards means each Remove shifts only indices already visited.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        chan = Program.ChannelList[i];
                        // Each line must equal the ID's ToString text exactly, so surrounding
                        // spaces stop a match.
                        if (changeList.Contains(chan.ID.ToString()))
                        {
                            Program.ChannelList.Remove(chan);
                            changeList.Remove(chan.Name);
                            if (changeList.Count == 0) break;
                        }
                    }
                }

                reader.Close();

            }
            catch { return -2; }

            return 0;
        }

        private static int GetUpdateChannelList(string updateList)
        {
            if (!File.Exists(updateList)) return -1;

            StreamReader reader = null;
            try
            {
                reader = new StreamReader(updateList);

                while (!reader.EndOfStream)
                {
                    //read and create a channel update
                    XMLChannel chan = new XMLChannel(reader.ReadLine());
                    // A channel is added only if its version is newer than the local CHANNEL_VER
                    // and the list doesn't already contain it.
                    if (chan != null && chan.Version > int.Parse(Program.CHANNEL_VER)
                        && !Program.ChannelList.Contains(chan))
                        Program.ChannelList.Add(chan);
                }
                reader.Close();
            }
            catch
            {
                if (reader != null) reader.Close();
                return -2;
            }

            return 0;
        }

        /// <summary>
        /// A failed query yields 0, which reports no update as long as CHANNEL_VER is at least 0.
        /// </summary>
        public static bool IsUpdateAvailable()
        {
            //get the value from the server
            int newChanVer = GetServerChannelVersion();

            //compare against user's ver
            return newChanVer > int.Parse(Program.CHANNEL_VER);
        }

        /// <summary>
        /// ask the server what the current spec channel version is
        /// </summary>
        /// <returns>the server's channel version, zero on error</returns>
        public static int GetServerChannelVersion()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("version", "0");
            string result = HttpUtil.GetSimpleValueFromServer(
                "http://media-host.example/updates/reg.php", param);
            int value;
            // The error strings from GetSimpleValueFromServer fail to parse and give 0.
            try { value = int.Parse(result); }
            catch { return 0; }

            return value;
        }

        /// <summary>
        /// send a transaction record to the server to GET a
        /// regitration code for a user entered email
        /// </summary>
        /// <param name="email">the user's submitted email address</param>
        /// <param name="name">the name recorded with the payment</param>
        /// <param name="transactionID">the ID number of the payment transaction</param>
        /// <param name="licenceNo">the number of seats purchased with this 
        /// code</param>
        /// <returns>the server's response</returns>
        public static string GetServerRegistrationCode(
            string email, string name, string transactionID, int licenceNo)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("name", name);
            param.Add("email", email);
            param.Add("tid", transactionID);
            // The number of seats bought with this code.
            param.Add("c", licenceNo.ToString());

            string result = HttpUtil.GetSimpleValueFromServer(
                "http://media-host.example/updates/reg.php", param);

            return result;
        }

        public static void SendErrorLog(Exception ex)
        {
            //store the message
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("error", ex.Message);
            // ASCII turns non-ASCII characters into '?' before they are Base64 encoded.
            param.Add("trace", Convert.ToBase64String(
                Encoding.ASCII.GetBytes(ex.StackTrace)));
            param.Add("code", Program.USER_CODE);
            HttpUtil.GetSimpleValueFromServer(
                "http://media-host.example/updates/postings.php", param);

        }

        /// <summary>
        /// builds and sends tags, recents and new channels
        /// </summary>
        /// <param name="type">the type of info to send</param>
        /// <param name="itemToSend">a pointer to the single thing in the 
        /// program we want to update</param>
        public static bool UploadToServer(UploadType type, object itemToSend)
        {
            string message = "";
            Dictionary<string, string> param = new Dictionary<string, string>();

            if (type == UploadType.TagList)
            {
                message = BuildTagList((List<int>)itemToSend);
                param.Add("tags", message);
            }
            else if (type == UploadType.RecentChannels)
            {
                message = BuildRecentList((List<int>)itemToSend);
                param.Add("recent", message);
            }
            else if (type == UploadType.NewChannels)
            {
                message = BuildNewList((List<XMLChannel>)itemToSend);
                param.Add("new", message);
            }
            // An unknown type, or an empty tag or new-channel list, leaves message empty, so
            // nothing is sent. BuildRecentList always includes the user code, so a recent upload
            // is always sent.
            if (message == "") return false;

            //send to the server, the response is ignored
            HttpUtil.GetSimpleValueFromServer(
                            "http://media-host.example/updates/postings.php", param);
            return true;
        }

        /// <summary>
        /// creates the upload string of recently watched channels
        /// </summary>
        /// <param name="recentChannels">lit of channel ID's which were played
        /// recently</param>
        /// <returns></returns>
        public static string BuildRecentList(List<int> recentChannels)
        {
            //calc length of playing instance
            TimeSpan activeTime = DateTime.Now.Subtract(Program.StartTime);
            // The format is code|minutes|id|id. For example, code "AB", 42 minutes and ids 5 and 9
            // give "AB|42|5|9". With no ids the result is "AB|42".
            StringBuilder builder
                = new StringBuilder(Program.USER_CODE + "|"
                    + ((int)activeTime.TotalMinutes).ToString() + "|");

            foreach (int id in recentChannels)
                builder.AppendFormat("{0}|", id.ToString());

            return builder.ToString().TrimEnd('|');
        }

        /// <summary>
        /// creates a string of tagged channels to be sent to the server from the
        /// created channel list
        /// </summary>
        /// <returns></returns>
        public static string BuildTagList(List<int> taggedList)
        {
            if (taggedList.Count == 0) return "";

            StringBuilder builder 
                = new StringBuilder(Program.USER_CODE+"|");

            // The sign of each number is sent as a flag: -7 becomes "7 w" and 3 becomes "3 b",
            // giving "AB|7 w|3 b".
            foreach (int num in taggedList)
                builder.AppendFormat("{0} {1}|",
                  Math.Abs(num), num < 0 ? "w" : "b");
            return builder.ToString().TrimEnd('|');
        }

        public static string BuildNewList(List<XMLChannel> newChannels)
        {
            if (newChannels.Count == 0) return "";

            StringBuilder builder = 
                 new StringBuilder(Program.USER_CODE+"||");
            // Records are separated by "||" and fields by "|". An empty InfoURL is sent as "none",
            // so the final field is never empty. TrimEnd then strips only the trailing "||", for
            // example "AB||News|UK|url|cat|none".
            foreach (XMLChannel chan in newChannels)
                builder.AppendFormat("{0}|{1}|{2}|{3}|{4}||",
                    chan.Name, chan.Country, chan.URL, chan.Category,
                    chan.InfoURL.Length == 0 ? "none" : chan.InfoURL);

            return builder.ToString().TrimEnd('|');
        }

 
    }
}
