/*
 * Tests how channel files are read: each is encrypted XML in the app folder, which
 * TestFiles.NewAppFolder redirects to a new temp folder. They cover the data, fav and recent files
 * through FrmSplash, the decrypt-then-parse chain for every XMLChannel field, failures on broken
 * input, and the private recent-list filter reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using ChannelLibrary;
using DraleRen;
using Xunit;

namespace DraleRen.Tests
{
    public class ChannelFileTests
    {
        [Fact]
        public void SplashLoadsDataFavAndRecentBesideTheExe()
        {
            string dir = TestFiles.NewAppFolder();
            TestFiles.WriteList(dir, "data", TestFiles.Channel(1, "News", DateTime.Now));
            TestFiles.WriteList(dir, "fav", TestFiles.Channel(2, "Sports", DateTime.Now));
            TestFiles.WriteList(dir, "recent", TestFiles.Channel(3, "Music", DateTime.Now));

            // The expected names show that data, fav and recent end up in ChannelList,
            // FavoritesList and RecentList.
            FrmSplash splash = new FrmSplash();
            Assert.Equal(DialogResult.OK, splash.ShowDialog());
            Assert.Equal("News", splash.ChannelList[0].Name);
            Assert.Equal("Sports", splash.FavoritesList[0].Name);
            Assert.Equal("Music", splash.RecentList[0].Name);
        }

        [Fact]
        public void OptionalFilesThatAreMissingOrBrokenGiveEmptyLists()
        {
            string dir = TestFiles.NewAppFolder();
            TestFiles.WriteList(dir, "data", TestFiles.Channel(1, "News", DateTime.Now));
            // Three bytes are less than one 16-byte AES block, so fav cannot decrypt. The test
            // expects an empty list rather than a failed dialog, and recent is simply absent.
            File.WriteAllBytes(Path.Combine(dir, "fav"), new byte[] { 1, 2, 3 });

            FrmSplash splash = new FrmSplash();
            Assert.Equal(DialogResult.OK, splash.ShowDialog());
            Assert.Single(splash.ChannelList);
            Assert.Empty(splash.FavoritesList);
            Assert.Empty(splash.RecentList);
        }

        [Fact]
        public void ChannelFileDecryptsAndParses()
        {
            // There is no infourl attribute, so GetAttribute gives "" for InfoURL. The é checks
            // that non-ASCII text survives the UTF-8 encryption round trip.
            string xml = "<channels><channel id=\"4\" name=\"Café\" country=\"FR\" url=\"http://x/4\" category=\"News\" version=\"3\" lastaccess=\"2026-12-01T08:30:00\" /></channels>";
            string text = XMLUtils.DecryptString(TestFiles.Encrypt(xml));
            Assert.Equal(xml, text);

            XMLChannel chan = new XMLParse(new StringReader(text)).ChannelList[0];
            Assert.Equal(4, chan.ID);
            Assert.Equal("Café", chan.Name);
            Assert.Equal("FR", chan.Country);
            Assert.Equal("http://x/4", chan.URL);
            Assert.Equal("News", chan.Category);
            Assert.Equal("", chan.InfoURL);
            Assert.Equal(3, chan.Version);
            // DateTime equality compares ticks only, so the Kind produced by parsing a zone-less
            // value does not matter.
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 0), chan.LastAccess);
        }

        [Fact]
        public void BrokenFilesThrow()
        {
            // Sixteen zero bytes are expected to fail decryption. The cut-off document fails in
            // the XML loader, and the channel without an id fails in int.Parse on the "" that
            // GetAttribute returns.
            Assert.ThrowsAny<CryptographicException>(() => XMLUtils.DecryptString(new byte[16]));
            Assert.ThrowsAny<Exception>(() => new XMLParse(new StringReader("<channels><channel")));
            Assert.ThrowsAny<FormatException>(() => new XMLParse(new StringReader("<channels><channel name=\"no id\" /></channels>")));
        }

        [Fact]
        public void RecentListKeepsOnlyRecentDays()
        {
            List<XMLChannel> recent = new List<XMLChannel>();
            recent.Add(new XMLChannel { ID = 1, LastAccess = DateTime.Now });
            recent.Add(new XMLChannel { ID = 2, LastAccess = DateTime.Now.AddDays(-30) });
            // CleanRecentList is private and static on Program, so it is fetched by reflection;
            // Invoke wraps anything it throws in TargetInvocationException.
            MethodInfo clean = typeof(Program).GetMethod("CleanRecentList", BindingFlags.NonPublic | BindingFlags.Static);

            List<XMLChannel> kept = (List<XMLChannel>)clean.Invoke(null, new object[] { recent });
            // Only the channel accessed now survives; the one from 30 days ago is dropped.
            Assert.Equal(new[] { 1 }, kept.ConvertAll(c => c.ID));
        }
    }
}
