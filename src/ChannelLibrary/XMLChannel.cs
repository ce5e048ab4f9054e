/*
 * Holds one channel's fields, filled either through the property setters or by splitting one
 * pipe-separated server line in the constructor. Identity rests on the ID alone: Equals and
 * GetHashCode both read only id. Two channels with the same ID but a different name or version
 * therefore count as the same in list lookups and hash-based collections.
 */
using System;

namespace ChannelLibrary
{
    /// <summary>
    /// One channel of a channel list. Two channels are equal when their IDs are.
    /// </summary>
    public class XMLChannel
    {
        private int id;
        private string name = "";
        private string country = "";
        private string url = "";
        private string category = "";
        private string infoURL = "";
        private int version;
        private DateTime lastAccess;

        public XMLChannel()
        {
        }

        /// <summary>
        /// Reads one line of the server's update list: ID|Name|Country|URL|Category|InfoURL|Version.
        /// </summary>
        public XMLChannel(string line)
        {
            string[] fields = line.Split('|');
            if (fields.Length != 7)
                throw new FormatException("Bad channel line: " + line);
            // Once the field count passes, int.Parse still throws FormatException on a non-numeric
            // ID or version.
            id = int.Parse(fields[0]);
            name = fields[1];
            country = fields[2];
            url = fields[3];
            category = fields[4];
            infoURL = fields[5];
            version = int.Parse(fields[6]);
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        public string InfoURL
        {
            get { return infoURL; }
            set { infoURL = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public DateTime LastAccess
        {
            get { return lastAccess; }
            set { lastAccess = value; }
        }

        /// <summary>
        /// Null or a non-XMLChannel is never equal; name, version and every other field are
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            XMLChannel other = obj as XMLChannel;
            return other != null && other.id == id;
        }

        /// <summary>
        /// The ID itself is the hash, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return id;
        }
    }
}
