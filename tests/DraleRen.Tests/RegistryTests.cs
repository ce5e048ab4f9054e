/*
 * Round-trips the user details and the channel version through the current user's registry key
 * named by RegistryUtil.baseReg. Dispose deletes that key after each test so no values carry over.
 * The expectations show that a newly written key reports channel version "1", and that reads and
 * version writes return false when the key or its other values are missing.
 */
using System;
using DraleRen;
using Microsoft.Win32;
using Xunit;

namespace DraleRen.Tests
{
    // Uses the current user's DraleRen key (file-backed under Mono) and deletes it afterwards.
    public class RegistryTests : IDisposable
    {
        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(RegistryUtil.baseReg, false);
        }

        [Fact]
        public void UserDetailsAreWrittenAndReadBack()
        {
            RegistryUtil.WriteMainRegistryItems("Ann", "ann@example.com", "ABC-123");
            Assert.True(RegistryUtil.GetMainRegistryItems());
            Assert.Equal("Ann", Program.USER_FULLNAME);
            Assert.Equal("ann@example.com", Program.USER_EMAIL);
            Assert.Equal("ABC-123", Program.USER_CODE);
            Assert.Equal("1", Program.CHANNEL_VER);

            Assert.True(RegistryUtil.WriteChannelVersion("4"));
            Assert.True(RegistryUtil.GetMainRegistryItems());
            Assert.Equal("4", Program.CHANNEL_VER);
        }

        [Fact]
        public void MissingKeyOrValueGivesFalse()
        {
            // The false argument makes a missing key no error, so this works whether or not an
            // earlier test left one behind.
            Registry.CurrentUser.DeleteSubKeyTree(RegistryUtil.baseReg, false);
            Assert.False(RegistryUtil.GetMainRegistryItems());
            Assert.False(RegistryUtil.WriteChannelVersion("4"));

            // A key holding only fullname must still read as false.
            Registry.CurrentUser.CreateSubKey(RegistryUtil.baseReg).SetValue("fullname", "Ann");
            Assert.False(RegistryUtil.GetMainRegistryItems());
        }
    }
}
