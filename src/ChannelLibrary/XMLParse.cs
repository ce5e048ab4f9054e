using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ChannelLibrary
{
    /// <summary>
    /// Parses a channel list:
    /// &lt;channels&gt;&lt;channel id="1" name="" country="" url="" category="" infourl=""
    /// version="1" lastaccess="2026-12-13T10:00:00" /&gt;&lt;/channels&gt;
    /// id and version are required; the other attributes default to "" and lastaccess to
    /// DateTime.MinValue. Throws on XML it cannot parse.
    /// </summary>
    public class XMLParse
    {
        private List<XMLChannel> channelList = new List<XMLChannel>();

        public XMLParse(TextReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);
            foreach (XmlElement node in doc.DocumentElement.SelectNodes("channel"))
            {
                XMLChannel chan = new XMLChannel();
                chan.ID = int.Parse(node.GetAttribute("id"));
                chan.Name = node.GetAttribute("name");
                chan.Country = node.GetAttribute("country");
                chan.URL = node.GetAttribute("url");
                chan.Category = node.GetAttribute("category");
                chan.InfoURL = node.GetAttribute("infourl");
                chan.Version = int.Parse(node.GetAttribute("version"));
                if (node.HasAttribute("lastaccess"))
                    chan.LastAccess = DateTime.Parse(node.GetAttribute("lastaccess"), CultureInfo.InvariantCulture);
                channelList.Add(chan);
            }
        }

        public List<XMLChannel> ChannelList
        {
            get { return channelList; }
        }
    }
}
